/*
 * Builds one row of blocks taken from a shared pool. Setup places a block for each non-empty
 * letter at evenly spaced x offsets. Later calls can turn the row's blocks into coins or force
 * them to pass-through collisions. Restore hands every block back to the pool and empties the row,
 * and the row reports itself through OnOutOfView when HandleOutOfView is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Row : MonoBehaviour, MovableObject
{
    [SerializeField] private float _blockOffset = 2;
    [SerializeField] private float _visibleDistance;

    public Action<Row> OnOutOfView;

    private List<Block> _blocks;
    private float _speed;    
    private BlockPool _pool;

    #region PROPERTIES
    public List<Block> Blocks { get { return _blocks; } }
    #endregion PROPERTIES

    public void Setup(List<string> pRowLetters, BlockPool pPool, int pCurrentLevel)
    {
        _pool = pPool;
        _blocks = new List<Block>();
        for (int i = 0; i < pRowLetters.Count; i++)
        {
            // Skipped letters still advance the index, so gaps keep their slot. For example, a
            // block at index 3 sits at x 6 with the default offset of 2.
            if (pRowLetters[i] == LevelDataReader.EMPTY_ROW) continue;

            Block block = pPool.GetBlock(pRowLetters[i]);
            block.Setup(pCurrentLevel);
            block.transform.SetParent(transform);
            block.transform.localPosition = new Vector3(_blockOffset * i, 0f, 0f);
            if (pRowLetters[i] == "G")
            {
                GateBlock gate = block.GetComponent<GateBlock>();
                gate.SetLevel(pCurrentLevel);
            }
            _blocks.Add(block);
        }
    }

    public void MakeCoins(int pCurrentLevel)
    {
        for (int i = 0; i < Blocks.Count; i++)
        {
            // A gate ends the loop, so blocks after the first gate in the list are left as they
            // are.
            if (Blocks[i].BlockType == BlockType.Gate)
                return;

            if (Blocks[i].HasCollided && Blocks[i].BlockType != BlockType.Solid)
                continue;

            Block block = _pool.GetBlock("c");
            CoinBlock coin = block.GetComponent<CoinBlock>();
            coin.transform.SetParent(transform);
            coin.transform.localPosition = Blocks[i].transform.localPosition;
            coin.Setup(pCurrentLevel);
            // The original block goes back to the pool and the coin takes its slot in the list.
            _pool.ReturnBlock(Blocks[i]);
            Blocks[i] = coin;
        }
    }

    public void DestroyBlocks(bool pDestroyedByBoss = false)
    {
        for (int i = 0; i < Blocks.Count; i++)
        {
            if (Blocks[i].BlockType == BlockType.Gate)
                return;

            if (Blocks[i].HasCollided && Blocks[i].BlockType != BlockType.Solid)
                continue;

            Blocks[i].HandleCollisionType(CollisionType.PassThrough);
            Blocks[i].BossDestroyedThisBlock = pDestroyedByBoss;
        }
    }

    public void Restore()
    {
        foreach (var block in _blocks)
        {
            _pool.ReturnBlock(block);
        }
        // Listeners are dropped so a reused row starts with none.
        OnOutOfView = null;
        _blocks.Clear();
        _blocks = null;
    }

    #region MovableObject
    public void HandleOutOfView()
    {
        if (OnOutOfView != null)
        {
            OnOutOfView(this);
        }
    }

    public Transform GetTransform()
    {
        return transform;
    }

    public float GetVisibleDistance()
    {
        return _visibleDistance;
    }
    #endregion MovableObject
}
