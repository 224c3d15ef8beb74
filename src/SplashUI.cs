/*
 * Runs the splash menu: the start, customize, gift and logo buttons and an escape key that quits
 * the app. Show resets the logo click count and shows the canvas. A 1 s delayed coroutine then
 * marks the menu visible and tweens the menu in, along with the gift button if any gifts are
 * pending. SetGifts and the coroutine share _unopenedGifts and _isVisible, so the gift button
 * appears either right away or once the delay ends. Hide snaps every tween out and clears both
 * fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SplashUI : CanvasUI
{
    public Action OnStart;
    public Action OnCustomize;
    public Action OnGift;
    public Action OnTemp;
    /// <summary>
    /// Raised on the second logo click. Afterwards the logo's listeners are gone, so later clicks
    /// raise nothing, even after Show resets the count.
    /// </summary>
    public Action OnLogoClickedTwice;

    [SerializeField] private Button _startButton = null;
    [SerializeField] private Button _customizeButton = null;
    [SerializeField] private Button _logoButton = null;

    [SerializeField] private List<MenuTweener> _menuTweeners = null;

    [Header("Gift button")]
    [SerializeField] private Text _giftButtonText = null;
    [SerializeField] private MenuTweener _giftButtonMenuTweener = null;
    [SerializeField] private Button _giftButton = null;

    private int _timesClickedLogo;

    /// <summary>
    /// Keeps the largest count reported since the last Hide.
    /// </summary>
    private int _unopenedGifts;

    /// <summary>
    /// Stays false until the delayed show finishes, which keeps the gift button from tweening in
    /// before the menu does.
    /// </summary>
    private bool _isVisible;

    private void Start()
    {
        _startButton.onClick.AddListener(HandleStartButtonClicked);
        _customizeButton.onClick.AddListener(HandleCustomizeButtonClicked);
        _giftButton.onClick.AddListener(HandleGiftButtonClicked);
        _logoButton.onClick.AddListener(HandleLogoButtonClicked);
    }

    private void HandleLogoButtonClicked()
    {
        _timesClickedLogo++;

        if (_timesClickedLogo == 2)
        {
            // Removing every listener means the count stops at 2 and the event fires only once.
            _logoButton.onClick.RemoveAllListeners();

            if (OnLogoClickedTwice != null)
            {
                OnLogoClickedTwice();
            }
        }
    }

    private void HandleGiftButtonClicked()
    {
        if(OnGift != null)
        {
            OnGift();
        }
    }

    private void HandleTempButtonClicked()
    {
        if (OnTemp != null)
        {
            OnTemp();
        }
    }

    public override void Show()
    {
        ApplicationEvents.instance.OnEscapePressed += HandleEscapePressed;

        _timesClickedLogo = 0;
        StartCoroutine(DelayedShow());

        base.Show();
    }

    public void SetGifts(int pGifts)
    {
        // The count never goes down while shown. For example, SetGifts(3) and then SetGifts(1)
        // still shows 3, and only Hide resets it to 0.
        _unopenedGifts = Mathf.Max(_unopenedGifts, pGifts);

        // Before the menu is visible, the count is only stored, and DelayedShow shows it when the
        // delay ends.
        if (_isVisible && _unopenedGifts > 0)
        {
            _giftButtonText.text = _unopenedGifts.ToString();
            _giftButtonMenuTweener.TweenIn();
        }
    }

    private IEnumerator DelayedShow()
    {
        yield return new WaitForSeconds(1f);
        _isVisible = true;

        for (int i = 0; i < _menuTweeners.Count; i++)
        {
            MenuTweener tween = _menuTweeners[i];
            tween.TweenIn(true, null);
        }

        if(_unopenedGifts > 0)
        {
            _giftButtonText.text = _unopenedGifts.ToString();
            _giftButtonMenuTweener.TweenIn();
        }
        
    }

    public override void Hide()
    {
        ApplicationEvents.instance.OnEscapePressed -= HandleEscapePressed;

        _isVisible = false;
        // Clearing the count lets the next showing start again from the values passed to SetGifts.
        _unopenedGifts = 0;

        foreach (MenuTweener tween in _menuTweeners)
        {
            tween.SnapOut();
        }

        _giftButtonMenuTweener.SnapOut();

        base.Hide();

    }

    private void HandleCustomizeButtonClicked()
    {
        if (OnCustomize != null)
        {
            OnCustomize();
        }
    }

    private void HandleStartButtonClicked()
    {
        if (OnStart != null)
        {
            OnStart();
        }
    }

    private void HandleEscapePressed()
    {
        Debug.Log("QuitApplication!!!");
        // Escape on the splash menu quits the application.
        Application.Quit();
    }
}
