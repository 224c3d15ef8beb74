/*
 * Keeps one SimpleObjectPool per block letter, created in Start from the Blocks entries, and hands
 * out or takes back Block instances by their Letter.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlockPool : MonoBehaviour
{

	[SerializeField]
	Blocks _blocks;
	Dictionary<string, SimpleObjectPool> _pools;
	List<Block> _activeBlocks;
	[SerializeField]
	int _prePoolAmount = 1;

	// Use this for initialization
	void Start ()
	{
		_activeBlocks = new List<Block> ();
		CreatePools ();
	}

	public bool ContainsLetter (string pLetter) {
		return _blocks.ContainsLetter (pLetter);
	}

	void GenerateAllBlockTypes () {
		for (int i = 0; i < _blocks.Entries.Count; i++) {
			Block blockGo = GetBlock (_blocks.Entries [i].Letter);
			blockGo.transform.localPosition = new Vector3 (i * 2, 0, 0);
			_activeBlocks.Add (blockGo);
		}
	}

	void ReturnActiveBlocks () {
		foreach (Block block in _activeBlocks) {
			ReturnBlock (block);
		}
	}

	void CreatePools () {
		_pools = new Dictionary<string, SimpleObjectPool> ();
		// The pool component is added before the duplicate check, so a repeated letter leaves an
		// unregistered pool and the first prefab keeps the letter.
		foreach (Block block in _blocks.Entries) {
			var pool = gameObject.AddComponent<SimpleObjectPool> ();
			pool.PrePoolAmount = _prePoolAmount;
			pool.prefab = block.gameObject;

			if (_pools.ContainsKey (block.Letter)) {
				Debug.LogError ("Block letter already exist: " + block.Letter + ". BLock name: " + block.name);
				continue;
			}

			_pools.Add (block.Letter, pool);
		}
	}

	internal Block GetBlock (string pLetter) {
		// An unknown letter is logged and yields null, so callers must handle a missing block.
		if (!_pools.ContainsKey (pLetter)) {
			Debug.Log ("didnt find letter " + pLetter);
			return null;
		}
		SimpleObjectPool pool = _pools [pLetter];
		GameObject go = pool.GetObject ();
		return go.GetComponent<Block> ();
	}

	public void ReturnBlock (Block pBlock) {
        // Restore runs before the object goes back to its pool, so a reused block starts from its
        // reset state.
        pBlock.Restore();
		_pools [pBlock.Letter].ReturnObject (pBlock.gameObject);
	}

}
