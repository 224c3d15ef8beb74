/*
 * Boots the app: it builds the shared GameData and the purchase, analytics and rating services,
 * loads the UI scenes, and once they are loaded hands these objects to the UI panels and to each
 * of the five application states. Every state reports completion through HandleStateComplete, and
 * SetState then activates the requested state, deactivates the other four and announces the change
 * through OnSetState. Init must run before LoadUIScenes, because the payment model it reads
 * decides which UI scenes are left out, and OnUILoaded checks those same exceptions before looking
 * up the optional popups.
 */
using Assets.Content.States.GameState;
using I2.Loc;
using System;
using UnityEngine;

public class ApplicationStateManager : MonoBehaviour
{
    /// <summary>
    /// Localization source that UpdateLanguage edits once the UI has loaded.
    /// </summary>
    public LanguageSource LSource;
    [SerializeField]
    private SceneLoader _sceneLoader;
    [SerializeField]
    private MenuTweener _loadScreen;

    [Header("States")]
    [SerializeField]
    private ApplicationState _startingState;
    [SerializeField]
    private GameplayState _gameplayState;
    [SerializeField]
    private CoinLootState _lootState;
    [SerializeField]
    private SplashState _splashState;
    [SerializeField]
    private CustomizeState _customizeState;
    [SerializeField]
    private GiftState _codeLootState;

    [Header("Assets")]
    [SerializeField]
    private AllCustomizationItems _allItems;
    [SerializeField]
    private CharacterCustomizationItems _defaultItems;
    [SerializeField]
    private CharacterCustomizationItems _defaultSet;

    /// <summary>
    /// Runtime services and data, created in Init or found in the loaded scenes; none of them is
    /// valid before Start has run.
    /// </summary>
    private RestartManager _restartManager;
    private SelletecAnalytics _analytics;
    private GameData _gameData;
    private SelletecIAP _iap;

    private SettingsUI _settingsUI;
    private PremiumPopUpUI _premiumPopupUI;
    private FreeInsaleUI _freeInsalePopupUI;
    private IAPShopUI _iapShopUI;

    private SelletecRateManager _rate;

    /// <summary>
    /// Raised after every SetState call, even for a value SetState does not handle; it is null
    /// while nobody listens, hence the check before invoking it.
    /// </summary>
    public Action<ApplicationState> OnSetState;
    public GameData GameData
    {
        get
        {
            return _gameData;
        }
    }

    void Start()
    {
        AdjustSettings();
        Init();
        // Subscribing before LoadUIScenes means the callback is already attached when the loader
        // reports completion.
        _sceneLoader.OnAllScenesLoaded += OnUILoaded;
        _sceneLoader.LoadUIScenes();
    }

    private void AdjustSettings()
    {
        Application.targetFrameRate = 60;
    }

    private void Init()
    {
        _restartManager = FindObjectOfType<RestartManager>();

        // GameData is created first because the IAP and analytics constructors take it, and the
        // rate manager in turn takes analytics.
        _gameData = new GameData(_allItems);
        _iap = new SelletecIAP(_gameData);

        _analytics = new SelletecAnalytics(_gameData);
        _rate = new SelletecRateManager(_analytics);

        // Must run before LoadUIScenes in Start so that the payment model's scene exceptions
        // decide which UI scenes are loaded.
        _sceneLoader.AddSceneExceptionsFromPaymentModel(_gameData.ApplicationData.GetPaymentModel());
    }

    private void OnUILoaded()
    {
        _settingsUI = FindObjectOfType<SettingsUI>();
        // When Premium is in the exception list its scene is not loaded and no popup would be
        // found, so both the lookup and the Init call below are guarded by the same check.
        if (!_sceneLoader.GetSceneExceptions.Contains(PaymentModel.Premium))
        {
            _premiumPopupUI = FindObjectOfType<PremiumPopUpUI>();
        }

        // Settings and the IAP shop are looked up without a guard, so their objects must exist
        // under every payment model.
        _settingsUI.Init(_iap, _gameData);

        if (!_sceneLoader.GetSceneExceptions.Contains(PaymentModel.Premium))
        {
            _premiumPopupUI.Init(_iap);
        }

        if (!_sceneLoader.GetSceneExceptions.Contains(PaymentModel.FreeInsale))
        {
            _freeInsalePopupUI = FindObjectOfType<FreeInsaleUI>();
            _freeInsalePopupUI.Init(_iap, _gameData);
        }

        // Runs before the states are initialised, so on a first launch every state already sees a
        // stored active set.
        UnlockDefaultItems();

        _gameplayState.Init(_gameData, _restartManager, _analytics);
        _gameplayState.OnStateComplete += HandleStateComplete;

        _restartManager.Init(_gameData, _rate, _analytics);

        _splashState.Init(_gameData, _iap, _rate);
        _splashState.OnStateComplete += HandleStateComplete;

        _iapShopUI = FindObjectOfType<IAPShopUI>();
        _iapShopUI.Init(_iap, _gameData);

        _lootState.Init(_gameData);
        _lootState.OnStateComplete += HandleStateComplete;

        _customizeState.Init(_gameData,_restartManager, _analytics, _rate);
        _customizeState.OnStateComplete += HandleStateComplete;

        _codeLootState.Init(_gameData);
        _codeLootState.OnStateComplete += HandleStateComplete;

        // Detached here so that a later OnAllScenesLoaded does not repeat the whole wiring.
        _sceneLoader.OnAllScenesLoaded -= OnUILoaded;

        // The load screen is destroyed together with its parent once its tween-out completes, so
        // it cannot be shown again.
        _loadScreen.TweenOut(true, () =>
        {
            Destroy(_loadScreen.transform.parent.gameObject);
        });

        // Pending loot boxes take priority: with any due, the app opens in Loot instead of the
        // configured starting state.
        if (_gameData.AssetsData.HasDueLootBoxes())
        {

            SetState(ApplicationState.Loot);
        }
        else
        {

            SetState(_startingState);
        }

        UpdateLanguage();
    }

