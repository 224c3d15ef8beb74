/*
 * Moves the selletec sideways between two walls and spins its visual, bouncing it off walls, block
 * sides and boss sides. Init converts the wall limits to world x and subscribes to the game loop's
 * state changes and the engine's collision events, and it must run before anything moves. An
 * outside caller runs MultiUpdate each step to compute the next position into _currentPosition.
 * The collision handlers flip _playerDirection between -1 and 1. LateUpdate then applies the spin
 * and the stored position while the loop is in Gameplay or Outro.
 */
using System;
using UnityEngine;

public class SelletecMovement : MonoBehaviour
{
    [SerializeField]
    float _leftWallPos = -1;

    [SerializeField]
    float _rightWallPos = 15;

    [SerializeField]
    Transform _rotationTransform;

    /// <summary>
    /// Next position computed by MultiUpdate; it is written to the transform only in LateUpdate.
    /// </summary>
    Vector3 _currentPosition;
    Vector3 _startPosition;

    public Vector3 StartPosition
    {
        get { return _startPosition; }
    }

    /// <summary>
    /// Spin angle in degrees about the up axis, advanced every frame.
    /// </summary>
    float _playerAngle;

    Vector2 _playerPosition;

    /// <summary>
    /// Horizontal heading: -1 moves toward the left wall and 1 toward the right.
    /// </summary>
    float _playerDirection;

    GameLoopManager _loopMan;

    bool _isInitialized;
    bool _doMove;

    /// <summary>
    /// Parent captured in Init so that ResetMovement can reattach the selletec to it.
    /// </summary>
    Transform _startParent;

    /// <summary>
    /// Raised by MultiUpdate on every step in which the selletec touches a wall.
    /// </summary>
    public Action OnWallHit;

    SelletecSize _size;



    public float PlayerDirection { get { return _playerDirection; } }
    public Vector3 CurrentPosition { get { return _currentPosition; } }

    public float LeftWallPos { get { return _leftWallPos; } }
    public float RightWallPos { get { return _rightWallPos; } }

    // Use this for initialization
    internal void Init(GameLoopManager pLoopMan, SelletecSize pSize)
    {
        _size = pSize;
        _startParent = transform.parent;
        _startPosition = transform.position;

        _loopMan = pLoopMan;

        _loopMan.OnChangedState += HandleChangedState;
        _loopMan.Engine.OnCollision += HandleCollision;
        _loopMan.Engine.OnBossCollision += HandleBossCollision;

        // Shifts each serialized limit by the gap between world x and local x, so the limits are
        // given in the same space as localPosition. With local x 2, world x 5 and a left limit of
        // -1, the left wall ends up at world x 2.
        _leftWallPos = _leftWallPos - transform.localPosition.x + transform.position.x;
        _rightWallPos = _rightWallPos - transform.localPosition.x + transform.position.x;

		_isInitialized = true;
    }

    void ResetMovement()
    {
        var playerRotation = transform.rotation;

        float angle = 0;
        Vector3 axis = Vector3.up;
        // Restarts the spin from the negated angle of the current rotation, and heads left from
        // the start position.
        playerRotation.ToAngleAxis(out angle, out axis);
        _playerAngle = -angle;
        transform.SetParentAtZero(_startParent);
        _currentPosition = _startPosition;
        _playerDirection = -1;
    }

    // Update is called once per frame
    void LateUpdate()
    {
        // Does nothing until Init has run. After that it moves only in Gameplay or Outro, and only
        // while StopMovement has not been called since the last reset.
        if(!_isInitialized)
        {
            return;
        }
        if (_loopMan.CurrentState == GameLoopState.Gameplay || _loopMan.CurrentState == GameLoopState.Outro)
        {
            if (_doMove)
            {
                HandleRotation();
                UpdatePosition();
            }
        }
    }

