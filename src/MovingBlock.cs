/*
 * A block that slides back and forth between two points centred on its starting local position. It
 * moves along local x when set to Horizontal and along local z when set to Vertical. A coroutine
 * waits for a physics step before capturing the start position, and then LateUpdate moves the
 * block at a fixed speed and flips the target at each end. Movement stops for good on a remote
 * trigger, or on a front or side collision unless the block is Solid.
 */
using System.Collections;
using UnityEngine;

public class MovingBlock : Block
{
    public enum MovingBlockDirection
    {
        Vertical,
        Horizontal
    }

    [SerializeField] private float _speed = 1;
    [SerializeField] private float _range = 4;
    [Space]
    [Header("Moving block properties")]
    [SerializeField] private MovingBlockDirection _direction;

    private float _currentSpeed;

    private Vector3 _minRangePosition;
    private Vector3 _maxRangePosition;
    private Vector3 _startLocalPosition;
    private Vector3 _targetLocalPosition;
    private bool _move;

    #region SETUP
    internal override void Setup(int pCurrentLevel)
    {
        StartCoroutine(SetupRoutine());
        base.Setup(pCurrentLevel);
    }

    private IEnumerator SetupRoutine()
    {
        // The start position is read only after a fixed update, so the movement is centred on
        // where the block sits then, not where it was when Setup was called.
        yield return new WaitForFixedUpdate();
        _startLocalPosition = transform.localPosition;
        CalculateRangePositions();
        _targetLocalPosition = _maxRangePosition + _startLocalPosition;
        _move = true;
    }

    private void CalculateRangePositions()
    {
        if (_direction == MovingBlockDirection.Horizontal)
        {
            // Example: a range of 4 gives endpoints 2 units either side of the start position.
            _minRangePosition = Vector3.left * (_range * .5f);
            _maxRangePosition = Vector3.right * (_range * .5f);
        }
        else if (_direction == MovingBlockDirection.Vertical)
        {
            _minRangePosition = Vector3.forward * (_range * .5f);
            _maxRangePosition = Vector3.back * (_range * .5f);
        }
    }
    #endregion SETUP

    #region Moving
    private void SetOppositeTargetPosition()
    {
        // Vector3Equal decides whether the block sits at the min end. Any other position sends it
        // toward the min end next.
        if (transform.localPosition.Vector3Equal(_minRangePosition + _startLocalPosition))
        {
            _targetLocalPosition = _maxRangePosition + _startLocalPosition;
        }
        else
        {
            _targetLocalPosition = _minRangePosition + _startLocalPosition;
        }
    }
    #endregion Moving

    #region Collision
    protected override void HandleFrontCollision()
    {
        if (_blockType != BlockType.Solid)
        {
            _move = false;
        }
        base.HandleFrontCollision();
    }

    protected override void HandleSideCollision()
    {
        if (_blockType != BlockType.Solid)
        {
            _move = false;
        }
        base.HandleSideCollision();
    }

    protected override void RemoteTrigger()
    {
        _move = false;
        base.RemoteTrigger();
    }
    #endregion Collision

    #region Unity
    private void LateUpdate()
    {
        if (_move)
        {
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, _targetLocalPosition, _speed * Time.deltaTime);

            if (transform.localPosition.Vector3Equal(_targetLocalPosition))
            {
                SetOppositeTargetPosition();
            }
        }
    }
    #endregion Unity
}
