/*
 * Makes one segment of a boss chain trail a leader transform. While alive, it eases toward a point
 * a fixed height from its leader and tilts toward it; a bottom part instead copies the leader's x
 * and z. Explode hides the part, plays its explode animators and detaches it. Update then slides
 * it backward along the ground until it is destroyed 15 seconds later. Init must supply a config
 * before Explode, because the ground movement reads it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class BossPart : MonoBehaviour
{
    [SerializeField] private Transform        _leader;
    [SerializeField] private GameObject       _objectToHide;
    [SerializeField] private List<Animator>   _animatorsToShow;
    [SerializeField] private LeanTweenType    _fallCurve;
    [SerializeField] private float            _followSpeed    = 0.1f;
    private                  float            _heightOffset;
    private                  bool             _isBottom;
    private                  bool             _isAlive        = true;
    public                   Transform        Leader => _leader;
    private                  BossConfig       _config;
    private                  Vector2          _currentSpeed   = Vector2.zero;

    public void Init(BossConfig pConfig) { _config = pConfig; }

    private void             Start()
    {
        _isAlive = true;
        // The height gap to the leader measured at start is kept for the part's lifetime, unless
        // SetAsBottomPart measures it again.
        _heightOffset = transform.position.y - _leader.position.y;
        foreach (var anim in _animatorsToShow)
        {
            anim.gameObject.SetActive(false);
        }
    }

    public void SetAsBottomPart(Transform pLeader)
    {
        _isBottom      = true;
        _leader        = pLeader;
        _heightOffset  = transform.position.y - _leader.position.y;
        // Drops the part to y = 1 over half a second; FollowLeader keeps the current y for a
        // bottom part, so this tween alone sets its height.
        LeanTween.moveY(gameObject, 1f ,0.5f).setEase(_fallCurve);
        LeanTween.rotateLocal(gameObject, Vector3.down , 0.2f);
    }
    public void Explode()
    {
        _isAlive = false;
        if (_objectToHide != null)
        {
            _objectToHide.SetActive(false);
        }
        StartCoroutine(ExplodeRoutine());
    }
    
    private System.Collections.IEnumerator ExplodeRoutine()
    {
        yield return new WaitForFixedUpdate();
        foreach (var anim in _animatorsToShow)
        {
            anim.gameObject.SetActive(true);
            anim.SetBool("Explode", true);
        }

        
        // Moving the part under its grandparent takes it out of its parent's hierarchy, so it
        // stops moving with that parent; the part must therefore have a parent.
        transform.SetParent(transform.parent.parent);
        Destroy(gameObject, 15);
    }
    private void Update()
    {
	    if(_isAlive)
	    {
		    FollowLeader();
	    }
	    else
	    {
		    MoveAlongGround();
	    }
    }

    private void MoveAlongGround()
    {
        // Speed eases toward the level speed at a rate of 5 per second, and only its y component
        // drives the motion along -forward.
        _currentSpeed        = Vector2.Lerp(_currentSpeed, _config.GameplayConfig.Speed * _config.LevelSpeed.y, 5 * Time.deltaTime);
        Vector3 movementDir  = -transform.forward * (_currentSpeed.y * Time.deltaTime);
        transform.position  += movementDir;
    }

    private void FollowLeader()
    {
        if(_isBottom)
        {
            Vector3 pos = _leader.transform.position;
            pos.y           = transform.position.y;
            transform.position = pos;
        }
        else
        {
            Vector3 pos = _leader.transform.position;
            pos.y           = _leader.transform.position.y + _heightOffset;
            // _followSpeed times deltaTime is the share of the gap closed each frame: at 0.1 and
            // 60 fps that is about 0.17%, so the part lags visibly behind its leader.
            transform.position = Vector3.Lerp(transform.position, pos, _followSpeed * Time.deltaTime);

            Vector3 dir    = _leader.transform.position - transform.position;
            // Vector3.Angle returns 0 to 180 degrees, and subtracting 90 turns that into a signed
            // tilt; a leader straight above gives 90 - 90 = 0 on both axes, so there is no tilt.
            float   angleX = Vector3.Angle(dir, Vector3.back);
            float   angleY = Vector3.Angle(dir, Vector3.left);
            angleX -= 90;
            angleY -= 90;
            transform.eulerAngles = new Vector3(- angleX, transform.eulerAngles.y, angleY);
        }
    }
}
