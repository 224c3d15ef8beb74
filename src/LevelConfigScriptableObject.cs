/*
 * Stores per-level configuration, namely speed, objectives, boss and block sprite, as a list
 * searched by level number, plus an endless level and a tutorial speed-boost count.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelConfigScriptableObject: ScriptableObject
{
    public int TutorialSpeedBoosts = 5;
    public LevelConfig EndlessLevel;
    public List<LevelConfig> Levels;


    /// <summary>
    /// Returns the first entry whose Level matches; none found logs an error and returns null.
    /// </summary>
    internal LevelConfig GetLevelConfig(int pLevel)
    {
        foreach(LevelConfig c in Levels)
        {
            if (c.Level == pLevel)
            {
                return c;
            }
        }

        Debug.LogError("No level objectives defined for level " +pLevel);

        return null;
    }

    /// <summary>
    /// Unlike GetLevelConfig, a missing level falls back silently to Vector2.one.
    /// </summary>
    internal Vector2 GetSpeed(int pLevel)
    {
        foreach (LevelConfig c in Levels)
        {
            if (c.Level == pLevel)
            {
                return c.Speed;
            }
        }

        return Vector2.one;
    }
}

[System.Serializable]
public class LevelConfig
{
    public int Level;
    public Vector2 Speed = Vector2.one;
    public List<Objective> Objectives;
    public BossConfig Boss;
    public Sprite LevelBlockSprite;

}
