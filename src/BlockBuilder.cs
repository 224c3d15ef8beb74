/*
 * Spawns pooled rows of letter blocks as the level scrolls, taking each row's letters from a
 * LevelDataReader. Init subscribes to LevelManager, Level and boss events that switch the reader
 * between tutorial, level, endless and boss content. The _awaitingStart flag holds back spawning
 * after a new session until content is chosen. During gameplay, Update and each row leaving view
 * add a row once the newest one has moved a full _blockOffset from z = 0. Rows are registered with
 * LevelMover and come back through HandleRowOutOfView to be returned to the pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlockBuilder : MonoBehaviour {

	[SerializeField]
	float _blockOffset = 2f;
	[SerializeField]
	int _startDistance = -60;
	[SerializeField]
	SimpleObjectPool _rowPool;
	[SerializeField]
	BlockPool _blockPool;

	Row _lastRow;
	List<Row> _activeRows;
	public  List<Row> ActiveRows { get { return _activeRows; } }
	/// <summary>
	/// Holds -1 in endless mode, -2 in boss mode, and otherwise the configured level. It is passed
	/// to every row's Setup and matches the values GateBlock.SetLevel shows as endless and boss
	/// signs.
	/// </summary>
	int _levelNumber = -1;
	LevelDataReader _levelDataReader;
	LevelMover _levelMover;
	GameLoopManager _loopMan;
	LevelManager _levelManager;
	/// <summary>
	/// Set true by a new session and cleared when tutorial, endless, boss or objective content is
	/// set. While it is true, Update adds no rows.
	/// </summary>
	bool _awaitingStart = false;

	void Update () {
        if (_loopMan == null || _awaitingStart)
            return;

        if (_loopMan.CurrentState == GameLoopState.Gameplay)
        {
            if (IsNewRowNeeded())
                AddRow();
		}
	}

	internal void Init (LevelManager pLevelManager, LevelMover pLevelMover, GameLoopManager pLoopMan, GameData pData) {
		_loopMan = pLoopMan;
		_levelManager = pLevelManager;
		_activeRows = new List<Row> ();
		_levelDataReader = new LevelDataReader ();
		_levelMover = pLevelMover;

		_levelManager.OnTutorialStarted += HandleTutorialStarted;
		_levelManager.OnTutorialComplete += HandleTutorialComplete;
		_levelManager.OnLevelLoaded += HandleLevelLoaded;
        _levelManager.OnLevelUnloaded += HandleLevelUnloaded;
        _levelManager.OnNewSession += HandleNewSession;
		VerifyLevels(_levelDataReader, pData);

	}
	/// <summary>
	/// Logs every distinct letter in the level files that the block pool has no prefab for,
	/// skipping the empty-row marker. ContainsLetter reads _blocks directly, so this works before
	/// BlockPool.Start builds its pools.
	/// </summary>
	void VerifyLevels (LevelDataReader pLevelDataReader, GameData pData) {
		List<string> usedLetters = pLevelDataReader.GetAllLetters ();
		for (int i = 0; i < usedLetters.Count; i++) {
			if (usedLetters [i] == LevelDataReader.EMPTY_ROW) {
				continue;
			}
			if (!_blockPool.ContainsLetter(usedLetters [i])) {
				Debug.LogError ("Level file contains an unsupported letter: " + usedLetters[i]);
			}
		}
	}

	void HandleNewSession () {
		_awaitingStart = true;
    }

	void HandleTutorialStarted () {
		_awaitingStart = false;
		_levelDataReader.SetEmptyLevel ();
	}

    void HandleTutorialComplete () {
		_levelDataReader.ClearQueuedSegments ();
    }
    

	void HandleLevelLoaded (Level pLevel) {
		// A level with no objectives runs as endless. Rows spawn at once from random levels, and
		// no Level events are subscribed.
		if (pLevel.Config.Objectives.Count == 0) {
			_awaitingStart = false;
			_levelDataReader.SetEndlessMode ();
			_levelNumber = -1;
            return;
		}
		
		_levelNumber = pLevel.Config.Level;
		pLevel.OnObjectiveInit += HandleObjectiveInit;
        pLevel.OnObjectiveComplete += HandleObjectiveComplete;
        pLevel.OnBossComplete += HandleBossComplete;
        pLevel.OnBossInit += HandleBossInit;
        pLevel.OnBossStarted += HandleBossStarted;

    }

    void HandleBossStarted (BossConfig pBossConfig, BossMain pBoss) {
        pBoss.Summoner.OnSummonBlocks += HandleSummonBlocks;
    }

    void HandleSummonBlocks (TextAsset pBlocks, float pDuration) {
        _levelDataReader.QueueTextSegment(pBlocks);
    }

    void HandleObjectiveInit(LevelConfig obj)
    {
        _levelDataReader.SetLevel (_levelNumber);
		// Only the first objective after a new session fills the track behind the start. Later
		// objectives just queue their rows after those already spawned.
		if (_awaitingStart) {
			PrePopulateLevel ();
			_awaitingStart = false;
		}
    }

    void HandleLevelUnloaded (Level pLevel) {
		
        pLevel.OnObjectiveComplete -= HandleObjectiveComplete;
        pLevel.OnBossComplete -= HandleBossComplete;
        pLevel.OnObjectiveInit -= HandleObjectiveInit;
        pLevel.OnBossInit -= HandleBossInit;
        pLevel.OnBossStarted -= HandleBossStarted;
	}

	void HandleBossComplete(BossConfig obj) {
        _levelDataReader.ClearQueuedSegments();
        for (int i = 0; i < _activeRows.Count; i++) {
            _activeRows[i].DestroyBlocks(true);
        }
    }

    void HandleBossInit(BossConfig pBossConfig) {
        _awaitingStart = false;
        _levelDataReader.SetBossMode();
        _levelNumber = -2;
    }

    void HandleObjectiveComplete (Level pLevel) {
        _levelDataReader.ClearQueuedSegments();
		MakeCoins ();
	}

	void MakeCoins () {
		for (int i = 0; i < _activeRows.Count; i++) {
			_activeRows [i].MakeCoins (0);
		}

	}
	internal void Cleanup () {
		_levelNumber = -1;
		_levelDataReader.Cleanup ();
		foreach (Row rowGo in _activeRows) {
			rowGo.Restore();
			_rowPool.ReturnObject (rowGo.gameObject);
		}
		_activeRows.Clear ();
		_lastRow = null;

	}
    

	void AddRow () {

		// The first row after Cleanup sits at z = 0. Later rows sit one offset beyond the last
		// row, e.g. last at -2.1 with offset 2 gives -0.1, so spacing stays exact even when the
		// row overshot the threshold.
		float zPos = 0;
		if (_lastRow != null) {
			zPos = _lastRow.transform.localPosition.z + _blockOffset;
		}

		AddRowAtPos (zPos);
	}

	void PrePopulateLevel () {


		// With _startDistance -60 and offset 2, i runs from -60 to -1, placing 60 rows at z = -120
		// to -2. The row at -2 already meets IsNewRowNeeded, so the next row lands at 0.
		for (int i = _startDistance; i < 0; i++) {
			float zPos = i * _blockOffset;
			AddRowAtPos (zPos);
		}
	}

	void AddRowAtPos (float pZpos) {
		List<string> availableChars = _levelDataReader.GetNextRowLetters ();

		GameObject objectRow = _rowPool.GetObject ();
		
		Row rowGo = objectRow.GetComponent<Row> ();
		
		rowGo.Setup (availableChars, _blockPool, _levelNumber);
		rowGo.transform.SetParent (transform);
		objectRow.transform.localPosition = new Vector3 (0, 0, pZpos);
		
		// Pooled rows are subscribed again on every reuse, which is why HandleRowOutOfView
		// unsubscribes before returning a row.
		rowGo.OnOutOfView += HandleRowOutOfView;
		_levelMover.AddMovable (rowGo);
		_activeRows.Add (rowGo);
		_lastRow = rowGo;
	}



	void HandleRowOutOfView (Row pRow) {
		_activeRows.Remove (pRow);
		pRow.OnOutOfView -= HandleRowOutOfView;
        pRow.Restore();
		_rowPool.ReturnObject (pRow.gameObject);

		if (IsNewRowNeeded())
			AddRow ();
		        


	}

	/// <summary>
	/// True when no row exists yet, or when the newest row's z is at least _blockOffset away from
	/// 0.
	/// </summary>
	bool IsNewRowNeeded () {
		if (_lastRow == null)
			return true;
		return (Mathf.Abs (_lastRow.transform.localPosition.z) >= _blockOffset);

	}

}
