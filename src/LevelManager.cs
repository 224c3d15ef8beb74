/*
 * Runs a play session. It picks the starting level from saved progress, runs the speed-boost
 * tutorial first when that has not been completed, and then loads levels in order, switching to
 * the endless level once the numbered levels run out. Each Level is subscribed to while it is
 * current and unsubscribed when it is unloaded. Completing a level saves the unlocked level and
 * loads the next one on the following frame.
 */
using UnityEngine;

public class LevelManager
{
    public System.Action OnNewSession;
    public System.Action<Level> OnLevelFailed;
    public System.Action<Level> OnLevelLoaded;
    public System.Action<Level> OnLevelUnloaded;
    public System.Action OnTutorialComplete;
    public System.Action OnTutorialStarted;

    private GameEngine _engine;
    private GameData _gameData;
    private LevelConfigScriptableObject _levelConfig;
    private SpeedBoostTutorial _speedBoostTutorial;
    private Level _currentLevel;
    private int _currentLevelNumber = -1;
    private AdsConfig _adsConfig;
    private SelletecAnalytics _analytics;

    #region PROPERTIES
    public bool IsSpeedBoostTutorial { get; private set; }
    public int CompletedLevelsThisSession { get; internal set; }
    public LevelConfigScriptableObject LevelConfig { get { return _levelConfig; } }
    #endregion PROPERTIES

    public LevelManager(GameEngine pEngine, GameData pData, LevelConfigScriptableObject pLevelConfig, AdsConfig pAdsConfig, SelletecAnalytics pAnalytics)
    {
        _gameData = pData;
        _engine = pEngine;
        _levelConfig = pLevelConfig;
        _adsConfig = pAdsConfig;
        _analytics = pAnalytics;
    }

    #region MAIN
    public void StartNewSession()
    {
        if (OnNewSession != null)
            OnNewSession();

        _currentLevelNumber = 0;
        // StartFromBeginning overrides every other choice and is cleared below, so it affects only
        // one session start.
        if (_gameData.LevelData.StartFromBeginning)
        {
            _currentLevelNumber = 1;
        }
        else if (Application.internetReachability == NetworkReachability.NotReachable && _gameData.ApplicationData.GetPaymentModel() == PaymentModel.Ads)
        {
            // Offline players on the ads payment model resume at the configured maximum free level
            // instead of their saved progress.
            _currentLevelNumber = _adsConfig.MaxFreeLevel;
        }
        else
        {
            _currentLevelNumber = _gameData.LevelData.GetMaxCompletedLevel();            
        }

        _gameData.LevelData.StartFromBeginning = false;

        // A level number at or past the configured count goes to the endless level. For example,
        // with 10 configured levels, number 10 loads the endless level.
        if (_currentLevelNumber >= _levelConfig.Levels.Count)
        {
            LoadEndlessLevel();
        }
        else
        {
            // Starting the tutorial does not load a level. The chosen level is loaded only when
            // HandleSpeedBoostTutorialComplete runs.
            if (!_gameData.LevelData.HasCompletedFirstTutorial())
            {
                StartTutorial();
            }
            else
            {
                LoadUpcomingLevel();
            }
        }

        CompletedLevelsThisSession = 0;
        _analytics.SendLevelStartEvent(_currentLevelNumber);
    }

    internal void EndCurrentSession()
    {
        if (_currentLevel != null)
            UnloadCurrentLevel();
    }
    #endregion MAIN

    #region TUTORIAL
    private void StartTutorial()
    {
        // The tutorial subscribes itself to the engine's speed-boost events in its constructor and
        // calls back here when it reaches its target.
        _speedBoostTutorial = new SpeedBoostTutorial(_engine, _levelConfig, _gameData.LevelData);
        _speedBoostTutorial.OnSpeedBoostTutorialComplete += HandleSpeedBoostTutorialComplete;

        IsSpeedBoostTutorial = true;

        if (OnTutorialStarted != null)
            OnTutorialStarted();
    }

    private void HandleSpeedBoostTutorialComplete()
    {
        // _currentLevelNumber is not touched here, so the level chosen at session start is the one
        // loaded after the tutorial.
        _speedBoostTutorial.OnSpeedBoostTutorialComplete -= HandleSpeedBoostTutorialComplete;
        _speedBoostTutorial = null;
        IsSpeedBoostTutorial = false;

        if (OnTutorialComplete != null)
            OnTutorialComplete();

        LoadUpcomingLevel();
    }
    #endregion TUTORIAL

    #region LEVEL_MANAGEMENT
    private void LoadEndlessLevel()
    {
        if (_currentLevel != null)
            UnloadCurrentLevel();
        // The endless level only gets a failure handler, so completing it never advances the level
        // number.
        _currentLevel = new Level(_levelConfig.EndlessLevel, _gameData, _engine);
        _currentLevel.OnLevelFailed += HandleLevelFailed;

        // Listeners hear about the level before InitLevel runs, so they can subscribe to its
        // events first.
        if (OnLevelLoaded != null)
            OnLevelLoaded(_currentLevel);

        _currentLevel.InitLevel();
    }

    private void LoadUpcomingLevel()
    {
        if (_currentLevel != null)
            UnloadCurrentLevel();
        LevelConfig levelConfig = _levelConfig.GetLevelConfig(_currentLevelNumber);
        _currentLevel = new Level(levelConfig, _gameData, _engine);
        _currentLevel.OnLevelComplete += HandleLevelComplete;
        _currentLevel.OnLevelFailed += HandleLevelFailed;

        if (OnLevelLoaded != null)
            OnLevelLoaded(_currentLevel);

        _currentLevel.InitLevel();
    }

    private void HandleLevelFailed(Level pLevel)
    {
        if (OnLevelFailed != null)
            OnLevelFailed(pLevel);
    }

    private void HandleLevelComplete(Level pLevel)
    {
        CompletedLevelsThisSession++;        

        // The next number comes from the completed level's config, not from _currentLevelNumber.
        // For example, completing level 3 with a saved maximum of 5 keeps 5 as the unlocked level
        // and moves on to level 4.
        int nextLevel = _currentLevel.Config.Level + 1;
        int unlockedLevel = Mathf.Max(nextLevel, _gameData.LevelData.GetMaxCompletedLevel());
        _gameData.LevelData.SetMaxLevel(unlockedLevel);

        _currentLevelNumber = nextLevel; 

        // Loading runs on the next frame, so the completed level is unloaded after its completion
        // callback has returned rather than during it.
        ApplicationEvents.instance.RunNextFrame(() => {
            if (_currentLevelNumber >= _levelConfig.Levels.Count)
            {
                LoadEndlessLevel();
            }
            else
            {
                LoadUpcomingLevel();
            }
        });       
    }

    private void UnloadCurrentLevel()
    {
        _currentLevel.OnLevelComplete -= HandleLevelComplete;
        _currentLevel.OnLevelFailed -= HandleLevelFailed;

        if (OnLevelUnloaded != null)
            OnLevelUnloaded(_currentLevel);

        _currentLevel = null;
    }
    #endregion LEVEL_MANAGEMENT
}
