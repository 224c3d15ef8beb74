/*
 * Controls the game-over screen. Show stores the current level and boss flag, updates the restart
 * buttons and label, passes the gold data to the gold bar panel and tweens in the button panel.
 * Button clicks are forwarded through public Action fields. Settings instead opens the SettingsUI
 * found in Start, and the level list opens the level guide and tweens the other panels out;
 * closing the guide tweens them back in without recomputing the gold data. Hide snaps the panels
 * out instead of tweening them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GameOverUI : CanvasUI
{

    [SpaceAttribute]
    [SerializeField]
    private LevelConfigScriptableObject _levelConfig;

    [Header("Premium button")]
    [SerializeField]
    private Button _premiumButton;
    [SerializeField]
    private MenuTweener _premiumTweener;

    [Header("Tweeners")]
    [SerializeField]
    private MenuTweener _buttonPanelMenuTweener;

    [Header("Level Guide")]
    [SerializeField]
    private LevelGuideUI _levelGuideUI;

    [Header("Goldbar")]
    [SerializeField]
    private GoldbarPanel _goldbarPanel;

    [Header("Restart Buttons")]
    [SerializeField]
    private Button _restartLvl1Button;
    [SerializeField]
    private Button _restartCurrentLvlButton;
    [SerializeField]
    private Text _currentLevelText;

    [Header("Left buttons")]
    [SerializeField]
    private Button _customizeButton;
    [SerializeField]
    private Button _settingsButton;
    [SerializeField]
    private Button _levelListButton;

    public GoldbarPanel GoldbarPanel {get {return _goldbarPanel;}}

    /// <summary>
    /// The customize, level 1 and restart-current handlers invoke their actions without a null
    /// check, so those actions need an assigned handler before their buttons are clicked. Premium
    /// and level-guide-closed are checked first.
    /// </summary>
    public Action OnCustomizeButtonClicked;
    public Action OnLevel1ButtonClicked;
    public Action OnRestartCurrentLevelButtonClicked;
    public Action OnPremiumButtonClicked;
    public Action OnLevelGuideClosed;
    private SettingsUI _settingsUI;
    /// <summary>
    /// Level number passed to Show; it drives UpdateButtons and the level guide.
    /// </summary>
    private int _currentLevel;
    private bool _hasStartedBoss;

    internal void Start()
    {
        // Looked up once here, so the settings button relies on a SettingsUI being in the scene at
        // Start; if none exists the field stays null.
        _settingsUI = FindObjectOfType<SettingsUI>();

        _restartLvl1Button.onClick.AddListener(HandleRestartLvl1ButtonClicked);
        _restartCurrentLvlButton.onClick.AddListener(HandleRestartCurrentLevelButtonClicked);
        _settingsButton.onClick.AddListener(HandleSettingsButtonClicked);
        _customizeButton.onClick.AddListener(HandleCustomizeButtonClicked);
        _premiumButton.onClick.AddListener(HandlePremiumButtonClicked);
        _levelListButton.onClick.AddListener(HandleLevelListButtonClicked);

        _levelGuideUI.OnClose += HandleLevelListClosed;
    }

    private void HandleLevelListClosed()
    {
        // Reuses the panel state from the last Show, so the gold bar does not animate again.
        ShowPanelsWithExistingData();
        if(OnLevelGuideClosed != null)
        {
            OnLevelGuideClosed();
        }
    }

    private void HandleLevelListButtonClicked()
    {
        _levelGuideUI.Show(_levelConfig, _currentLevel, _hasStartedBoss);
        HideGameOverPanels();
    }

    private void HandlePremiumButtonClicked()
    {
        if(OnPremiumButtonClicked != null)
        {
            OnPremiumButtonClicked();
        }
    }

    private void HandleCustomizeButtonClicked()
    {
        OnCustomizeButtonClicked.Invoke();
    }

    private void HandleSettingsButtonClicked()
    {
        _settingsUI.Show();
    }

    private void HandleRestartCurrentLevelButtonClicked()
    {
        OnRestartCurrentLevelButtonClicked.Invoke();
    }

    private void HandleRestartLvl1ButtonClicked()
    {
        OnLevel1ButtonClicked();
    }

    public void ShowPremiumButton()
    {
        _premiumTweener.TweenIn();
    }

    public void HidePremiumButton()
    {
        _premiumTweener.TweenOut();
    }

    /// <summary>
    /// pLootAvailable chooses between the animated gold bar and the no-loot message in
    /// GoldbarPanel.
    /// </summary>
    public void Show(int pCompletedLevels, int pCurrentlevel, int pCurrentGoldbarAmount, int pCurrentGoldLevel, int pCurrentBankAmount, bool pLootAvailable = true, bool pHasStartedBoss = false)
    {
        base.Show();

        _currentLevel = pCurrentlevel;
        _hasStartedBoss = pHasStartedBoss;

        UpdateButtons();
        _goldbarPanel.SetGoldData(pCurrentGoldbarAmount, pCurrentBankAmount, pCurrentGoldLevel, pLootAvailable);
        _buttonPanelMenuTweener.TweenIn();
    }

    private void ShowPanelsWithExistingData()
    {
        _goldbarPanel.ShowWithExistingData();
        _buttonPanelMenuTweener.TweenIn();
    }

    private void UpdateButtons()
    {
        // Restarting from level 1 is offered only when the current level is above 1.
        _restartLvl1Button.gameObject.SetActive(_currentLevel > 1);
        // Level 0 shows the plain play text, and a level at or beyond the number of configured
        // levels shows the endless-mode text. Any other level shows the level text followed by the
        // number, so level 4 of 10 gives that text plus " 4".
        if(_currentLevel == 0)
        {
            _currentLevelText.text = I2.Loc.ScriptLocalization.Get("gameover.playbutton");
        }
        else if (_currentLevel >= _levelConfig.Levels.Count)
        {
            _currentLevelText.text = I2.Loc.ScriptLocalization.Get("gameover.playbutton.endlessmode");
        } else {
            string playText = I2.Loc.ScriptLocalization.Get("gameover.levelbutton");
            _currentLevelText.text = playText + " " + _currentLevel;
        }
    }

    public override void Hide()
    {
        // Snapping out makes the screen vanish at once, and ClearAndHide resets the gold bar state
        // so the next Show starts fresh.
        _goldbarPanel.ClearAndHide();
        _buttonPanelMenuTweener.SnapOut();
        _premiumTweener.SnapOut();

        base.Hide();
    }

    private void HideGameOverPanels()
    {
        // GoldbarPanel.TweenOut also snaps the bar to its final fill, so hiding in the middle of
        // an animation does not lose the result.
        _goldbarPanel.TweenOut();
        _buttonPanelMenuTweener.TweenOut();
        _premiumTweener.TweenOut();
    }
}
