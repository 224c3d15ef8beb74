/*
 * Bobs an object along a chosen local axis. Each frame it offsets the object from the local
 * position saved in Awake by a distance that a curve shapes and that repeats every cycle.
 */
using UnityEngine;

public class Hover : MonoBehaviour
{
    [SerializeField] private float _hoverDistance = 1;
    [Header("Hover")]
    [SerializeField] private AnimationCurve _hoverCurve;

    [SerializeField] private float _hoverCycleDuration;
    [SerializeField] private Vector3 _axis;

    private float _hoverTimer;
    private Vector3 _startPosition;

    private void Awake()
    {
        _startPosition = transform.localPosition;
    }

    private void Update()
    {
        _hoverTimer += Time.deltaTime;
        if (_hoverTimer >= _hoverCycleDuration)
        {
            _hoverTimer = 0;
        }

        // Example: with a 2 second cycle and 0.5 seconds elapsed, the curve is sampled at 0.25 and
        // the result is scaled by _hoverDistance.
        float processPercentage = _hoverTimer / _hoverCycleDuration;
        float curveProcessPercentage = _hoverCurve.Evaluate(processPercentage);
        float distance = curveProcessPercentage * _hoverDistance;

        transform.localPosition = _startPosition + _axis * distance;
    }
}
