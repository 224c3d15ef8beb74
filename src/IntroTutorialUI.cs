/*
 * Forwards presses of an animated hand button as OnAnimatedHandClicked, and listens only between
 * Show and Hide.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class IntroTutorialUI : CanvasUI {

    [SerializeField] BetterButton _animatedHandButton               = null;

    public Action OnAnimatedHandClicked                             = null;    

    /// <summary>
    /// The handler is subscribed here and removed in Hide, so a hidden canvas does not raise the
    /// event.
    /// </summary>
    public override void Show() {
        _animatedHandButton.OnButtonDown += HandleAnimatedHandButtonDown;
        base.Show();
    }

    public override void Hide() {
        _animatedHandButton.OnButtonDown -= HandleAnimatedHandButtonDown;
        base.Hide();
    }

    void HandleAnimatedHandButtonDown() {
        if (OnAnimatedHandClicked != null) {
            OnAnimatedHandClicked();
        }
    }
}
