/*
 * A wall segment that implements MovableObject. It reports its transform and visible distance,
 * raises OnOutOfView when told it has left view, and can randomly show or hide its listed child
 * objects. Restore drops the listener so the wall can be reused.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Wall : MonoBehaviour, MovableObject
{
    public enum WallSide
    {
        Left,
        Right
    }

    [SerializeField] private float _visibleDistance = -200f;
    [SerializeField] private WallSide _wallSide;
    [SerializeField] private List<GameObject> _gameObjectsToRamdomize;

    public Action<Wall> OnOutOfView;

    #region PROPERTIES
    public WallSide Side { get { return _wallSide; } }
    #endregion PROPERTIES

    public Transform GetTransform()
    {
        return transform;
    }

    public void HandleOutOfView()
    {
        if (OnOutOfView != null)
        {
            OnOutOfView(this);
        }
    }

    internal void Restore()
    {
        OnOutOfView = null;
    }

    internal void RandomizeContent()
    {
        for (int i = 0; i < _gameObjectsToRamdomize.Count; i++)
        {
            // Each object is shown when the random number from 0 to 99 is even, so each object has
            // an even chance of being shown.
            bool activeState = UnityEngine.Random.Range(0, 100) % 2 == 0;

            _gameObjectsToRamdomize[i].SetActive(activeState);
        }
    }

    public float GetVisibleDistance()
    {
        return _visibleDistance;
    }
}
