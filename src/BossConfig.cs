/*
 * Configures one boss: its prefab, gameplay settings, unlock reward, music name and weighted
 * actions, split by whether the selletec must be within attack range. It also sets a return action,
 * the level speed and the speed multiplier applied per destroyed part.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossConfig : ScriptableObject
{
    public GameplayConfig GameplayConfig;
    public BossMain BossPrefab;
    public CharacterCustomizationItem UnlockItem;
    public Sprite UnlockItemSprite;
    public string Music;
    public int SelletecOffset;

    [Header("Actions that can be performed anywhere")]
    public List<BossActionWeight> Actions;

    [Header("Actions that require selletec to be within attack range")]
    public List<BossActionWeight> AttackActions;

    [Header("The return to baseline action")]
    public BossActionConfig ReturnAction;
    public Vector2 LevelSpeed = Vector2.one;
    [Tooltip("Adds speed to boss for each bosspart destroyed")]
    public float SpeedMultiplier = 1.1f;
}
