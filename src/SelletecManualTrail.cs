/*
 * Draws a lagging trail with a LineRenderer. Point 0 is pinned to the transform, and each later
 * point SmoothDamps toward the previous point plus offset along the chosen local axis. Points
 * update only from Intro until Outro, switched by the state subscription made in Init; in between
 * they stay frozen at their last positions. The arrays are sized in Start from trailResolution, so
 * changing it later does not resize them.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class SelletecManualTrail : MonoBehaviour 
{
    GameLoopManager _loopMan;

    public int trailResolution;
    private LineRenderer lineRenderer; 
    private Vector3[] lineSegmentPositions;
    private Vector3[] lineSegmentVelocities;
    public float offset;

    private Vector3 facingDirection;

    private bool _trailEnabled;
    public LocalDirections localDirectionToUse;

    public float lagTime;

    /// <summary>
    /// Lays the points out offset apart along the facing direction. For example, offset 0.5 with
    /// resolution 4 gives distances of 0, 0.5, 1 and 1.5.
    /// </summary>
    void Start ()
	{
        lineRenderer = GetComponent<LineRenderer>();
        lineRenderer.positionCount = trailResolution;
        lineSegmentPositions = new Vector3[trailResolution];
        lineSegmentVelocities = new Vector3[trailResolution];
        facingDirection = GetDirection();

        for (int i = 0; i < lineSegmentPositions.Length; i++)
        {
            lineSegmentPositions[i] = new Vector3();
            lineSegmentVelocities[i] = new Vector3();
            if (i == 0)
            {
                lineSegmentPositions[i] = transform.position;
            }
            else
            {
                lineSegmentPositions[i] = transform.position + (facingDirection * (offset * i));
            }
        }
    }

    internal void Init(GameLoopManager pLoopMan)
    {
        _loopMan = pLoopMan;
        _loopMan.OnChangedState += HandleChangedState;
    }

    void HandleChangedState(GameLoopState pPrevState, GameLoopState pNewState)
    {
        if(pNewState == GameLoopState.Intro)
        {
            StartTrail();
        }
        else if(pNewState == GameLoopState.Outro)
        {
            StopTrail();
        }
    }

    void StartTrail()
    {
        _trailEnabled = true;
    }

    void StopTrail()
    {
        _trailEnabled = false;
    }

    /// <summary>
    /// Returns the chosen local axis in world space. An invalid value returns zero, which makes
    /// every point chase its predecessor exactly.
    /// </summary>
    Vector3 GetDirection()
    {
        switch (localDirectionToUse)
        {
            case LocalDirections.XAxis:
                return transform.right;
            case LocalDirections.YAxis:
                return transform.up;
            case LocalDirections.ZAxis:
                return transform.forward;
            default:
                Debug.LogError("The variable 'localDirectionToUse' on the 'ManualTrail' script, located on object " + name + ", was somehow invalid. Please investigate!");
                return Vector3.zero;
        }
    }

    void Update () 
	{
        if (!_trailEnabled)
            return;

        facingDirection = GetDirection();

        for(int i = 0; i < lineSegmentPositions.Length; i++)
        {

            if(i == 0)
            {
                lineSegmentPositions[i] = transform.position;
            }
            else
            {
                // Each point keeps its own SmoothDamp velocity between frames, and lagTime sets
                // how slowly it catches up. Because points update in index order, each one chases
                // its predecessor's position from this same frame.
                lineSegmentPositions[i] = Vector3.SmoothDamp(lineSegmentPositions[i], lineSegmentPositions[i-1] + (facingDirection * offset), ref lineSegmentVelocities[i], lagTime);
            }
            lineRenderer.SetPosition(i, lineSegmentPositions[i]);
        }
    }

    public enum LocalDirections
    {
        XAxis,
        YAxis,
        ZAxis
    }
}
