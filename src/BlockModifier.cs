/*
 * Holds a speed modifier pair and a rotation value that change when a block with a modifier config
 * is hit for the first time, and a coroutine restores both to one after that config's duration.
 */
using System.Collections;
using UnityEngine;

public class BlockModifier : MonoBehaviour 
{
    GameLoopManager _loopMan;

    Vector2 _speedModifier = Vector2.one;
    float _rotation = 1f;
    Coroutine _disableTimer;

    public Vector2 SpeedModifier
    {
        get
        {
            return _speedModifier;
        }
    }

    public float Rotation
    {
        get
        {
            return _rotation;
        }
    }

    internal void Init(GameLoopManager pLoopMan)
    {
        _loopMan = pLoopMan;
        _loopMan.Engine.OnCollision += HandleCollision;
    }

    void HandleCollision(Block pBlock, CollisionType pCollisionType)
    {
        if (pBlock.ModConf != null && pBlock.IsFirstCollision)
        {
            // A config speed y of at least 1 is added and below 1 is subtracted: from (1,1), a
            // config of (0,2) gives (1,3), while (0,0.5) gives (1,0.5); speed effects stack across
            // hits, rotation is replaced.
            if (pBlock.ModConf.Speed.y >= 1f)
            {
                _speedModifier += pBlock.ModConf.Speed;
            }
            if (pBlock.ModConf.Speed.y < 1f)
            {
                _speedModifier -= pBlock.ModConf.Speed;
            }
            _rotation = pBlock.ModConf.Rotation;
            // Stopping the running timer gives each new modifier its full duration and keeps an
            // older timer from resetting it early.
            if (_disableTimer != null)
            {
                StopCoroutine(_disableTimer);
            }
            _disableTimer = StartCoroutine(DisableModifierTimer(pBlock.ModConf.Duration));
        }
    }

    IEnumerator DisableModifierTimer(float pDuration)
    {
        yield return new WaitForSeconds(pDuration);
        ResetModifier();
    }

	void ResetModifier()
	{
        _speedModifier = Vector2.one;
        _rotation = 1f;
	}
}
