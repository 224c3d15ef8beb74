/*
 * A tutorial popup with two buttons. Init wires the buttons, and Show tweens the popup in and
 * listens for escape. Escape, OK and "understand" all release escape and tween out, then hide the
 * popup and raise OnEndTutPopState. Only "understand" also raises OnUnderstandButtonClicked,
 * before the tween starts.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class TutorialPopupUI : CanvasUI {
    [Header("Button bar")] 
    [SerializeField] Button _understandButton                = null;
    [SerializeField] Button _okButton                        = null;

    [Header("Tweens")]
    [SerializeField] MenuTweener _tutPopUITweener            = null;

    public Action OnUnderstandButtonClicked                  = null;
    public Action OnEndTutPopState                           = null;

    /// <summary>
    /// Call this once; adding the listeners again would run each click handler twice.
    /// </summary>
    internal void Init() {
        _okButton.onClick.AddListener(HandleOkButtonClicked);
        _understandButton.onClick.AddListener(HandleUnderstandButtonClicked);
    }

    public override void Show() {
        ApplicationEvents.instance.OnEscapePressed += HandleEscapePressed;
        base.Show();
        _tutPopUITweener.TweenIn();
    }

    /// <summary>
    /// Unsubscribing first means a second escape press during the tween-out does nothing.
    /// </summary>
    void HandleEscapePressed() {
        ApplicationEvents.instance.OnEscapePressed -= HandleEscapePressed;
        _tutPopUITweener.TweenOut(HandleTweenOutComplete);
    }

    void HandleUnderstandButtonClicked() {
        ApplicationEvents.instance.OnEscapePressed -= HandleEscapePressed;
        if (OnUnderstandButtonClicked != null) {
            OnUnderstandButtonClicked();
        }
        _tutPopUITweener.TweenOut(HandleTweenOutComplete);
    }

    void HandleOkButtonClicked() {
        ApplicationEvents.instance.OnEscapePressed -= HandleEscapePressed;
        _tutPopUITweener.TweenOut(HandleTweenOutComplete);
    }

    void HandleTweenOutComplete()
    {
        Hide();
        OnEndTutPopState();
    }

}
