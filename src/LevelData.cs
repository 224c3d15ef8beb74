/*
 * Persists level progress in PlayerPrefsElite: whether the first tutorial is done, whether the
 * boss has been started, and the highest completed level. It also carries one in-memory flag.
 */
using UnityEngine;

public class LevelData
{
    const string KEY_MAX_COMPLETED_LEVEL = "max_level";

    const string KEY_FIRST_TUTORIAL_COMPLETE = "tut_complete";
    const string KEY_HAS_STARTED_BOSS = "boss_started";
    /// <summary>
    /// Not persisted. It resets to false with every new LevelData.
    /// </summary>
    public bool StartFromBeginning;
	public LevelData()
	{
        StartFromBeginning = false;
    }

	public void SetHasStartedBoss(bool pHasStartedBoss)
	{
        PlayerPrefsElite.SetBoolean(KEY_HAS_STARTED_BOSS, pHasStartedBoss);
	}

	public bool HasStartedBoss()
	{
        return PlayerPrefsElite.GetBoolean(KEY_HAS_STARTED_BOSS);
    }

	public void SetFirstTutorialComplete()
	{
        PlayerPrefsElite.SetBoolean(KEY_FIRST_TUTORIAL_COMPLETE, true);
	}

	public bool HasCompletedFirstTutorial()
	{
        return PlayerPrefsElite.GetBoolean(KEY_FIRST_TUTORIAL_COMPLETE);
    }

	public int GetMaxCompletedLevel()
	{
        // Negative stored values read as 0.
        return Mathf.Max(0, PlayerPrefsElite.GetInt(KEY_MAX_COMPLETED_LEVEL));
    }

	public void SetMaxLevel(int pLevel)
	{
        // Overwrites unconditionally, so passing a lower level replaces a higher one.
        PlayerPrefsElite.SetInt(KEY_MAX_COMPLETED_LEVEL, pLevel);
    }

	/// <summary>
	/// Deletes the tutorial and max-level keys. The boss flag is left in place.
	/// </summary>
	internal void ClearData()
	{
        PlayerPrefs.DeleteKey(KEY_FIRST_TUTORIAL_COMPLETE);
        PlayerPrefs.DeleteKey(KEY_MAX_COMPLETED_LEVEL);
	}
}