    public void HandleCollision(Block pCollidingBlock, CollisionType pType)
    {
        // Only side hits bounce; front hits leave heading and position alone here. The selletec is
        // then placed beside the block, on the side it now heads toward, with the two radii
        // between their centers so they do not stay overlapping. A block at x 4 with radius 0.5, a
        // selletec radius of 0.4 and a new heading of 1 give x 4.9. Because MultiUpdate reads
        // transform.position, the next step starts from this spot.
        if (pType == CollisionType.Side || pType == CollisionType.DeathSide)
        {
            _playerDirection = -_playerDirection;

            var pos = pCollidingBlock.transform.position;
            pos.z = transform.position.z;
            if (_playerDirection > 0)
            {
                pos.x += pCollidingBlock.CollisionRadius + _size.CollisionRadius;
            }
            else
            {
                pos.x -= pCollidingBlock.CollisionRadius + _size.CollisionRadius;
            }
            transform.position = pos;
        }
    }

    public void HandleBossCollision(CollisionType pType)
    {
        // A boss side hit flips the heading without moving the selletec.
        if (pType == CollisionType.Side)
        {
            _playerDirection = -_playerDirection;
        }
    }

    void HandleChangedState(GameLoopState pPrevState, GameLoopState pNewState)
    {
        // Resets on Intro or IntroTutorial, or on entering Gameplay from any state other than
        // Paused or IntroTutorial, so resuming from a pause keeps the position and spin.
        if (pNewState == GameLoopState.Intro || pNewState == GameLoopState.IntroTutorial || (pNewState == GameLoopState.Gameplay && pPrevState != GameLoopState.Paused && pPrevState != GameLoopState.IntroTutorial))
        {
            _doMove = true;
            ResetMovement();
        }
    }

    public void StopMovement()
    {
        _doMove = false;
    }

    void UpdatePosition()
    {
        // A stored position of exactly Vector3.zero is never applied.
        if(_currentPosition != Vector3.zero)
        transform.position = _currentPosition;
    }

    void HandleRotation()
    {
        _playerAngle += _loopMan.Engine.CurrentRotationSpeed * Time.deltaTime;
        // Only values above 360 are wrapped; with a negative rotation speed the angle can go below
        // zero and stays there unchanged.
        while (_playerAngle > 360)
        {
            _playerAngle -= 360;
        }
        _rotationTransform.localRotation = Quaternion.AngleAxis(_playerAngle, Vector3.up);
    }

    internal void MultiUpdate(float pTimeStep)
    {
        Vector3 newPos = transform.position;
        // The wall checks use zero tolerance and the current transform position. At a wall the
        // heading is forced away from it and x is clamped to the wall plus or minus the radius. A
        // right wall at 15, a radius of 0.5 and x 14.6 give heading -1 and x 14.5 before the step
        // is added.
        bool isCloseToLeftWall = IsCloseToLeftWall(0);
        bool isCloseToRightWall = IsCloseToRightWall(0);
        if (isCloseToLeftWall)
        {
            if (OnWallHit != null)
            {
                OnWallHit();
            }
            _playerDirection = 1;
            newPos.x = _leftWallPos + (_size.CollisionRadius);
        }
        else if (isCloseToRightWall)
        {
            if (OnWallHit != null)
            {
                OnWallHit();
            }
            _playerDirection = -1;
            newPos.x = _rightWallPos - (_size.CollisionRadius);
        }
        // Sideways travel scales with Time.deltaTime, while the forward drift during Outro scales
        // with pTimeStep.
        newPos.x += (_playerDirection * _loopMan.Engine.CurrentSpeed.x * Time.deltaTime);
        if (_loopMan.CurrentState == GameLoopState.Outro)
        {
            newPos.z -= (_loopMan.Engine.CurrentSpeed.y * pTimeStep);
        }
        _currentPosition = newPos;
    }

    public bool IsCloseToLeftWall(float pTolerance)
    {
        // True when the left edge of the collision circle is within pTolerance of the wall or past
        // it. With x 0.2, radius 0.5, wall -1 and tolerance 0, the edge is at -0.3, which is not
        // close.
        return transform.position.x - _size.CollisionRadius - pTolerance <= _leftWallPos;
    }

    public bool IsCloseToRightWall(float pTolerance)
    {
        return transform.position.x + _size.CollisionRadius + pTolerance >= _rightWallPos;
    }
}
