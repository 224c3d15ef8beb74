/*
 * Shows in-game popups and cinematic letterbox bars in response to level and game-loop events. The
 * letterbox tweens in on Intro and out on Gameplay, and on NotGameLoop it snaps away along with
 * the whole canvas. When the tutorial completes, a coroutine shows two localized messages one
 * after the other. A flag is set when the last level in the config is unloaded and cleared at each
 * new session. While it is set, a level with no objectives spawns an endless-mode popup that
 * freezes time until the popup reports that it has finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameMessagesUI : CanvasUI {

    [SerializeField] MenuTweener _popupTweener               = null;
    [SerializeField] float _getReadyDelay                    = 2f;
    [SerializeField] float _popupDuration                    = 2f;
    [SerializeField] EndlessModePopup _endlessPopupPrefab    = null;
    [SerializeField] Text _popupText                         = null;

    [Header("LetterBox")]
    [SerializeField] List<MenuTweener> _letterBoxTweeners    = null;

    LevelManager _levelManager                              = null;
    GameLoopManager _loopMan                                = null;
    /// <summary>
    /// Set to true by unloading the final level (index Levels.Count - 1) and reset by
    /// HandleNewSession.
    /// </summary>
    bool _allowEndlessPopup                                 = false;
    Level _currentLevel                                     = null;

    public void Init(LevelManager pLevelManager, GameLoopManager pLoopMan) {
        _levelManager = pLevelManager;
        _levelManager.OnTutorialComplete += HandleTutorialComplete;
        _levelManager.OnLevelLoaded += HandleLevelLoaded;
        _levelManager.OnLevelUnloaded += HandleLevelUnloaded;
        _levelManager.OnNewSession += HandleNewSession;
        _loopMan = pLoopMan;
        _loopMan.OnChangedState += HandleChangedState;
    }

    void HandleLevelLoaded(Level pLevel) {
        _currentLevel = pLevel;
        _currentLevel.OnObjectiveStarted += HandleObjectiveStarted;
    }

    /// <summary>
    /// Only levels without objectives trigger the popup, and only after the last configured level
    /// was unloaded in this session. For example, with 5 levels, unloading level 4 sets the flag.
    /// </summary>
    void HandleObjectiveStarted(Level pLevel) {
        if (pLevel.Config.Objectives.Count == 0) {
            if (!_allowEndlessPopup) { return; }
            EndlessModePopup popup = Instantiate(_endlessPopupPrefab);
            popup.transform.SetParent(transform);
            popup.OnFinished += HandlePopupFinished;
            popup.Show();
            // Time stays stopped while the popup is up; HandlePopupFinished restores timeScale to
            // 1.
            Time.timeScale = 0;
        }
    }

    /// <summary>
    /// Unsubscribes from the stored level; pLevel is used only for the final-level check.
    /// </summary>
    void HandleLevelUnloaded(Level pLevel) {
        _currentLevel.OnObjectiveStarted -= HandleObjectiveStarted;
        _currentLevel = null;
        if (pLevel.Config.Level == _levelManager.LevelConfig.Levels.Count - 1) {
            _allowEndlessPopup = true;
        }
    }

    void HandleNewSession() {
        _allowEndlessPopup = false;
    }

    void HandlePopupFinished() {
        Time.timeScale = 1;
    }

    void HandleChangedState(GameLoopState pPrevState, GameLoopState pNewState) {
        switch (pNewState) {
            case GameLoopState.NotGameLoop:
                // The popup snaps out instead of tweening because the canvas is hidden right
                // after.
                _popupTweener.SnapOut();
                HideLetterBox(true);
                Hide();
                break;
            case GameLoopState.Intro:
                Show();
                ShowLetterBox();
                break;
            case GameLoopState.Gameplay:
                HideLetterBox(false);
                break;
            default:
                break;
        }
    }

    void HideLetterBox(bool pSnap) {
        foreach (MenuTweener tweener in _letterBoxTweeners) {
            if (pSnap) {
                tweener.SnapOut();
            } else {
                tweener.TweenOut();
            }
        }
    }

    void ShowLetterBox() {
        foreach (MenuTweener tweener in _letterBoxTweeners) {
            tweener.TweenIn();
        }
    }

    void HandleTutorialComplete() {
        StartCoroutine(TutorialCompleteRoutine());
    }

    /// <summary>
    /// The sequence takes popupDuration + getReadyDelay + popupDuration, which is 6 seconds with
    /// the field defaults of 2. These waits use scaled time, so they stall while timeScale is 0.
    /// </summary>
    IEnumerator TutorialCompleteRoutine() {
        
        _popupText.text = I2.Loc.ScriptLocalization.Get("gamemessages.tutorialcomplete");
        _popupTweener.TweenIn();
        yield return new WaitForSeconds(_popupDuration);
        _popupTweener.TweenOut();

        yield return new WaitForSeconds(_getReadyDelay);

        _popupText.text = I2.Loc.ScriptLocalization.Get("gamemessages.prepare");
        _popupTweener.TweenIn();
        yield return new WaitForSeconds(_popupDuration);
        _popupTweener.TweenOut();
    }
}
