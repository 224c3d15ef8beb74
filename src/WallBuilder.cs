/*
 * Keeps pairs of left and right walls running along the level using pooled instances. Init
 * pre-instantiates every prefab. Entering Intro places the starting walls behind the origin plus
 * one pair at z 0. During Gameplay, Update and each out-of-view wall add a new pair one wall
 * length past the last left wall whenever that wall has moved far enough. Walls taken from the
 * pool are registered with the LevelMover and tracked as active, and ReturnWall parks them
 * inactive under the garage transform for reuse.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WallBuilder : MonoBehaviour
{
    [SerializeField] private Transform _wallGarage;
    [SerializeField] private Walls _wallPrefabsLeft;
    [SerializeField] private Walls _wallPrefabsRight;

    [SerializeField] private float _wallLength = 31.3f;
    [SerializeField] private float _leftWallSideOffset = -1;
    [SerializeField] private float _rightWallSideOffset = -1;
    [SerializeField] private int _startingWalls = 2;
    [SerializeField] private int _prePoolAmount = 1;

    private List<Wall> _availableLeftWalls;
    private List<Wall> _availableRightWalls;
    private List<Wall> _activeWalls;

    private LevelMover _levelMover;
    /// <summary>
    /// Left wall of the most recently added pair. Its z position drives both where the next pair
    /// goes and IsNewWallNeeded.
    /// </summary>
    private Wall _lastWall;
    private Wall _lastRightWall;
    private GameLoopManager _loopMan;

    #region MAIN
    internal void Init(LevelMover pMover, GameLoopManager pLoopMan)
    {
        _loopMan = pLoopMan;
        _activeWalls = new List<Wall>();
        _levelMover = pMover;
        _availableLeftWalls = new List<Wall>();
        _availableRightWalls = new List<Wall>();
        AddPrefabsToPool(_wallPrefabsLeft.Entries);
        AddPrefabsToPool(_wallPrefabsRight.Entries);
        _loopMan.OnChangedState += HandleChangedState;
    }

    private void HandleChangedState(GameLoopState pPrevState, GameLoopState pNewState)
    {
        if (pNewState == GameLoopState.Intro)
        {
            AddStartingWalls();
            AddWall();
        }
    }

    internal void Cleanup()
    {
        // Clearing _lastWall makes the next AddWall start again at z 0.
        _lastWall = null;
        // Walls are returned from a copy because ReturnWall removes each one from _activeWalls
        // while the loop runs.
        List<Wall> tempWalls = new List<Wall>();
        tempWalls.AddRange(_activeWalls);
        foreach (var wall in tempWalls)
        {
            ReturnWall(wall);
        }
        tempWalls.Clear();
        _activeWalls.Clear();
    }
    #endregion MAIN

    #region WALLS
    private void AddPrefabsToPool(Wall pEntry)
    {
        List<Wall> entries = new List<Wall>();
        entries.Add(pEntry);
        AddPrefabsToPool(entries);
    }

    private void AddPrefabsToPool(List<Wall> pWallEntries)
    {
        // Each pass instantiates one copy of every entry, so a _prePoolAmount of 2 with 3 entries
        // makes 6 walls. Each wall is sorted into the left or right list by its own Side.
        for (int i = 0; i < _prePoolAmount; i++)
        {
            foreach (var wallEntry in pWallEntries)
            {
                Wall wall = Instantiate(wallEntry);
                wall.transform.SetParent(_wallGarage);
                wall.transform.localPosition = Vector3.zero;
                wall.gameObject.SetActive(false);
                if (wall.Side == Wall.WallSide.Left)
                {
                    _availableLeftWalls.Add(wall);
                }
                else
                {
                    _availableRightWalls.Add(wall);
                }
            }
        }
    }

    private void Update()
    {
        if (_loopMan == null)
            return;

        if (IsNewWallNeeded() && _loopMan.CurrentState == GameLoopState.Gameplay)
        {
            AddWall();
        }
    }

    private void AddStartingWalls()
    {
        for (int i = 1; i <= _startingWalls; i++)
        {
            // Starting walls sit behind the origin, for example at z -31.3 and -62.6 with the
            // defaults. They do not update _lastWall.
            float zPos = -(_wallLength * i);

            Wall leftWall = GetAvailableWall(Wall.WallSide.Left);
            Vector3 wallPos = new Vector3(_leftWallSideOffset, 0, zPos);
            leftWall.transform.localPosition = wallPos;

            Wall rightWall = GetAvailableWall(Wall.WallSide.Right);
            Vector3 rightwallPos = new Vector3(_rightWallSideOffset, 0, zPos);
            rightWall.transform.localPosition = rightwallPos;
        }
    }

    private void AddWall()
    {
        Vector3 pos = Vector3.zero;

        // With no previous wall the pair goes at z 0. Otherwise it sits directly after the last
        // one, so a last wall at z 5 gives z 36.3 with the default length.
        if (_lastWall != null)
        {
            pos = _lastWall.transform.localPosition;
            pos.z += _wallLength;
        }

        Wall leftWall = GetAvailableWall(Wall.WallSide.Left);
        Vector3 wallPos = pos;
        wallPos.x = _leftWallSideOffset;
        leftWall.transform.localPosition = wallPos;

        Wall rightWall = GetAvailableWall(Wall.WallSide.Right);
        Vector3 rightwallPos = pos;
        rightwallPos.x = _rightWallSideOffset;
        rightWall.transform.localPosition = rightwallPos;

        // Only the left wall is remembered, because both walls of a pair share the same z.
        _lastWall = leftWall;
    }

    private Wall GetAvailableWall(Wall.WallSide pSide)
    {
        List<Wall> availableEntries = null;
        if (pSide == Wall.WallSide.Left)
        {
            availableEntries = _availableLeftWalls;
            // An empty list is refilled with _prePoolAmount copies of one randomly chosen prefab
            // before a wall is picked.
            if (availableEntries.Count <= 0)
            {
                AddPrefabsToPool(_wallPrefabsLeft.Entries.RandomItem());
            }
        }
        else {
            availableEntries = _availableRightWalls;
            if (availableEntries.Count <= 0)
            {
                AddPrefabsToPool(_wallPrefabsRight.Entries.RandomItem());
            }
        }

        Wall wall = availableEntries.RandomItem();
        wall.gameObject.SetActive(true);
        wall.OnOutOfView += HandleOutOfView;
        wall.RandomizeContent();
        wall.transform.SetParent(transform);
        availableEntries.Remove(wall);

        _levelMover.AddMovable(wall);

        _activeWalls.Add(wall);

        return wall;
    }

    private void HandleOutOfView(Wall pWall)
    {
        // The new pair is added before the departing wall is returned, and the check uses the last
        // wall's distance from z 0.
        if (IsNewWallNeeded())
        {
            AddWall();
        }

        ReturnWall(pWall);
    }

    private void ReturnWall(Wall pWall)
    {
        if (pWall.Side == Wall.WallSide.Left)
        {
            _availableLeftWalls.Add(pWall);
        }
        else
        {
            _availableRightWalls.Add(pWall);
        }
        pWall.OnOutOfView -= HandleOutOfView;
        pWall.Restore();

        _activeWalls.Remove(pWall);

        pWall.transform.SetParent(_wallGarage);
        pWall.transform.localPosition = Vector3.zero;
        pWall.gameObject.SetActive(false);
    }

    private bool IsNewWallNeeded()
    {
        if (_lastWall == null)
            return true;

        float distanceZ = Mathf.Abs(_lastWall.transform.localPosition.z);
        // A new pair is needed once the last left wall is at least one wall length from z 0 in
        // either direction.
        return distanceZ >= _wallLength;
    }
    #endregion WALLS
}
