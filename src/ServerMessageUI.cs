/*
 * Shows a server message popup with an action button and a close button. Show starts listening for
 * escape and tweens the popup and background in. The action and close paths and ForceHide each
 * stop listening, tween both out and hide the canvas when the popup's tween ends. The action and
 * close paths raise their own callback at once, before the tween finishes, while ForceHide raises
 * none.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ServerMessageUI : CanvasUI
{
    [SerializeField] private Button _acceptButton = null;
    [SerializeField] private Button _closeButton = null;

    [SerializeField] private MenuTweener _popupUITweener = null;
    [SerializeField] private MenuTweener _backgroundTweener = null;

    [HideInInspector] public int serverMessageID = -1;
    [HideInInspector] public bool alwaysShow;
    [HideInInspector] public string serverMessageTitle;

    public Action OnCloseButtonClicked;
    public Action OnActionButtonClicked;
    
    private void Start()
    {
        _closeButton.onClick.AddListener(HandleCloseButtonClicked);
        _acceptButton.onClick.AddListener(HandleActionButtonClicked);
    }

    private void HandleActionButtonClicked()
    {
        ApplicationEvents.instance.OnEscapePressed -= HandleEscapePressed;
        _popupUITweener.TweenOut(HandleTweenOutComplete);
        _backgroundTweener.TweenOut();

        // Runs right after the tweens start, not after the popup is hidden.
        if (OnActionButtonClicked != null)
            OnActionButtonClicked();
    }

    private void HandleCloseButtonClicked()
    {
        CloseWithNoFurtherAction();
    }


    /// <summary>
    /// Shared by the close button and escape, so both raise OnCloseButtonClicked.
    /// </summary>
    private void CloseWithNoFurtherAction()
    {
        ApplicationEvents.instance.OnEscapePressed -= HandleEscapePressed;
        _popupUITweener.TweenOut(HandleTweenOutComplete);
        _backgroundTweener.TweenOut();

        if (OnCloseButtonClicked != null)
            OnCloseButtonClicked();
    }

    public override void Show()
    {
        ApplicationEvents.instance.OnEscapePressed += HandleEscapePressed;

        base.Show();

        _popupUITweener.TweenIn();
        _backgroundTweener.TweenIn();
    }

    private void HandleEscapePressed()
    {
        ApplicationEvents.instance.OnEscapePressed -= HandleEscapePressed;
        CloseWithNoFurtherAction();
    }

    /// <summary>
    /// Closes the popup the same way without raising either callback.
    /// </summary>
    public void ForceHide()
    {
        ApplicationEvents.instance.OnEscapePressed -= HandleEscapePressed;
        _popupUITweener.TweenOut(HandleTweenOutComplete);
        _backgroundTweener.TweenOut();
    }

    private void HandleTweenOutComplete()
    {
        Hide();
    }
}
