/*
 * Registers as the intro tutorial state and finds its UI in Init; entering the state invokes
 * OnStateComplete straight away without calling the base start, so its container is not shown.
 */
using UnityEngine;

public class IntroTutorialState : LoopState
{
    IntroTutorialUI _tutUI;

	public IntroTutorialState()
	{
	}

    public void Init(GameLoopManager pLoopMan, LevelManager pLevelManager)
	{
        _loopState = GameLoopState.IntroTutorial;

        _tutUI = GameObject.FindObjectOfType<IntroTutorialUI>();

        base.Init(pLoopMan);
	}

    protected override void StartState()
    {
        OnStateComplete();
    }

    void HandleAnimatedHandClicked()
    {
        if (OnStateComplete != null)
            OnStateComplete();

        // Removes the hand-click handler and hides the UI; the EndState that follows invokes
        // OnStateComplete again and hides the container.
        _tutUI.OnAnimatedHandClicked -= HandleAnimatedHandClicked;
        _tutUI.Hide();

        EndState();
    }
}
