/*
 * Counts the speed boosts the engine reports from construction onward. When the count reaches the
 * configured tutorial target, it marks the first tutorial complete in the level data, stops
 * listening and raises its completion callback, which therefore fires only once.
 */
using System;

public class SpeedBoostTutorial
{
    public Action OnSpeedBoostTutorialComplete;

    private GameEngine _engine;
    private LevelConfigScriptableObject _objectivesConfig;
    private int _currentSpeedBoosts;
    private LevelData _levelData;

    public SpeedBoostTutorial(GameEngine pEngine, LevelConfigScriptableObject pObjectiveConfig, LevelData pData)
    {
        _levelData = pData;
        _engine = pEngine;
        _objectivesConfig = pObjectiveConfig;

        _currentSpeedBoosts = 0;
        _engine.OnSpeedBoost += HandleSpeedBoost;
    }

    private void HandleSpeedBoost()
    {
        _currentSpeedBoosts++;
        // A target of 0 or less completes the tutorial on the first boost.
        if (_currentSpeedBoosts >= _objectivesConfig.TutorialSpeedBoosts)
        {
            _levelData.SetFirstTutorialComplete();
            _engine.OnSpeedBoost -= HandleSpeedBoost;

            if (OnSpeedBoostTutorialComplete != null)
                OnSpeedBoostTutorialComplete();
        }
    }
}