    private void UpdateLanguage()
    {
        // Drops the language named "Chinese" from this source, then refreshes the manager's
        // sources and this source's dictionary so the removal takes effect.
        LSource.RemoveLanguage("Chinese");
        LocalizationManager.UpdateSources();
        LSource.UpdateDictionary();
    }

    private void UnlockDefaultItems()
    {
        // Treated as a first launch when no sets are stored or none is active.
        if (_gameData.SetData.GetSets().Count <= 0 || _gameData.SetData.GetActiveSet() == null)
        {
            Debug.Log("This is first start. Setting default set");

            foreach (CharacterCustomizationItem item in _defaultItems.Entries)
            {
                _gameData.AssetsData.UnlockItem(item);
            }

            // Items in _defaultItems are only unlocked; items in _defaultSet are unlocked and also
            // put into one new set, which is stored and then made active at index 0.
            CharacterCustomizationSet set = new CharacterCustomizationSet();

            foreach (CharacterCustomizationItem item in _defaultSet.Entries)
            {
                _gameData.AssetsData.UnlockItem(item);
                set.SetItem(item);
            }
            _gameData.SetData.StoreSet(set);
            _gameData.SetData.SetActiveSet(0);
        }

        // Sits outside the first-launch check, so under the Premium model helmet 67 and mouth 47
        // are unlocked by id on every launch.
        if (_gameData.ApplicationData.GetPaymentModel() == PaymentModel.Premium)
        {
            _gameData.AssetsData.UnlockHelmet(67);
            _gameData.AssetsData.UnlockMouth(47);
        }
    }

    /// <summary>
    /// Shared handler for all five states' OnStateComplete, so each state picks the next state
    /// itself.
    /// </summary>
    private void HandleStateComplete(ApplicationState pNextState)
    {
        SetState(pNextState);
    }

    private void SetState(ApplicationState pState)
    {
        // Each handled case activates exactly one state and deactivates the other four; for
        // example Loot leaves only _lootState active.
        switch (pState)
        {
            case ApplicationState.Splash:
                _customizeState.Deactivate();
                _splashState.Activate();
                _gameplayState.Deactivate();
                _lootState.Deactivate();
                _codeLootState.Deactivate();
                break;
            case ApplicationState.Gameplay:
                _customizeState.Deactivate();
                _splashState.Deactivate();
                _lootState.Deactivate();
                _gameplayState.Activate();
                _codeLootState.Deactivate();
                break;
            case ApplicationState.Loot:
                _customizeState.Deactivate();
                _splashState.Deactivate();
                _gameplayState.Deactivate();
                _lootState.Activate();
                _codeLootState.Deactivate();
                break;
            case ApplicationState.Customize:
                _customizeState.Activate();
                _splashState.Deactivate();
                _gameplayState.Deactivate();
                _lootState.Deactivate();
                _codeLootState.Deactivate();
                break;
            case ApplicationState.GiftLoot:
                _codeLootState.Activate();
                _customizeState.Deactivate();
                _splashState.Deactivate();
                _gameplayState.Deactivate();
                _lootState.Deactivate();
                break;
            // An unhandled value only logs an error and leaves every state as it was, yet
            // OnSetState below still fires with it.
            default:
                Debug.LogError("Not setup to handle state " + pState);
                break;
        }

        if (OnSetState!=null)
        {
            OnSetState.Invoke(pState);
        }
    }

    private void OnDestroy()
    {
        // Detaches the handler from all five states attached in OnUILoaded.
        _gameplayState.OnStateComplete -= HandleStateComplete;
        _splashState.OnStateComplete -= HandleStateComplete;
        _lootState.OnStateComplete -= HandleStateComplete;
        _customizeState.OnStateComplete -= HandleStateComplete;
        _codeLootState.OnStateComplete -= HandleStateComplete;
    }
}
