/*
 * Base for game-loop states. Init hides the container and subscribes to the loop manager's state
 * changes, a state starts when the new state equals its _loopState and shows the container, and
 * EndState signals completion, then hides the container.
 */
using System;
using UnityEngine;

public abstract class LoopState : MonoBehaviour 
{
	[SerializeField]
	protected GameLoopState _loopState;

	[SerializeField]
	protected GameObject _container;

	public Action OnStateComplete;
	
    public virtual void Init(GameLoopManager pLoopMan)
	{
        _container.SetActive(false);

		pLoopMan.OnChangedState += HandleChangedState;
	}

    protected virtual void HandleChangedState(GameLoopState pPrevState, GameLoopState pNewState)
	{
		// _loopState is read on every change, so a subclass can set it in its own Init before
		// calling base.Init.
		if (pNewState == _loopState)
		{
			// start this state
			StartState();
		}
	}

	protected virtual void StartState()
    {
        _container.SetActive(true);
    }

	protected virtual void EndState()
	{
		if (OnStateComplete != null)
			OnStateComplete();

        _container.SetActive(false);
	}
}
