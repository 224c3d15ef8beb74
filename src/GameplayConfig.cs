/*
 * Holds the speed, rotation, boost and friction values, plus the selletec's base collision radius that
 * SelletecSize scales.
 */
using UnityEngine;

public class GameplayConfig : ScriptableObject
{
    [Header("Speed")]
    public Vector2 Speed;

    public Vector2 MaxSpeed;
    public Vector2 BoostSpeed;
    public float Friction;

    [Header("Rotation")]
    public float RotationSpeed;

    public float BoostRotationSpeed;
    public float RotationFriction;

    [Header("Selletec Settings")]
    public float SelletecCollisionRadius;

}
