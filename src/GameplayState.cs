/*
 * Builds and wires the gameplay scene. Init finds the UI objects and creates the level manager and
 * game loop manager. It passes them on to the gameplay systems and loop states. Activate starts
 * the loop at its intro. When the loop ends, this state deactivates and hands the requested
 * application state to its owner through OnStateComplete.
 */
using UnityEngine;

public class GameplayState : State {
    [SerializeField]
    private GameEngine _engine;
    [SerializeField]
    private LevelBuilder _builder;
    [SerializeField]
    private CoinSpawner _coinSpawner;
    [SerializeField]
    private SelletecMain _selletecMain;
    [SerializeField]
    private LevelConfigScriptableObject _levelConfig;
    [SerializeField]
    private LevelCompleteEffects _levelCompleteEffects;
    [SerializeField]
    private MusicGameplayManager _musicGameplayMan;
    [SerializeField]
    private BlockModifier _blockModifier;
    [SerializeField]
    private AdsConfig _adsConfig;
    [SerializeField]
    private BossManager _bossManager;
    
    [Header("Gameloop states")]
    [SerializeField]
    private IntroState _intro;
    [SerializeField]
    private IntroTutorialState _introTutorial;
    [SerializeField]
    private OutroState _outro;
    [SerializeField]
    private OutroTutorialState _outroTutorialState;
    [SerializeField]
    private GameOverState _gameOverState;

    private GameData _gameData;

    //UI
    private PauseUI _pauseUI;
    private GameInputUI _gameInputUI;
    private GameDataUI _gameDataUI;
    private GameMessagesUI _gameMessagesUI;
    private BossUI _bossUI;
    private LevelManager _levelManager;
    private GameLoopManager _loopMan;
    private RestartManager _restartManager;

    /// <summary>
    /// Init has to run before Activate, which uses _loopMan. If a UI object is absent from the
    /// scene, FindObjectOfType returns null and its Init call below throws.
    /// </summary>
    internal void Init(GameData pGameData, RestartManager pRestartManager, SelletecAnalytics pAnalytics) {
        _pauseUI = FindObjectOfType<PauseUI>();
        _gameInputUI = FindObjectOfType<GameInputUI>();
        _gameDataUI = FindObjectOfType<GameDataUI>();
        _gameMessagesUI = FindObjectOfType<GameMessagesUI>();
        _bossUI = FindObjectOfType<BossUI>();
        _restartManager = pRestartManager;

        _gameData = pGameData;
        _levelManager = new LevelManager(_engine, _gameData, _levelConfig, _adsConfig, pAnalytics);

        // The loop manager must exist before the Init calls that follow, which take it, and the
        // level manager must exist before the loop manager.
        _loopMan = new GameLoopManager(_engine, _intro, _introTutorial, _outro, _outroTutorialState, _gameOverState, _levelManager);
        _pauseUI.Init(_loopMan);
        _coinSpawner.Init(_loopMan, _selletecMain, _gameData);
        _selletecMain.Init(_gameData, _loopMan, _levelManager);
        new CoinCollector(_loopMan, _gameData);
        _bossManager.Init(_levelManager, _builder, _selletecMain);

        _engine.Init(_builder, _selletecMain, _loopMan, _levelManager, _blockModifier, _bossManager);
        _blockModifier.Init(_loopMan);
        _musicGameplayMan.Init(_loopMan, _levelManager);
        _gameInputUI.Init(_loopMan, _levelManager, _selletecMain);
        _gameDataUI.Init(_loopMan, _gameData, _coinSpawner, _gameOverState, _levelManager);
        _gameMessagesUI.Init(_levelManager, _loopMan);
        _builder.Init(_loopMan, _levelManager, _gameData);
        _loopMan.OnGameloopComplete += HandleGameloopComplete;

        _intro.Init(_loopMan); 
        _introTutorial.Init(_loopMan, _levelManager);
        _outro.Init(_loopMan); 
        _outroTutorialState.Init(_loopMan, _gameData.ApplicationData);
        _gameOverState.Init(_loopMan, _gameData, _levelManager, _restartManager);
        _levelCompleteEffects.Init(_levelManager, _engine);
        // BossUI subscribes to level load events here, so it is ready before the loop starts any
        // level.
        _bossUI.Init(_levelManager);
    }

    /// <summary>
    /// Deactivate runs before the event, so this state is already inactive when listeners run.
    /// </summary>
    private void HandleGameloopComplete(ApplicationState pNewState) {
        Deactivate();
        if(OnStateComplete != null)
            OnStateComplete(pNewState);
    }

    public override void Activate() {
        // The loop enters Intro, which starts a new level session, before the base activation
        // runs.
        _loopMan.StartLoop();
        base.Activate();
    }

    public override void Deactivate() {
        base.Deactivate();
    }
}
