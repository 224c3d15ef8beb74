/*
 * An in-game pause layer with two views: Ingame shows the pause button, and Paused shows the pause
 * menu over a tweened background. Entering Gameplay from any state except Paused shows the canvas
 * in the Ingame view. Outro and NotGameLoop hide it and reset timeScale to 1. Pausing through the
 * button, the escape key or the application being paused sets timeScale to 0 and tells the loop
 * manager; resuming does the reverse. While the settings screen is open, the escape key is handed
 * over to it.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseUI : CanvasUI {

    [SerializeField] MenuTweener _pausedBackgroundMenuTweener  = null;
    [Header("Pause content")]
    [SerializeField] MenuTweener _pausedMenuTweener            = null;
    [SerializeField] Button _resumeButton                      = null;
    [SerializeField] Button _optionsButton                     = null;
    [Header("Not paused content")]
    [SerializeField] Transform _notPausedContainer             = null;
    [SerializeField] Button _pauseButton                       = null;
    GameLoopManager _loopMan                                   = null;
    SettingsUI _settingsUI                                     = null;
    enum PauseView {
        Ingame,
        Paused
    }

    PauseView _currentView;

    void Start() {
        _resumeButton.onClick.AddListener(HandleResumeButtonClicked);
        _optionsButton.onClick.AddListener(HandleSettingsClicked);
    }

    /// <summary>
    /// SettingsUI is found once here by searching the scene, so one must exist when Init runs.
    /// </summary>
    internal void Init(GameLoopManager pLoopMan) {
        _loopMan = pLoopMan;
        _loopMan.OnChangedState += HandleChangedState;
        _settingsUI = FindObjectOfType<SettingsUI>();
    }

    void HandleChangedState(GameLoopState pPrevState, GameLoopState pNewState) {
        // Returning from Paused to Gameplay skips Show, which would otherwise add the escape
        // handler and the pause listener a second time.
        if (pNewState == GameLoopState.Gameplay && pPrevState != GameLoopState.Paused) {
            Show();
        } else if (pNewState == GameLoopState.Outro || pNewState == GameLoopState.NotGameLoop) {
            Hide();
        } else if (pNewState == GameLoopState.Intro) {
            _pausedBackgroundMenuTweener.TweenOut();
        }
    }

    /// <summary>
    /// Also resets timeScale, so leaving the loop while paused does not leave the game frozen.
    /// </summary>
    public override void Hide() {
        ApplicationEvents.instance.OnEscapePressed -= HandleEscapePressed;
        Time.timeScale = 1;
        _pauseButton.onClick.RemoveListener(HandlePauseButtonClicked);
        base.Hide();
    }

    /// <summary>
    /// Escape is released while settings are open so that it does not toggle pause underneath;
    /// HandleSettingsClosed takes it back.
    /// </summary>
    void HandleSettingsClicked() {
        ApplicationEvents.instance.OnEscapePressed -= HandleEscapePressed;
        _settingsUI.Show();
        _settingsUI.OnClosed += HandleSettingsClosed;
    }

    void HandleSettingsClosed() {
        _settingsUI.OnClosed -= HandleSettingsClosed;
        ApplicationEvents.instance.OnEscapePressed += HandleEscapePressed;
    }

    public override void Show() {
        ApplicationEvents.instance.OnEscapePressed += HandleEscapePressed;
        _pauseButton.onClick.AddListener(HandlePauseButtonClicked);
        ShowView(PauseView.Ingame);
        base.Show();
    }

    /// <summary>
    /// _currentView records which view is showing, and the escape handler uses it to choose between
    /// pausing and resuming.
    /// </summary>
    void ShowView(PauseView pView) {
        switch (pView) {
            case PauseView.Ingame:
                _pausedBackgroundMenuTweener.TweenOut();
                _notPausedContainer.gameObject.SetActive(true);
                _pausedMenuTweener.TweenOut();
                break;
            case PauseView.Paused:
                _pausedBackgroundMenuTweener.TweenIn();
                _notPausedContainer.gameObject.SetActive(false);
                _pausedMenuTweener.TweenIn();
                break;
            default:
                break;
        }
        _currentView = pView;
    }

    void PauseGame() {
        Time.timeScale = 0;
        _loopMan.Pause();
    }

    void ResumeGame() {
        Time.timeScale = 1;
        _loopMan.Resume();
    }

    void HandleEscapePressed() {
        if (_currentView == PauseView.Ingame) {
            PauseGame();
            ShowView(PauseView.Paused);
        } else if (_currentView == PauseView.Paused) {
            ResumeGame();
            ShowView(PauseView.Ingame);
        }
    }

    void HandlePauseButtonClicked() {
        PauseGame();
        ShowView(PauseView.Paused);
    }

    void HandleResumeButtonClicked() {
        ResumeGame();
        ShowView(PauseView.Ingame);
    }

    /// <summary>
    /// Acts only when pPauseStatus is true and _isActive is set. Returning to the app leaves the
    /// game paused until the player resumes.
    /// </summary>
    void OnApplicationPause(bool pPauseStatus) {
        if (pPauseStatus) {
            if (_isActive) {
                PauseGame();
                ShowView(PauseView.Paused);
            }
        }
    }
}
