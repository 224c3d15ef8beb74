/*
 * Offer screen that lets the player remove ads, buy premium or continue with ads. Init stores the
 * purchase and game-data services and wires the buttons. Show refreshes button texts and state
 * before tweening in, so Init must run before the first Show. A purchase button subscribes to
 * SelletecIAP.OnPurchaseComplete, blocks input with an instantiated blocker and starts the purchase.
 * The completion handler unsubscribes, removes the blocker, hides the screen and reports a
 * CloseType through OnClosed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FreeInsaleUI : CanvasUI
{
    public enum CloseType
    {
        NotNow,
        EnableAds,
        OpenPremium,
        Play
    }

    [SerializeField] private GameObject _uiBlockerPrefab = null;
    private GameObject _uiBlocker = null;

    private SelletecIAP _iap;
    private GameData _gameData;

    [Header("Tweeners")] [SerializeField] private MenuTweener _panelTweener;
    [SerializeField] private MenuTweener _backgroundTweener;

    [Header("Buttons")] [SerializeField] private Button _enableAdsButton;
    [SerializeField] private Button _disableAdsButton;
    [SerializeField] private Button _premiumButton;

    private RestartManager _restartManager;

    /// <summary>
    /// Invoked with the outcome each time the screen closes through a button or a purchase; calling
    /// Hide alone does not raise it.
    /// </summary>
    public Action<CloseType> OnClosed;

    /// <summary>
    /// Adds button listeners, so calling it more than once registers each handler again.
    /// </summary>
    public void Init(SelletecIAP iap, GameData gameData)
    {
        this._iap = iap;
        this._gameData = gameData;
        InitRemoveAdsButton();
        InitBuyPremiumButton();

        _enableAdsButton.onClick.AddListener(HandleEnableAdsButtonClicked);
        UpdateButtons();
    }

    private void HandleEnableAdsButtonClicked()
    {
        if (OnClosed != null)
        {
            OnClosed(CloseType.EnableAds);
        }

        Hide();
    }

    /// <summary>
    /// Text is refreshed first, so DisableRemoveAdsButton's purchased term replaces the price when
    /// ads are already removed or the player is premium.
    /// </summary>
    private void UpdateButtons()
    {
        RefreshButtonText();

        if (_gameData.ApplicationData.GetPurchasedPackages().Contains(Packages.DisableAds) 
            || _gameData.ApplicationData.GetPaymentModel() == PaymentModel.Premium)
        {
            DisableRemoveAdsButton();
        }
    }

    private void RefreshButtonText()
    {
        RefreshDisableAdsButtonText();
        RefreshPremiumButtonText();
    }

    /// <summary>
    /// Without a localized price the button keeps the localized term. With a price, the Localize
    /// component is turned off so it does not overwrite the price written into the Text.
    /// </summary>
    private void RefreshDisableAdsButtonText()
    {
        _disableAdsButton.GetComponentInChildren<I2.Loc.Localize>().SetTerm("iap.disableAds");
        if (_iap.LocalizedPriceRemoveAds != null)
        {
            _disableAdsButton.GetComponentInChildren<I2.Loc.Localize>().enabled = false;
            _disableAdsButton.GetComponentInChildren<Text>().text = _iap.LocalizedPriceRemoveAds;
        }
    }

    private void RefreshPremiumButtonText()
    {
        _premiumButton.GetComponentInChildren<I2.Loc.Localize>().SetTerm("iap.buyPremium");
        if (_iap.LocalizedPricePremium != null)
        {
            _premiumButton.GetComponentInChildren<I2.Loc.Localize>().enabled = false;
            _premiumButton.GetComponentInChildren<Text>().text = _iap.LocalizedPricePremium;
        }
    }

    public override void Show()
    {
        base.Show();
        UpdateButtons();
        _panelTweener.TweenIn(true);
        _backgroundTweener.TweenIn(true);
    }

    /// <summary>
    /// Tweeners snap out without animating before the base class hides the canvas.
    /// </summary>
    public override void Hide()
    {
        _panelTweener.SnapOut();
        _backgroundTweener.SnapOut();
        base.Hide();
    }

    /// <summary>
    /// The handler subscribes on each click and HandlePurchaseComplete removes itself, so each
    /// subscription is used once.
    /// </summary>
    private void HandleBuyPremiumClicked()
    {
        _iap.OnPurchaseComplete += HandlePurchaseComplete;

        ShowUIBlocker();
        _iap.BuyPremium();
    }

    private void HandleBuyRemoveAdsClicked()
    {
        _iap.OnPurchaseComplete += HandlePurchaseComplete;

        ShowUIBlocker();
        _iap.BuyRemoveAds();
    }

    /// <summary>
    /// For remove_ads, a Complete or None result that still leaves the player without DisableAds
    /// and without premium reports EnableAds. In every other case, Complete or None reports NotNow
    /// and any other result reports Play. Example: a premium purchase completes and its identifier
    /// is not remove_ads, so NotNow is sent.
    /// </summary>
    private void HandlePurchaseComplete(PurchaseResult pResult, string pIdentifier)
    {
        _iap.OnPurchaseComplete -= HandlePurchaseComplete;
        UpdateButtons();
        HideUIBLocker();
        Hide();

        if (pIdentifier == "remove_ads")
        {
            if (pResult == PurchaseResult.Complete || pResult == PurchaseResult.None)
            {
                var purchasedPackages = _gameData.ApplicationData.GetPurchasedPackages();
                var isPremium = _gameData.ApplicationData.GetPaymentModel() == PaymentModel.Premium;
                if (!purchasedPackages.Contains(Packages.DisableAds) && !isPremium)
                {
                    if (OnClosed != null)
                    {
                        OnClosed(CloseType.EnableAds);
                    }
                    return;
                }
            }
        }

        if (pResult == PurchaseResult.Complete || pResult == PurchaseResult.None)
        {
            if (OnClosed != null)
            {
                OnClosed(CloseType.NotNow);
            }
        }
        else
        {
            if (OnClosed != null)
            {
                OnClosed(CloseType.Play);
            }
        }
    }

    private void InitBuyPremiumButton()
    {
        _premiumButton.onClick.AddListener(HandleBuyPremiumClicked);
    }

    private void InitRemoveAdsButton()
    {
        _disableAdsButton.onClick.AddListener(HandleBuyRemoveAdsClicked);
    }

    private void DisableRemoveAdsButton()
    {
        _disableAdsButton.GetComponentInChildren<I2.Loc.Localize>().SetTerm("freeinsale.purchased");
        _disableAdsButton.interactable = false;
    }


    private void ShowUIBlocker()
    {
        _uiBlocker = Instantiate(_uiBlockerPrefab);
        _uiBlocker.transform.SetParentAtZero(transform);
    }

    /// <summary>
    /// Checks for null because the blocker exists only after a purchase button was clicked.
    /// </summary>
    private void HideUIBLocker()
    {
        if (_uiBlocker != null)
        {
            Destroy(_uiBlocker.gameObject);
        }
    }
}
