/*
 * Describes one powerup as an asset: its MasterAudio sound groups, type, duration, icon and effect
 * prefab, collision-type overrides and the speed, size and rotation modifiers, all defaulting to
 * one.
 */
using DarkTonic.MasterAudio;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pairs a collision type with the type it is replaced by while the powerup applies.
/// </summary>
[System.Serializable]
public class CollisionOverride
{
    public CollisionType FromCollision;
    public CollisionType ToCollision;
}

public class PowerupSettings : ScriptableObject
{
    [Header("General settings")]
    [SoundGroup]
    public string ActivateSound;
    /// <summary>
    /// SoundGroup marks these strings as MasterAudio sound group names.
    /// </summary>
    [SoundGroup]
    public string FinishedSound;
    public PowerupType PowerupType;

    [Header("Duration of the powerup")]
    public float Duration;

    [Header("Visuals")]
    public Sprite PowerupIcon;
    public PowerupEffect EffectPrefab;

    public List<CollisionOverride> CollisionOverrides;
    public int CollisionAmount = 1;

    /*
     *  Modifiers
     */

    [Header("Modifiers")]
    public Vector2 SpeedModifier = Vector2.one;
    public float SizeModifier = 1;
    public float RotationModifier = 1;
}
