/*
 * Wires the level mover, block builder and wall builder at startup, and resets all three on each
 * new session.
 */
using UnityEngine;

public class LevelBuilder : MonoBehaviour {

	[SerializeField]
	BlockBuilder _blockBuilder;
	[SerializeField]
	WallBuilder _wallBuilder;
	[SerializeField]
	LevelMover _levelMover;

	public BlockBuilder BlockBuilder { get { return _blockBuilder; } }


	internal void Init (GameLoopManager pLoopMan, LevelManager pLevelManager, GameData pData) {

		_levelMover.Init (pLoopMan);

		_blockBuilder.Init (pLevelManager, _levelMover, pLoopMan, pData);

		_wallBuilder.Init (_levelMover, pLoopMan);

		pLevelManager.OnNewSession += HandleNewLevelSession;		
		
	}
    	

	void HandleNewLevelSession () {
		Cleanup ();
	}

	/// <summary>
	/// BlockBuilder first returns its rows to the pool, then LevelMover drops every movable, so no
	/// stale entries keep moving.
	/// </summary>
	void Cleanup () {
		_blockBuilder.Cleanup ();
		_wallBuilder.Cleanup ();
		_levelMover.Cleanup ();
		
	}

}
