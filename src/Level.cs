/*
 * Tracks one level's progress through an objective phase and an optional boss phase, driven by
 * engine collision events it subscribes to on construction. InitLevel starts with the boss only
 * when saved data says the boss was started. Otherwise objective counts are copied and decremented
 * by matching first hits, and when all reach zero the boss starts or the level finishes. A deadly
 * hit fails the level. Both failing and finishing unsubscribe from the engine, so the object
 * handles collisions only until its end.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Level
{
	public Action<LevelConfig> OnObjectiveInit;
	public Action<Level> OnObjectiveStarted;
	public Action<BlockObjectiveType, int> OnObjectiveUpdated;
	public Action<Level> OnObjectiveComplete;
	public Action<BossConfig> OnBossInit;
	public Action<BossConfig, BossMain> OnBossStarted;
	public Action<BossConfig> OnBossComplete;
	public Action<Level> OnLevelComplete;
	public Action<Level> OnLevelFailed;

	private LevelConfig _config;
	private List<Objective> _objectives;
	/// <summary>
	/// Stays None until InitLevel; in None only deadly hits have an effect.
	/// </summary>
	private LevelState _levelState = LevelState.None;
	private BossMain _currentBossMain;

	private GameData _data;
	private GameEngine _engine;

	private enum LevelState
	{
		Objective,
		Boss,
		None
	}

	public Level(LevelConfig pLevelConfig, GameData pGameData, GameEngine pEngine)
	{
		_config = pLevelConfig;
		_data = pGameData;
		_engine = pEngine;
		_engine.OnCollision += HandleCollision;
		_engine.OnBossCollision += HandleBossCollision;
	}

	public LevelConfig Config {
		get { return _config; }
	}

	public void InitLevel()
	{
		bool hasBoss = LevelHasBoss() && _data.LevelData.HasStartedBoss();
		if (hasBoss)
		{
			InitBoss();
		}
		else
		{
			InitObjective();
		}
	}

	private void InitBoss()
	{
		_levelState = LevelState.Boss;
		// Stored so that a later InitLevel, which reads it, starts at the boss.
		_data.LevelData.SetHasStartedBoss(true);
		if (OnBossInit != null)
		{
			OnBossInit(_config.Boss);
		}
	}

	private void InitObjective()
	{
		_levelState = LevelState.Objective;

		// Copied so that the countdown leaves the config's objectives unchanged.
		_objectives = new List<Objective>();
		foreach (Objective o in _config.Objectives)
		{
			Objective newObj = new Objective();
			newObj.BlockObjectiveType = o.BlockObjectiveType;
			newObj.Amount = o.Amount;
			_objectives.Add(newObj);
		}

		if (OnObjectiveInit != null)
		{
			OnObjectiveInit(_config);
		}
	}

	private bool IsObjectiveComplete()
	{
		// Complete when every amount is zero or below; an empty list counts as complete.
		foreach (Objective o in _objectives)
		{
			if (o.Amount > 0)
			{
				return false;
			}
		}
		return true;
	}

	internal void HandleCollision(Block pBlock, CollisionType pColType)
	{
		if (!pBlock.IsFirstCollision)
		{
			//Block already hit before...
			return;
		}

		// Deadly types fail the level in any phase.
		if (pColType == CollisionType.DeathFront || pColType == CollisionType.DeathSide || pColType == CollisionType.DeathSqueeze)
		{
			FailLevel();
		}
		else if (_levelState == LevelState.Boss)
		{
			HandleBossCollision(pBlock, pColType);
		}
		else if (_levelState == LevelState.Objective)
		{
			HandleObjectiveCollision(pBlock, pColType);
		}
	}

	internal void SetBoss(BossMain pCurrentBoss)
	{
		_currentBossMain = pCurrentBoss;
	}

	private void HandleObjectiveCollision(Block pBlock, CollisionType pColType)
	{
		// Passing the gate in the objective phase raises OnObjectiveStarted, which GameEngine uses
		// to set the level speed.
		if (pBlock.BlockType == BlockType.Gate)
		{
			if (OnObjectiveStarted != null)
			{
				OnObjectiveStarted(this);
			}
		}

		for (int i = 0; i < _objectives.Count; i++)
		{
			Objective o = _objectives[i];
			if (o.BlockObjectiveType == pBlock.BlockObjectiveType)
			{
				// Every objective of the block's type is decremented, and amounts can go below
				// zero.
				o.Amount--;

				if (OnObjectiveUpdated != null)
				{
					OnObjectiveUpdated(o.BlockObjectiveType, o.Amount);
				}

				if (IsObjectiveComplete())
				{
					FinishObjective();
				}
			}
		}
	}

	private void FinishObjective()
	{
		if (OnObjectiveComplete != null)
		{
			OnObjectiveComplete(this);
		}

		if (LevelHasBoss())
		{
			InitBoss();
		}
		else
		{
			FinishLevel();
		}
	}

	public void FinishBoss()
	{
		// Unlocks the reward and clears the boss flag before notifying listeners and finishing.
		_data.AssetsData.UnlockItem(_config.Boss.UnlockItem);
		_data.LevelData.SetHasStartedBoss(false);

		if (OnBossComplete != null)
		{
			OnBossComplete(_config.Boss);
		}

		_currentBossMain = null;
		FinishLevel();
	}

	private void FailLevel()
	{
		_engine.OnCollision -= HandleCollision;
		_engine.OnBossCollision -= HandleBossCollision;

		if (OnLevelFailed != null)
		{
			OnLevelFailed(this);
		}
	}

	private void FinishLevel()
	{
		//Stop listening to gameengine until next level is initialized
		_engine.OnCollision -= HandleCollision;
		_engine.OnBossCollision -= HandleBossCollision;

		if (OnLevelComplete != null)
		{
			OnLevelComplete(this);
		}
	}

	private void HandleBossCollision(Block pBlock, CollisionType pColType)
	{
		if (pBlock.BlockType == BlockType.Gate)
		{
			if (OnBossStarted != null)
			{
				OnBossStarted(_config.Boss, _currentBossMain);
			}
		}
	}

	internal void HandleBossCollision(CollisionType pType)
	{
		if (_currentBossMain != null)
		{
			// Only a frontal boss hit fails the level; other types go to the boss itself.
			if (pType == CollisionType.DeathFront)
			{
				FailLevel();
			}
			else
			{
				_currentBossMain.HandleCollision(pType);
			}
		}
		else
		{
			Debug.LogWarning("Current boss is null. Cannot handle collision");
		}
	}

	private bool LevelHasBoss()
	{
		return _config.Boss != null;
	}
}
