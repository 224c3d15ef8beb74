/*
 * Holds the rotation, speed and duration values for a block modifier.
 */
using UnityEngine;

public class BlockModifierConfig : ScriptableObject
{
    public float Rotation = 1;

    public Vector2 Speed = Vector2.one;

    public float Duration = 10;
}
