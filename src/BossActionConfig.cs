/*
 * Describes one boss action: a tell animation and sound, then the action's own sound, animation,
 * duration, movement and summon segments. BossActionWeight pairs an action with a weight from 0 to
 * 100.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Serializable so that lists of it can be edited inline inside a BossConfig asset.
/// </summary>
[Serializable]
public class BossActionWeight
{
    [Range(0, 100)]
    public int Weight;

    public BossActionConfig Action;
}


public class BossActionConfig : ScriptableObject
{
    [Header("Tell settings")]
    public string TellAnimation;

    [Tooltip("The delay after the tell until the action begins")]
    public float TellDuration;

    [DarkTonic.MasterAudio.SoundGroup]
    public string TellSound;

    [Header("Action settings")]
    [DarkTonic.MasterAudio.SoundGroup]
    public string Sound;
    [Tooltip("The time it takes until next action is triggered - will override reached destination trigger in movement")]
    public float Duration;
    public string ActionAnimation;

    [Header("Move settings")]
    [Tooltip("The time it takes to move one tile")]
    public float MoveSpeed = 0.03f;
    public LeanTweenType MoveCurve = LeanTweenType.easeInOutQuart;

    [Tooltip("Where should boss move during this action")]
    public BossMove MoveDestination;

    [Header("Summoning")]
    public List<TextAsset> SummonSegments;
}
