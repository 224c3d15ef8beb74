/*
 * Runs the game loop as a state machine. StartLoop enters Intro, and each state's completion event
 * moves on: Intro to IntroTutorial to Gameplay, then a level failure to Outro, OutroTutorial and
 * GameOver. From GameOver, restart returns to Intro and customize ends the loop. SetState
 * subscribes the new state's handlers, unsubscribes the old state's, then reports the change.
 */
using System;

public class GameLoopManager {
    public Action<GameLoopState, GameLoopState> OnChangedState;
    public Action<ApplicationState> OnGameloopComplete;

    private GameLoopState _currentState;
    private LevelManager _levelMan;
    private GameEngine _engine;

    private IntroState _intro;
    private IntroTutorialState _introTutorial;
    private OutroState _outro;
    private OutroTutorialState _outroTutorial;
    private GameOverState _gameOverState;

    public GameLoopManager(GameEngine pEngine, IntroState pIntro, IntroTutorialState pIntroTutorial,
        OutroState pOutro, OutroTutorialState pOutroTutorial, GameOverState pGameOverState, LevelManager pLevelMan) {
        _currentState = GameLoopState.NotGameLoop;

        _engine = pEngine;
        _levelMan = pLevelMan;
        _intro = pIntro;
        _introTutorial = pIntroTutorial;
        _outro = pOutro;
        _outroTutorial = pOutroTutorial;
        _gameOverState = pGameOverState;
    }

    public GameEngine Engine { get { return _engine; } }
    public GameLoopState CurrentState { get { return _currentState; } }

    /// <summary>
    /// Adding before removing matters when pState equals the old state: the handler is added, then
    /// removed, leaving one subscription rather than two.
    /// </summary>
    private void SetState(GameLoopState pState) {
        var oldState = _currentState;
        // Entering Intro starts a new level session and entering NotGameLoop ends it; the other
        // states only hook their own events.
        switch(pState) {
            case GameLoopState.NotGameLoop:
                _levelMan.EndCurrentSession();
                break;
            case GameLoopState.Intro:
                _levelMan.StartNewSession();
                _intro.OnStateComplete += HandleIntroStateComplete;
                break;
            case GameLoopState.IntroTutorial:
                _introTutorial.OnStateComplete += HandleIntroTutorialStateComplete;
                break;
            case GameLoopState.Gameplay:
                _levelMan.OnLevelFailed += HandleLevelFailed;
                break;
            case GameLoopState.Paused:
                break;
            case GameLoopState.Outro:
                _outro.OnStateComplete += HandleOutroComplete;
                break;
            case GameLoopState.OutroTutorial:
                _outroTutorial.OnStateComplete += HandleOutroTutorialComplete;
                break;
            case GameLoopState.GameOver:
                _gameOverState.OnRestartClicked += HandleGameoverRestartClicked;
                _gameOverState.OnCustomizeButtonClicked += HandleGameOverCustomizeClicked;
                break;
        }
        // Paused has no handlers, so going from Gameplay to Paused drops HandleLevelFailed;
        // failures are heard again only once Resume re-enters Gameplay.
        switch(oldState) {
            case GameLoopState.NotGameLoop:
                break;
            case GameLoopState.Intro:
                _intro.OnStateComplete -= HandleIntroStateComplete;
                break;
            case GameLoopState.IntroTutorial:
                _introTutorial.OnStateComplete -= HandleIntroTutorialStateComplete;
                break;
            case GameLoopState.Gameplay:
                _levelMan.OnLevelFailed -= HandleLevelFailed;
                break;
            case GameLoopState.Paused:
                break;
            case GameLoopState.Outro:
                _outro.OnStateComplete -= HandleOutroComplete;
                break;
            case GameLoopState.OutroTutorial:
                _outroTutorial.OnStateComplete -= HandleOutroTutorialComplete;
                break;
            case GameLoopState.GameOver:
                _gameOverState.OnRestartClicked -= HandleGameoverRestartClicked;
                _gameOverState.OnCustomizeButtonClicked -= HandleGameOverCustomizeClicked;
                break;
        }

        // OnChangedState receives (old, new), and it still fires when both are equal, for example
        // when Resume is called while already in Gameplay.
        _currentState = pState;
        if(OnChangedState != null)
            OnChangedState(oldState, _currentState);
    }

    private void HandleLevelFailed(Level pLevel) {
        SetState(GameLoopState.Outro);
    }

    private void HandleOutroTutorialComplete() {
        SetState(GameLoopState.GameOver);
    }

    private void HandleOutroComplete() {
        SetState(GameLoopState.OutroTutorial);
    }

    private void HandleIntroTutorialStateComplete() {
        SetState(GameLoopState.Gameplay);
    }

    private void HandleIntroStateComplete() {
        SetState(GameLoopState.IntroTutorial);
    }

    private void HandleGameOverCustomizeClicked() {
        EndGameLoop(ApplicationState.Customize);
    }

    private void HandleGameoverRestartClicked() {
        Restart();
    }

    internal void StartLoop() {
        SetState(GameLoopState.Intro);
    }

    internal void Pause() {
        SetState(GameLoopState.Paused);
    }

    internal void Resume() {
        SetState(GameLoopState.Gameplay);
    }

    /// <summary>
    /// Restart goes straight to Intro, which calls StartNewSession again without passing
    /// NotGameLoop, so EndCurrentSession is not called in between.
    /// </summary>
    private void Restart() {
        SetState(GameLoopState.Intro);
    }

    /// <summary>
    /// The loop drops to NotGameLoop first, ending the session and unhooking the old state's
    /// handlers, before listeners learn which application state comes next.
    /// </summary>
    internal void EndGameLoop(ApplicationState pNewState) {
        SetState(GameLoopState.NotGameLoop);
        if(OnGameloopComplete != null)
            OnGameloopComplete(pNewState);
    }
}
