/*
 * Plays one sound group when an objective starts and another when an objective completes. It
 * subscribes to each level's events on load and unsubscribes on unload, so Init must run before
 * the first level loads.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class GameplayUISounds : MonoBehaviour
{
	[SoundGroup]
	public string _levelComplete;
	[SoundGroup]
	public string _newObjectives;

	private LevelManager _levelMan;

	public void Init(LevelManager pLevelMan)
	{
		_levelMan = pLevelMan;
		_levelMan.OnLevelLoaded += HandleLevelLoaded;
		_levelMan.OnLevelUnloaded += HandleLevelUnloaded;
	}

	private void HandleLevelLoaded(Level pLevel)
	{
		pLevel.OnObjectiveComplete += HandleObjectiveComplete;
		pLevel.OnObjectiveStarted += HandleObjectiveStarted;
	}

	private void HandleLevelUnloaded(Level pLevel)
	{
		pLevel.OnObjectiveComplete -= HandleObjectiveComplete;
		pLevel.OnObjectiveStarted -= HandleObjectiveStarted;
	}

	private void HandleObjectiveStarted(Level obj)
	{
		MasterAudio.PlaySound(_newObjectives);
	}

	/// <summary>
	/// Objective completion uses the level-complete group.
	/// </summary>
	private void HandleObjectiveComplete(Level obj)
	{
		MasterAudio.PlaySound(_levelComplete);
	}
}
