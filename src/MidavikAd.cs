/*
 * Base for the in-game promo ads. On Start it tweens the ad in, hooks the close, OK and escape
 * inputs, and may show a bottom banner through AdProvider. Every exit goes through Close, which
 * reports the chosen close type once and destroys the ad. Destroying the ad hides the banner
 * again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MidavikAd : MonoBehaviour
{
    public Action<MidavikAdCloseType> OnClose;
    /// <summary>
    /// Close type reported when the OK button is pressed, set per ad.
    /// </summary>
    public MidavikAdCloseType OkButtonAction;
    [SerializeField] private bool _showBanner;
    [SerializeField] private Button _closeButton;
    [SerializeField] private Button _okButton;

    [SerializeField] private List<MenuTweener> _menuTweeners;

    private void Start()
    {
        ApplicationEvents.instance.OnEscapePressed += HandleEscapePressed;
        // Without an ad provider, the ad deactivates itself before any tweens, listeners or banner
        // are set up.
        if (AdProvider.instance == null)
        {
            Debug.LogError("Missing AdProvider!");
            ApplicationEvents.instance.OnEscapePressed -= HandleEscapePressed;
            gameObject.SetActive(false);

            return;
        }

        foreach (var menuTweener in _menuTweeners)
        {
            menuTweener.TweenIn();
        }

        if (_closeButton != null)
        {
            _closeButton.onClick.AddListener(HandleCloseButtonClicked);
        }

        if (_okButton != null)
        {
            _okButton.onClick.AddListener(HandleOkButtonClicked);
        }

        if(_showBanner)
        {
            AdProvider.instance.ShowBannerAdBottom();
        }
    }

    private void HandleEscapePressed()
    {
        Close(MidavikAdCloseType.Close);
    }

    private void HandleOkButtonClicked()
    {
        Close(OkButtonAction);
    }

    private void HandleCloseButtonClicked()
    {
        Close(MidavikAdCloseType.Close);
    }

    private void OnDestroy()
    {
        if (_showBanner && AdProvider.instance != null)
        {
            AdProvider.instance.HideBannerAd();
        }
    }

    protected void Close(MidavikAdCloseType pCloseType)
    {
        ApplicationEvents.instance.OnEscapePressed -= HandleEscapePressed;
        if (OnClose != null)
        {
            OnClose(pCloseType);
        }

        // Clearing the delegate ensures listeners hear only one close.
        OnClose = null;
        Destroy(gameObject);
    }
}
