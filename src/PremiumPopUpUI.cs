/*
 * Shows a premium offer panel with "not now" and "buy" buttons and an escape-key close. Init links
 * the purchase service and the button handlers. Show opens the panel on the scroll page given by
 * the requested type. A purchase puts an input blocker over the panel and waits for the service's
 * completion event. That event, whatever its result, removes the blocker and hides the panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PremiumPopUpUI : CanvasUI
{
    public enum PremiumType
    {
        /// <summary>
        /// Show casts these values to scroll pages, so their order matters: Premiumbox is page 0
        /// and GoldSelletec is page 4.
        /// </summary>
        Premiumbox, SelletecSaves, NoCommercial, Levels, GoldSelletec
    }

    public Action OnClosed;

    [Header("Not Now button")]
    [SerializeField] private Button _notNowButton = null;

    [Header("Buy button")]
    [SerializeField] private Button _buyButton = null;

    [SerializeField] private Transform _uiBlockerPrefab = null;

    [Header("Tweeners")]
    [SerializeField] private MenuTweener _buttonPanelMenuTweener = null;
    
    private Transform _uiBlocker;
    private SelletecIAP _iap;

    /// <summary>
    /// Each call adds another pair of button listeners, so Init runs once per instance.
    /// </summary>
    internal void Init(SelletecIAP pIAP)
    {
        _iap = pIAP;
        _notNowButton.onClick.AddListener(HandleNotNow);
        _buyButton.onClick.AddListener(HandleBuy);
    }

    private void HandleEscapePressed()
    {
        Hide();
    }

    private void HandleNotNow()
    {
        Hide();
    }

    private void HandleBuy()
    {
        // The handler is subscribed before the purchase starts so that a completion raised during
        // BuyPremium is still received.
        _iap.OnPurchaseComplete += HandlePurchaseComplete;
        ShowUIBlocker();

        _iap.BuyPremium();
    }

    private void HandlePurchaseComplete(PurchaseResult pResult, string pIdentifier)
    {
        // Unsubscribing here keeps a later purchase from running this handler again.
        _iap.OnPurchaseComplete -= HandlePurchaseComplete;

        HideUIBLocker();

        Hide();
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

    public override void Hide()
    {
        ApplicationEvents.instance.OnEscapePressed -= HandleEscapePressed;

        _buttonPanelMenuTweener.TweenOut(true, null);

        if (OnClosed != null)
        {
            OnClosed();
        }

        base.Hide();
    }

    public void Show(PremiumType startAtPackshot = PremiumType.GoldSelletec)
    {
        base.Show();
        ApplicationEvents.instance.OnEscapePressed += HandleEscapePressed;

        GetComponentInChildren<ScrollSnapRect>().startingPage = (int)startAtPackshot;

        // Start is called again so the scroll rect jumps to the newly set starting page.
        GetComponentInChildren<ScrollSnapRect>().Start();
        _buttonPanelMenuTweener.TweenIn(true, null);
    }
}
