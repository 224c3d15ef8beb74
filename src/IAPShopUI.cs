/*
 * A purchase screen that offers three products through SelletecIAP: premium, ad removal and rare
 * items. Init hooks up the buttons and sets their labels, and Show refreshes the labels and
 * purchased states each time the screen opens. A buy click subscribes to the purchase-complete
 * event, covers the screen with a blocker instance and starts the store purchase. When the
 * purchase completes, whatever the result, the buttons are refreshed, the blocker is removed and
 * the shop hides. Hide raises OnClosed, so the close button, escape and purchase completion all
 * notify the owner.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class IAPShopUI : CanvasUI {

    public enum PackageShopStyle {
        ShopA,
        ShopB
    }

    public enum PremiumType {
        Premiumbox,
        SelletecSaves,
        NoCommercial,
        Levels,
        GoldSelletec
    }

    [SerializeField]
    GameObject _uiBlockerPrefab = null;
    [SerializeField]
    Button _disableAdsButton = null;
    [SerializeField]
    Button _rareItemsButton = null;
    [SerializeField]
    Button _premiumButton = null;
    [SerializeField]
    Button _closeButton = null;
    [Header("Tweeners")]
    [SerializeField]
    MenuTweener _panelTweener = null;
    [SerializeField]
    MenuTweener _backgroundTweener = null;

    SelletecIAP _iap = null;
    GameData _gameData = null;
    GameObject _uiBlocker = null;

    public Action OnClosed = null;
    public Action OnDisableAds = null;

    public void Init(SelletecIAP iap, GameData gameData) {
        _iap = iap;
        _gameData = gameData;
        InitBuyRemoveAds();
        InitBuyPremium();
        InitBuyRareItems();
        UpdateButtonStates();
        _closeButton.onClick.AddListener(HandleCloseButtonClicked);
    }

	/// <summary>
	/// Labels are reset first, and then each purchased item overwrites its own term; in the other
	/// order the refresh would put the buy term back. A premium payment model disables both the
	/// ad-removal and rare-items buttons even if neither package was bought. The premium button is
	/// not disabled here.
	/// </summary>
	private void UpdateButtonStates() {
        RefreshButtonText();
        if (_gameData.ApplicationData.GetPurchasedPackages().Contains(Packages.DisableAds) || _gameData.ApplicationData.GetPaymentModel() == PaymentModel.Premium) {
            DisableRemoveAdsButton();
        }
        if (_gameData.ApplicationData.GetPurchasedPackages().Contains(Packages.UnlockSave) || _gameData.ApplicationData.GetPaymentModel() == PaymentModel.Premium) {
            DisableRareItemsButton();
        }
    }

    void HandleCloseButtonClicked() {
        CloseWithNoFurtherAction();
    }

    /// <summary>
    /// The escape handler is added on every Show and removed on every Hide, so the two calls need
    /// to stay paired.
    /// </summary>
    public override void Show() {
        ApplicationEvents.instance.OnEscapePressed += HandleEscapePressed;
        UpdateButtonStates();
        base.Show();
        _panelTweener.TweenIn();
        _backgroundTweener.TweenIn();
    }

    /// <summary>
    /// Hide snaps the panels out. The close button instead tweens the panel out and calls Hide when
    /// the tween finishes.
    /// </summary>
    public override void Hide() {
        ApplicationEvents.instance.OnEscapePressed -= HandleEscapePressed;
        _panelTweener.SnapOut();
        _backgroundTweener.SnapOut();
        if (OnClosed != null) { OnClosed(); }
        base.Hide();
    }

    void HandleEscapePressed() {
        Hide();
    }

    void HandleNotNow() {
        Hide();
    }

    void RefreshButtonText() {
        RefreshPremiumButtonText();
        RefreshDisableAdsButtonText();
        RefreshRareItemsButtonText();
    }

    /// <summary>
    /// The button first gets its localized term. If the store has no localized price yet (null),
    /// the price text is not written.
    /// </summary>
    void RefreshPremiumButtonText() {
        _premiumButton.GetComponentInChildren<I2.Loc.Localize>().SetTerm("iap.buyPremium");
        if (_iap.LocalizedPricePremium != null) {
            _premiumButton.GetComponentInChildren<Text>().text = _iap.LocalizedPricePremium;
        }
    }

    void RefreshDisableAdsButtonText() {
        _disableAdsButton.GetComponentInChildren<I2.Loc.Localize>().SetTerm("iap.disableAds");
        if (_iap.LocalizedPriceRemoveAds != null) {
            _disableAdsButton.GetComponentInChildren<Text>().text = _iap.LocalizedPriceRemoveAds;
        }
    }

    void RefreshRareItemsButtonText() {
        _rareItemsButton.GetComponentInChildren<I2.Loc.Localize>().SetTerm("iap.rareItems");
        if (_iap.LocalizedPriceRareItems != null) {
            _rareItemsButton.GetComponentInChildren<Text>().text = _iap.LocalizedPriceRareItems;
        }
    }

    void InitBuyPremium() {
        _premiumButton.onClick.AddListener(HandleBuyPremium);
    }
    
    void InitBuyRemoveAds() {
        _disableAdsButton.onClick.AddListener(HandleBuyRemoveAds);
    }

    void InitBuyRareItems() {
        _rareItemsButton.onClick.AddListener(HandleBuyRareItems);
    }

    /// <summary>
    /// Each click subscribes the handler again, so HandlePurchaseComplete has to remove it on
    /// completion, which it does.
    /// </summary>
    void HandleBuyPremium() {
        _iap.OnPurchaseComplete += HandlePurchaseComplete;
        ShowUIBlocker();
        _iap.BuyPremium();
    }

    void HandleBuyRemoveAds() {
        _iap.OnPurchaseComplete += HandlePurchaseComplete;
        ShowUIBlocker();
        _iap.BuyRemoveAds();
    }

    void HandleBuyRareItems() {
        _iap.OnPurchaseComplete += HandlePurchaseComplete;
        ShowUIBlocker();
        _iap.BuyOpenBoxes();
    }

	void DisableRemoveAdsButton()
	{
        _disableAdsButton.GetComponentInChildren<I2.Loc.Localize>().SetTerm("freeinsale.purchased");
        _disableAdsButton.interactable = false;
    }

    void DisableRareItemsButton()
    {
        _rareItemsButton.GetComponentInChildren<I2.Loc.Localize>().SetTerm("freeinsale.purchased");
        _rareItemsButton.interactable = false;
    }

    /// <summary>
    /// This runs for any PurchaseResult, success or failure; neither the result nor the identifier
    /// is inspected.
    /// </summary>
    void HandlePurchaseComplete(PurchaseResult pResult, string pIdentifier) {
        UpdateButtonStates();
        _iap.OnPurchaseComplete -= HandlePurchaseComplete;
        HideUIBLocker();
        Hide();
    }

    /// <summary>
    /// The blocker is a fresh instance parented to this canvas through SetParentAtZero and stays
    /// there while the store call is pending.
    /// </summary>
    void ShowUIBlocker() {
        _uiBlocker  = Instantiate(_uiBlockerPrefab);
        _uiBlocker.transform.SetParentAtZero(transform);
    }

    void HideUIBLocker() {
        if (_uiBlocker != null) {
            Destroy(_uiBlocker.gameObject);
        }
    }

    /// <summary>
    /// Hide runs as the completion callback of the panel tween, so OnClosed fires only after the
    /// panel has tweened out.
    /// </summary>
    void CloseWithNoFurtherAction() {
        _panelTweener.TweenOut(Hide);
        _backgroundTweener.TweenOut();
    }
}
