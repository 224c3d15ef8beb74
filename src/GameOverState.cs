/*
 * Runs the game-over screen. On start it shows level and coin totals, then moves bank coins into
 * the gold bar toward the loot price. The level-1 and restart buttons ask the restart manager for
 * a level and end the state once its calculation completes, while customize and loot end the state
 * and leave the game loop for another application state. Init must run before the state is
 * entered, because it finds the UI objects and wires every button event.
 */
using System;
using UnityEngine;
using UnityEngine.Analytics;

public class GameOverState : LoopState
{
    [SerializeField]
    private GoldbarLootConfig _goldbarLootConfig;

	private GameData _gameData;
	private GameLoopManager _loopMan;
	private LevelManager _levelManager;
	private GameOverUI _gameOverUI;
	private RestartManager _restartManager;
    private IAPShopUI _premiumPopup;
	public Action<float> OnStartedGoldBarCountdown;
	public Action OnCustomizeButtonClicked;
	public Action OnRestartClicked;

	public GameOverState()
	{
	}

	public void Init(GameLoopManager pLoopMan, GameData pGameData, LevelManager pLevelManager, RestartManager pRestartManager)
	{
		_loopMan = pLoopMan;
		_gameData = pGameData;
		_levelManager = pLevelManager;
        _restartManager = pRestartManager;
        _premiumPopup = FindObjectOfType<IAPShopUI>();

        _gameOverUI = FindObjectOfType<GameOverUI>();
		_gameOverUI.GoldbarPanel.OnLootbuttonClicked += HandleLootbuttonClicked;
        _gameOverUI.GoldbarPanel.OnCountdown += HandleGoldbarPanelCountdown;
		_gameOverUI.OnCustomizeButtonClicked += HandleCustomizeButtonClicked;
        _gameOverUI.OnLevel1ButtonClicked += HandleLevel1ButtonClicked;
        _gameOverUI.OnRestartCurrentLevelButtonClicked += HandleRestartCurrentLevelButtonClicked;
        _gameOverUI.OnPremiumButtonClicked += HandlePremiumButtonClicked;
        _gameOverUI.OnLevelGuideClosed += HandleLevelGuideClosed;

        base.Init(pLoopMan);
	}

    void HandlePremiumButtonClicked()
    {
        // Subscribed on each click and removed again in HandlePremiumPopupClosed, so each opening
        // has one close handler.
        _premiumPopup.OnClosed += HandlePremiumPopupClosed;
        _premiumPopup.Show();
    }

    void HandleGoldbarPanelCountdown(float pDuration)
    {
        if (OnStartedGoldBarCountdown != null)
            OnStartedGoldBarCountdown(pDuration);
    }

    void HandleLevel1ButtonClicked()
    {
        _gameOverUI.Hide();
        _gameData.LevelData.StartFromBeginning = true;
        // The handler removes itself when called, keeping one subscription per restart request.
        _restartManager.OnRestartCalculationComplete += HandleRestartCalculationComplete;
        _restartManager.RequestRestart(1);
    }

    void HandleRestartCurrentLevelButtonClicked()
    {
        _gameOverUI.Hide();
        _restartManager.OnRestartCalculationComplete += HandleRestartCalculationComplete;
        // Restarts from the highest completed level instead of level 1, and leaves
        // StartFromBeginning unchanged.
        _restartManager.RequestRestart(_gameData.LevelData.GetMaxCompletedLevel());
    }

    void HandleRestartCalculationComplete()
    {
        _restartManager.OnRestartCalculationComplete -= HandleRestartCalculationComplete;
        if (OnRestartClicked != null)
            OnRestartClicked();
        // EndState invokes OnStateComplete after OnRestartClicked, so listeners see the restart
        // before completion.
        EndState();
    }

    void HandleCustomizeButtonClicked()
    {
        // EndState runs first, so completion fires and the screen hides before the loop switches
        // to Customize.
        EndState();

        _loopMan.EndGameLoop(ApplicationState.Customize);
    }

    void HandleLevelGuideClosed()
    {
        // show premium buttons after level guide is closed once
        if (_gameData.ApplicationData.GetPaymentModel() != PaymentModel.Premium)
            _gameOverUI.ShowPremiumButton();
    }

	void HandleLootbuttonClicked()
	{
		// debit the goldbar
		_gameData.GoldData.ClearGoldbar();

		// get random items
		var items = _goldbarLootConfig.GetRandomItems(_gameData.GoldData.GetGoldLevel(), _gameData.AssetsData.GetUnlockedItems(), 3);
		_gameData.AssetsData.SetCurrentLootBoxes(items);

		var goldLevel = _gameData.GoldData.GetGoldLevel() + 1;
        _gameData.GoldData.SetGoldLevel(goldLevel);

		EndState();

		// start loot state
		_loopMan.EndGameLoop(ApplicationState.Loot);
	}

    protected override void StartState()
    {
        int levelDiff = _levelManager.CompletedLevelsThisSession;
		int maxLevel = _gameData.LevelData.GetMaxCompletedLevel();
		int goldbarCoins = _gameData.GoldData.GetGoldbarCoins();
		int goldLevel = _gameData.GoldData.GetGoldLevel();
		int bankCoins = _gameData.GoldData.GetBankCoins();
		bool hasItems = _goldbarLootConfig.HasEnoughItems(goldLevel, _gameData.AssetsData.GetUnlockedItems());

        _gameOverUI.Show(levelDiff, maxLevel, goldbarCoins, goldLevel, bankCoins, hasItems, _gameData.LevelData.HasStartedBoss());

        if (_gameData.ApplicationData.GetPaymentModel() != PaymentModel.Premium)
            _gameOverUI.ShowPremiumButton();

		int price = _goldbarLootConfig.GetPrice(goldLevel);

		// transfer coins from the bank to the goldbar
		int transferAmount = GoldbarPanel.GetWithdrawAmount(price, bankCoins, goldbarCoins);
        _gameData.GoldData.WithdrawFromBank(transferAmount);
        _gameData.GoldData.AddCoinsToGoldbar(transferAmount);

        base.StartState();
    }

    void HandlePremiumPopupClosed()
    {
        // can only assume player made purchase from this screen.
        if (_gameData.ApplicationData.GetPaymentModel() == PaymentModel.Premium)
            _gameOverUI.HidePremiumButton();
        _premiumPopup.OnClosed -= HandlePremiumPopupClosed;
    }

	protected override void EndState()
	{
		_gameOverUI.Hide();
		base.EndState();
	}
}
