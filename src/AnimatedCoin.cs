/*
 * Moves a coin from a source's ground position to a target along a randomized arc. Init picks a
 * random jump height, total duration, spin speed and horizontal burst direction, and Update then
 * adds each frame's burst, steering and height and spin, all sampled from curves by elapsed time
 * over that duration. Pause and Resume flip the same flag Update checks, and since it starts false
 * nothing moves before Init. Within 0.3 units of the target on the XZ plane, movement stops and
 * OnReachedTarget fires with the coin.
 */
using UnityEngine;

public class AnimatedCoin : MonoBehaviour 
{
    public System.Action<AnimatedCoin> OnReachedTarget;

    [SerializeField]
    int _value;

    [Header("Explosion")]
    [SerializeField]
    float _explosionMaxForce = 2f;

    [SerializeField]
    AnimationCurve _explosionAnimationCurve;

    [SerializeField]
    AnimationCurve _moveAnimationCurve;

    [Header("Rotation")]
    [SerializeField]
    float _maxRotationSpeed;

    [SerializeField]
    AnimationCurve _rotationCurve;

    [Header("Movement")]
    [SerializeField]
    float _moveMaxSpeed = 10f;

    [Header("Jump")]
    [SerializeField]
    float _maxJumpDistance;

    [SerializeField]
    float _minJumpDistance;

    [SerializeField]
    AnimationCurve _jumpCurve;

    [SerializeField]
    float _totalDurationMax = 5f;

    [SerializeField]
    float _totalDurationMin = 2f;

    float _randomJumpDistance;
    float _randomDuration;
    Transform _target;
    Vector3 _explosionDir;
    float _moveTimer;
    float _randomRotationSpeed;
    bool _doMove;
    Vector3 _startpos;

	public int Value 
	{ 
		get
		{ 
			return _value; 
		}
	}

    /// <summary>
    /// Flattens the source position to y = 0 so the jump curve alone sets height, and resets the
    /// timer so calling Init again on the same coin restarts the whole animation.
    /// </summary>
    public void Init(Transform pSource, Transform pTarget)
    {
        _target = pTarget;
        Vector3 startPos = pSource.position;
        startPos.y = 0;
        transform.position = startPos;

        _randomJumpDistance = Random.Range(_minJumpDistance, _maxJumpDistance);
        _randomDuration = Random.Range(_totalDurationMin, _totalDurationMax);
        _randomRotationSpeed = Random.Range(-_maxRotationSpeed, _maxRotationSpeed);
        _moveTimer = 0;
        // Random horizontal unit vector; if both ranges return zero, normalized gives the zero
        // vector and the coin gets no burst.
        _explosionDir = new Vector3(Random.Range(-1f, 1f), 0f, Random.Range(-1f, 1f)).normalized;
        _doMove = true;
    }

    internal void Resume()
    {
        _doMove = true;
    }

    internal void Pause()
    {
        _doMove = false;
    }

    void Update()
    {
        if (!_doMove)
            return;

        // Get timer position of animation.
        _moveTimer += Time.deltaTime;
        // Progress is 0 at start and 1 after _randomDuration seconds, but it keeps growing, so
        // curves are also sampled past their end (3 s into a 2 s run gives 1.5).
        float lerpVal = _moveTimer / _randomDuration;

        Vector3 targetPos = transform.position;

        // Explosion movement
        float explosionAnim = _explosionAnimationCurve.Evaluate(lerpVal);
        // Scaled by deltaTime, so with a curve value of 1 and force 2 the coin drifts 2 units per
        // second along _explosionDir.
        targetPos += (_explosionDir * Time.deltaTime) * explosionAnim * _explosionMaxForce;

        // Move toward target
        float moveAmount = _moveAnimationCurve.Evaluate(lerpVal);
        // The vector is normalized before y is zeroed, so a height difference to the target
        // shortens the horizontal step.
        Vector3 direction = (_target.position - transform.position).normalized; // horizontal direction
        direction.y = 0;
        targetPos += (direction * Time.deltaTime) * _moveMaxSpeed * moveAmount;

        // Jump movement
        float jumpAmount = _jumpCurve.Evaluate(lerpVal);
        // Height is assigned rather than added, so y is always curve times jump distance while the
        // horizontal terms accumulate frame to frame.
        targetPos.y = jumpAmount * _randomJumpDistance;
        transform.position = targetPos;

        // Rotation animation.
        float rotationAmount = _rotationCurve.Evaluate(lerpVal);
        transform.Rotate(Vector3.up * rotationAmount * Time.deltaTime * _randomRotationSpeed);

        ReachedTargetCheck();
    }

    void ReachedTargetCheck()
    {
        // ignore y movements
        Vector3 currPos = new Vector3(transform.position.x, 0f, transform.position.z);
        Vector3 targPos = new Vector3(_target.position.x, 0f, _target.position.z);

        // Clearing _doMove before the event means it fires once, until Resume or Init sets the
        // flag again.
        if (Vector3.Distance(targPos, currPos) < 0.3f)
        {
            // reached target
            _doMove = false;
            if (OnReachedTarget != null)
                OnReachedTarget(this);
        }
    }
}
