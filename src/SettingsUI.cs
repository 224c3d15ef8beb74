/*
 * Runs the settings menu: the sound, analytics and ad-targeting toggles, restore purchases, and
 * the language and privacy sub-screens. Init stores the purchase service and game data, syncs the
 * toggles from stored data and applies the stored analytics and ad consent. Each toggle handler
 * saves its new value and then applies it. Opening a sub-screen hides the main content and drops
 * the escape handler, and a back event from either sub-screen restores both. Closing tweens the
 * menu out and, when that tween ends, raises OnClosed and hides the canvas.
 */
using DarkTonic.MasterAudio;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class SettingsUI : CanvasUI
{
    public Action OnClosed;

    [SerializeField] private Button _closeButton = null;
    [SerializeField] private Transform _uiBlockerPrefab = null;

    [SerializeField] private PrivacySettingsUI _privacySettingsUI = null;

    [Header("Containers")]
    [SerializeField] private LanguageSelectUI _languageSelectUI = null;
    [SerializeField] private GameObject _settingsContent = null;

    [SerializeField] private MenuTweener _menuTweener = null;
    [SerializeField] private MenuTweener _backgroundTweener = null;

    [Header("Settings buttons")]
    [SerializeField] private Button _languageButton = null;
    [SerializeField] private Button _privacySettingsButton = null;
    [SerializeField] private Button _restorePurchasesButton = null;

    [SerializeField] private Toggle _musicToggle = null;
    [SerializeField] private Toggle _sfxToggle = null;
    [SerializeField] private Toggle _analyticsToggle = null;
    [SerializeField] private Toggle _adTargetingToggle = null;

    private SelletecIAP _iap;
    private GameData _gameData;
    private Transform _uiBlocker;

    public void Init(SelletecIAP pIAP, GameData pGameData)
    {
        _iap = pIAP;
        _gameData = pGameData;

        UpdateSoundButtons();
        UpdateAds();
        UpdateAnalytics();
    }

    private void Start()
    {
        _settingsContent.SetActive(true);

        // Both sub-screens are hidden before their back events are subscribed. The privacy
        // screen's Hide raises OnBackClicked, so this order keeps the startup hide from re-adding
        // the escape handler.
        _languageSelectUI.Hide();
        _languageSelectUI.OnBackClicked += HandleLanguageBackClicked;
        _languageButton.onClick.AddListener(HandleLanguageButtonClicked);

        _privacySettingsUI.Hide();
        // The privacy screen's back event shares the language handler because both only restore
        // the main content and escape handling.
        _privacySettingsUI.OnBackClicked += HandleLanguageBackClicked;
        _privacySettingsButton.onClick.AddListener(HandlePrivacySettingsButtonClicked);

        _closeButton.onClick.AddListener(HandleCloseButtonClicked);

        _restorePurchasesButton.onClick.AddListener(HandleRestorePurchases);
        _musicToggle.onValueChanged.AddListener(HandleMusicToggle);
        _sfxToggle.onValueChanged.AddListener(HandleSFXToggle);

        _analyticsToggle.onValueChanged.AddListener(HandleAnalytics);
        _adTargetingToggle.onValueChanged.AddListener(HandleAdTargeting);
    }

    private void UpdateSoundButtons()
    {
        bool music = _gameData.ApplicationData.GetMusic();
        bool sfx = _gameData.ApplicationData.GetSfx();

        // When a value differs from the toggle's current state, setting isOn runs the toggle's
        // onValueChanged listeners. After Start has wired them, a refresh from Show therefore
        // re-saves and re-applies the stored values.
        _musicToggle.isOn = music;
        _sfxToggle.isOn = sfx;

        bool analyticsDisclosed = _gameData.ApplicationData.GetAnalyticsDisclosed();
        bool adsTargeting = _gameData.ApplicationData.GetAdsTargetingActive();

        _analyticsToggle.isOn = analyticsDisclosed;
        _adTargetingToggle.isOn = adsTargeting;

    }

    private void UpdateAnalytics()
    {
        Debug.Log("Update Analyrics");

        // The consent comes from PlayerPrefsElite under the KEY_CDPR key, not from the
        // ApplicationData getter that the toggle uses.
        bool analyticsDisclosed = PlayerPrefsElite.GetBoolean(ApplicationData.KEY_CDPR_ANALYTICS_CONSENT);

        if (analyticsDisclosed)
        {
            Analytics.enabled = true;
        }
        else
        {
            Analytics.enabled = false;
        }
    }

    private void UpdateAds()
    {
        Debug.Log("Update Ads");
        // The stored flag goes straight to InitWithConsent, so Init always initialises ads with
        // whatever consent was saved.
        bool adsDisclosed = PlayerPrefsElite.GetBoolean(ApplicationData.KEY_CDPR_TARGETEDADS_CONSENT);

        if (adsDisclosed)
        {
            Tapdaq.AdManager.InitWithConsent(true);
        }
        else
        {
            Tapdaq.AdManager.InitWithConsent(false);
        }
    }

    private void HandleSFXToggle(bool pNewValue)
    {
        _gameData.ApplicationData.SetSfx(pNewValue);

        if (pNewValue)
        {
            // The SFX bus is muted or unmuted by name, so the string has to match the bus name set
            // up in MasterAudio.
            MasterAudio.UnmuteBus("SFX", true);
            return;
        }

        MasterAudio.MuteBus("SFX");
    }

    private void HandleMusicToggle(bool pNewValue)
    {
        _gameData.ApplicationData.SetMusic(pNewValue);

        if (pNewValue)
        {
            // Music is handled by muting every playlist rather than one bus.
            MasterAudio.UnmuteAllPlaylists();
            return;
        }

        MasterAudio.MuteAllPlaylists();
    }

    private void HandleAnalytics(bool pNewValue)
    {
        _gameData.ApplicationData.SetAnalyticsStatus(pNewValue);

        if (pNewValue)
        {
            Analytics.enabled = true;
        }
        else
        {
            Analytics.enabled = false;
        }
    }

    private void HandleAdTargeting(bool pNewValue)
    {
        _gameData.ApplicationData.SetAdTargetingDisclosure(pNewValue);

        if (pNewValue)
        {
            Tapdaq.AdManager.InitWithConsent(true);
        }
        else
        {
            Tapdaq.AdManager.InitWithConsent(false);
        }
    }


    private void HandleRestorePurchases()
    {
        // The blocker is shown and the handler subscribed before the restore starts, so a
        // completion raised during RestorePurchases still removes the blocker.
        ShowUIBlocker();
        _iap.OnRestoreComplete += HandleRestorePurchasesComplete;
        _iap.RestorePurchases();
    }

    private void HandleRestorePurchasesComplete(PurchaseResult pResult, string pMessage)
    {
        // Unsubscribes so that the handler runs once per restore. The blocker is removed whatever
        // the result is.
        _iap.OnRestoreComplete -= HandleRestorePurchasesComplete;

        Debug.Log("Restore complete with state " + pResult + ". Message " + pMessage);

        HideUIBLocker();
    }

    private void HandleCloseButtonClicked()
    {
        HideSettings();
    }

    private void HideSettings()
    {
        ApplicationEvents.instance.OnEscapePressed -= HandleEscapePressed;
     
        // OnClosed and the canvas hide wait for the menu tween to end, while the background tweens
        // out alongside it with no callback.
        _menuTweener.TweenOut(true, () =>
        {
            if (OnClosed != null)
            {
                OnClosed();
            }

            base.Hide();

        }
        );
        _backgroundTweener.TweenOut(true, null);
    }

    public override void Show()
    {
        ApplicationEvents.instance.OnEscapePressed += HandleEscapePressed;
        UpdateSoundButtons();
        base.Show();
        _menuTweener.TweenIn(true, null);
        _backgroundTweener.TweenIn(true, null);
    }

    private void HandleEscapePressed()
    {
        HideSettings();
    }

    private void HandleLanguageButtonClicked()
    {
        // Escape is dropped while a sub-screen is open so it cannot close the whole menu behind
        // it. HandleLanguageBackClicked adds it back.
        ApplicationEvents.instance.OnEscapePressed -= HandleEscapePressed;

        _settingsContent.SetActive(false);
        _languageSelectUI.Show();
    }

    public void HandlePrivacySettingsButtonClicked()
    {
        ShowPrivacySettings();
    }

    public void HandlePrivacySettingsPopupButtonClicked()
    {
        // The order matters. Show subscribes escape and ShowPrivacySettings unsubscribes it, so
        // the settings menu does not respond to escape while the privacy screen is open.
        Show();
        ShowPrivacySettings();
        // Saves that the privacy popup has been seen.
        _gameData.ApplicationData.SetCDPRPopupSeen(true);
    }

    private void ShowPrivacySettings()
    {
        ApplicationEvents.instance.OnEscapePressed -= HandleEscapePressed;

        _settingsContent.SetActive(false);
        _privacySettingsUI.Show();
    }

    private void HandleLanguageBackClicked()
    {
        // Runs on the back event of either sub-screen.
        ApplicationEvents.instance.OnEscapePressed += HandleEscapePressed;

        _settingsContent.SetActive(true);
    }

    private void ShowUIBlocker()
    {
        _uiBlocker = Instantiate(_uiBlockerPrefab);
        _uiBlocker.SetParentAtZero(transform);
    }

    private void HideUIBLocker()
    {
        if (_uiBlocker != null)
        {
            Destroy(_uiBlocker.gameObject);
        }
    }
}
