/*
 * Shows the tutorial popup unless the player has discarded it; in that case the state completes at
 * once without showing its container. The understand button records the discard, and the popup's
 * end event removes both handlers and ends the state.
 */
using UnityEngine;

public class OutroTutorialState : LoopState
{
    TutorialPopupUI _tutPopupUI;
    ApplicationData _appData;

    public OutroTutorialState()
    {
    }

    public void Init(GameLoopManager pLoopMan, ApplicationData pAppData)
    {
        _loopState = GameLoopState.OutroTutorial;
        _appData = pAppData;

        _tutPopupUI = FindObjectOfType<TutorialPopupUI>();
        _tutPopupUI.Init();

        base.Init(pLoopMan);
    }

    protected override void StartState()
    {
        // skip this state if tutorial popup has been discarded already
        if (_appData.HasDiscardedTutorial())
        {
            OnStateComplete();
            return;
        }

        _tutPopupUI.Show();
        base.StartState();

        // Handlers are added per showing and removed in HandleEndTutPopState, so they don't stack
        // across entries as long as each popup reaches its end event.
        _tutPopupUI.OnUnderstandButtonClicked += HandleUnderstandButtonClicked;
        _tutPopupUI.OnEndTutPopState += HandleEndTutPopState;
    }

    void HandleUnderstandButtonClicked()
    {
        // Only records the discard; the popup stays until its end event, and later entries take
        // the early exit above.
        _appData.DiscardTutorial();
    }

    void HandleEndTutPopState()
    {
        _tutPopupUI.OnUnderstandButtonClicked -= HandleUnderstandButtonClicked;
        _tutPopupUI.OnEndTutPopState -= HandleEndTutPopState;
        EndState();
    }
}
