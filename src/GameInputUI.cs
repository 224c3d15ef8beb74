/*
 * Drives the in-game control overlay: a speed button, a powerup button and a tutorial pointer.
 * Init wires it to the loop manager, the level manager and SelletecMain's powerup system, and
 * after that all work happens in event handlers. The powerup button mirrors the powerup system's
 * inventory and active slots. The canvas shows on Gameplay and hides on Outro or NotGameLoop, and
 * boss events on the loaded level hide the buttons and bring them back after a fixed real-time
 * delay. Clicks only reach the game while the loop state is Gameplay.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameInputUI : CanvasUI {

    [SerializeField] BetterButton _speedButton               = null;
    [SerializeField] PowerupButton _powerupButton            = null;
    [SerializeField] TutorialPointer _tutPointer             = null;
    [SerializeField] SpeedButtonBounce _speedButtonBounce    = null; 
    GameLoopManager _loopMan                                 = null;
    LevelManager _levelManager                               = null;
    SelletecMain _selletecMain                                       = null;
    Level _currentLevel                                      = null;

    /// <summary>
    /// Must run once before any of these events fire. It subscribes to every source and records the
    /// pointer's start position through _tutPointer.Init, so a second call would double each
    /// subscription.
    /// </summary>
    internal void Init(GameLoopManager pGameLoopManager, LevelManager pLevelManager, SelletecMain pSelletecMain) {
        _levelManager = pLevelManager;
        _loopMan = pGameLoopManager;
        _selletecMain = pSelletecMain;
        _selletecMain.Powerup.OnPickedUpPowerup += HandlePickedUpPowerup;
        _selletecMain.Powerup.OnFinishedPowerup += HandlePowerupFinished;
        _selletecMain.Powerup.OnActivatedPowerup += HandlePowerupActivated; 
        _loopMan.OnChangedState += HandleChangedState;
        _speedButton.OnButtonDown += HandleSpeedButtonClicked;
        _powerupButton.OnTriggerPowerup += HandlePowerupButtonClicked;
        _levelManager.OnTutorialStarted += HandleTutorialStarted;
        _levelManager.OnTutorialComplete += HandleTutorialComplete;
        _levelManager.OnLevelLoaded += HandleLevelLoaded;
        _levelManager.OnLevelUnloaded += HandleLevelUnloaded;
        _tutPointer.Init();
    }

    /// <summary>
    /// Unsubscribes from the level stored by HandleLevelLoaded, not from pLevel, so each unload
    /// depends on a load having come before it.
    /// </summary>
    void HandleLevelUnloaded(Level pLevel) {
        _currentLevel.OnBossStarted -= HandleBossStarted;
        _currentLevel.OnBossComplete -= HandleBossComplete;
        _currentLevel = null;
    }

    /// <summary>
    /// Boss events belong to each level, so they are subscribed here for every loaded level and
    /// dropped again on unload.
    /// </summary>
    void HandleLevelLoaded(Level pLevel) {
        _currentLevel = pLevel;
        _currentLevel.OnBossStarted += HandleBossStarted;
        _currentLevel.OnBossComplete += HandleBossComplete;
    }
    
    /// <summary>
    /// The speed button collapses to scale zero at once; the coroutine scales it back to one over
    /// 0.3 seconds.
    /// </summary>
    void HandleBossComplete(BossConfig pBossConf) {
        _speedButton.transform.localScale = Vector3.zero;
        _powerupButton.HideButton();
        StartCoroutine(ShowButtonsAfterBossDeath());
    }

    System.Collections.IEnumerator ShowButtonsAfterBossDeath() {
        // This is a real-time wait, so the 11 seconds still pass while Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(11f);
        LeanTween.scale(_speedButton.gameObject, Vector3.one, .3f);
        _powerupButton.ShowButton();
    }

    void HandleBossStarted(BossConfig arg1, BossMain arg2) {
        _powerupButton.HideButton();
    }

    void HandlePowerupActivated(PowerupSettings pPowerup) {
        _powerupButton.ClearPowerup();
    }

    /// <summary>
    /// When an active powerup ends, the button is re-enabled only if another powerup is waiting in
    /// the inventory.
    /// </summary>
    void HandlePowerupFinished(PowerupSettings pPowerup) {
        if (_selletecMain.Powerup.InventoryPowerup != null) {
            _powerupButton.SetEnabled();
        }
    }

    /// <summary>
    /// The button shows the inventory powerup read from the powerup system; the pPowerup argument
    /// is not used.
    /// </summary>
    void HandlePickedUpPowerup(PowerupSettings pPowerup) {
        _powerupButton.SetPowerup(_selletecMain.Powerup.InventoryPowerup);
        // disable the button if there is an active powerup
        if (_selletecMain.Powerup.ActivePowerup != null) {
            _powerupButton.SetDisabled();
        } else {
            _powerupButton.SetEnabled();
        }
    }

    void HandleTutorialComplete() {
        _tutPointer.Hide();
    }

    void HandleTutorialStarted() {
        _tutPointer.Show();
    }

    /// <summary>
    /// Paused and unlisted states leave the UI as it is. GameOver clears the powerup but keeps the
    /// canvas shown.
    /// </summary>
    void HandleChangedState(GameLoopState pPrevState, GameLoopState pNewState) {
        switch (pNewState) {
            case GameLoopState.Gameplay:
                Show();
                break;
            case GameLoopState.Outro:
                _powerupButton.ClearPowerup();
                Hide();
                break;
            case GameLoopState.GameOver:
                _powerupButton.ClearPowerup();
                break;
            case GameLoopState.NotGameLoop:
                _powerupButton.ClearPowerup();
                Hide();
                _tutPointer.Hide();
                break;
            case GameLoopState.Paused:
                break;
            default:
                break;
        }
    }

    void HandlePowerupButtonClicked() {
        if (_loopMan.CurrentState == GameLoopState.Gameplay) {
            _selletecMain.Powerup.TriggerPowerup();
        }
    }

    /// <summary>
    /// The bounce plays in every state, so the button reacts to a press even when the boost is
    /// ignored.
    /// </summary>
    void HandleSpeedButtonClicked() {
        if (_loopMan.CurrentState == GameLoopState.Gameplay) {
            _loopMan.Engine.TriggerSpeedBoost();
        }
        _speedButtonBounce.Bounce();
    }
}
