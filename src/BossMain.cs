/*
 * Top-level boss controller. Init initializes movement, body and AI in that order with the shared
 * config. PerformAction asks the AI for an action and hands it to movement, body, sound and
 * summoner. It then schedules the next action by timer, or, for near-zero durations, by movement's
 * OnReachedTarget. _isAlive stops the chain after death.
 */
using System;
using System.Collections;
using UnityEngine;


public class BossMain : MonoBehaviour
{
   [SerializeField] private BossConfig _config;
   [SerializeField] private BossAI _AI;
   [SerializeField] private BossMovement _movement;
   [SerializeField] private BossSummoner _summoner;
   [SerializeField] private BossSound _sound;
   [SerializeField] private BossBody _body;

	public Action OnDeath;
   private BossActionConfig _currentAction;
   private bool _isAlive;

	public BossMovement Movement
	{
		get { return _movement; }
	}

	public BossBody Body
	{
		get { return _body; }
	}

	public BossSummoner Summoner
	{
		get { return _summoner; }
	}

	public BossSound Sound
	{
		get { return _sound; }
	}

	public void Init(SelletecMain pSelletecMain)
   {
       transform.localPosition = Vector3.zero;
		_movement.Init(pSelletecMain, _config);
       _body.Init(_movement, _config);
       _AI.Init(_movement, _config, pSelletecMain);
       _isAlive = true;
   }

    public void PerformAction()
    {
        _currentAction = _AI.GetAction(_currentAction);
        if (_currentAction == null)
        {
            Debug.LogError("Got no boss action");
            return;
        }

        _movement.PerformAction(_currentAction);
        _body.PerformAction(_currentAction);
        _sound.PerformAction(_currentAction);
        _summoner.PerformAction(_currentAction);

        // Example: a Duration of 2 chains the next action after 2 s; a Duration of 0 waits until
        // movement reports reaching its target.
        if (_currentAction.Duration > 0.05f)
        {
            StartCoroutine(CountdownActionDuration());
        }
        else
        {
            _movement.OnReachedTarget += HandleReachedTarget;
        }
    }

	protected IEnumerator CountdownActionDuration()
	{
		yield return new WaitForSeconds(_currentAction.Duration);
        _movement.OnReachedTarget -= HandleReachedTarget;
        if (_isAlive)
        {
			PerformAction();
        }
	}

    private void HandleReachedTarget()
    {
        _movement.OnReachedTarget -= HandleReachedTarget;
        if (_isAlive)
        {
            PerformAction();
        }
    }

    /// <summary>
    /// Body handles the hit first, so PartsLeft already reflects a lost segment when the death
    /// check runs.
    /// </summary>
    public void HandleCollision(CollisionType pType)
    {
        _body.HandleSelletecCollision(pType);
        _movement.HandleCollision(pType);
        if (_body.PartsLeft <= 0)
        {
            KillBoss();
        }
        else
        {
            _sound.HandleSelletecCollision();
        }
    }

    internal void KillBoss()
    {
        _isAlive = false;
        _movement.HandleDeath();
        _sound.HandleDeath();
        _movement.OnReachedTarget -= HandleReachedTarget;
        if (OnDeath != null)
        {
		    OnDeath();
        }
    }

    /// <summary>
    /// Stops the action chain and starts an endless idle loop; pending timers or reach-target
    /// events see _isAlive false and do nothing.
    /// </summary>
    internal void HandleSelletecDeath()
    {
        _isAlive = false;
        _body.Head.SetRunAnimation(false);
        _movement.MoveToRandomAfterSelletecDeath();

        StartCoroutine(BossGameOverRoutine());
    }

    /// <summary>
    /// Every 2 s, depending on the random boolean from Extensions.GetRandomBoolean(90), the boss
    /// either moves to a new random spot or laughs with sound. The routine restarts itself, so it
    /// runs until the object's coroutines stop.
    /// </summary>
    private IEnumerator BossGameOverRoutine()
    {
        yield return new WaitForSeconds(2);

        if (Extensions.GetRandomBoolean(90))
        {
            _movement.MoveToRandomAfterSelletecDeath();
        }
        else
        {
            _body.Head.TriggerLaugh();
            _sound.TriggerLaugh();
        }
        StartCoroutine(BossGameOverRoutine());
    }
}
