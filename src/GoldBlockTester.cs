/*
 * Keyboard test bed for the block pool. Start and the Up arrow take blocks from the pool and lay
 * them out in a grid, the Down arrow returns them all, and Space runs a timed walk over the active
 * blocks. A null block list means no blocks are out, which keeps MakeBlocks and HideBlocks from
 * doubling up.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

/**
 * Use this to spawn an X amount of block tiles and test out the spawn, destroy methods.
 */
public class GoldBlockTester : MonoBehaviour
{
	[SerializeField] private BlockPool		_pool;
	[SerializeField] private int			_blocks = 10;
	private List<Block>						_activeBlocks;

	void Start ()
	{
		MakeBlocks ();
	}

	private void MakeBlocks()
	{
		if (_activeBlocks != null) {
			return;
		}

		_activeBlocks = new List<Block> ();
		int column = 0;
		int row = 0;

		for (int i = 0; i < _blocks; i++) {
			Block b = _pool.GetBlock ("i");
			b.Setup (1);
			b.transform.SetParent (transform);
			// Seven columns per row, two units apart: index 8 is column 1, row 1, placed at (2, 0,
			// 2).
			b.transform.localPosition = new Vector3 (column * 2, 0, row * 2);
			column++;

			if (column >= 7) {
				column = 0;
				row++;
			}

			_activeBlocks.Add (b);
		}
	}

	private void HideBlocks()
	{
		if (_activeBlocks == null) {
			return;
		}

		foreach (Block b in _activeBlocks) {
			_pool.ReturnBlock (b);
		}

		_activeBlocks.Clear ();
		// Nulling the list lets the next MakeBlocks call build a new grid.
		_activeBlocks = null;
	}

	private IEnumerator MakeCoins()
	{
		if (_activeBlocks == null) {
			yield break;
		}

		foreach (Block block in _activeBlocks) {
			// Waits 0.01 s per block, so 10 blocks take at least 0.1 s.
			yield return new WaitForSeconds (0.01f);
		}
	}

	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Space)) {
			StartCoroutine (MakeCoins ());
		}
		
		if (Input.GetKeyDown (KeyCode.DownArrow)) {
			HideBlocks ();
		}
		
		if (Input.GetKeyDown (KeyCode.UpArrow)) {
			MakeBlocks ();
		}
	}
}
