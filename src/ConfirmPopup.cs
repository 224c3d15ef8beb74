/*
 * Shows a menu with OK and Cancel buttons. Either click removes both buttons' listeners and tweens
 * the menu out. Only after that tween finishes is OnConfirm told true for OK or false for Cancel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ConfirmPopup : MonoBehaviour
{
    [SerializeField]
    private MenuTweener _menuTweener;
    [SerializeField]
    private Button _okButton;
    [SerializeField]
    private Button _cancelButton;

    public Action<bool> OnConfirm;

    private void Show()
    {
        _menuTweener.TweenIn();

        _okButton.onClick.AddListener(HandleOkClicked);
        _cancelButton.onClick.AddListener(HandleCancelClicked);
    }

    private void Hide(bool pConfirm)
    {
        // Listeners are removed before the tween starts, so a second click during the tween-out
        // cannot start another Hide.
        _okButton.onClick.RemoveAllListeners();
        _cancelButton.onClick.RemoveAllListeners();
        _menuTweener.TweenOut(() =>
        {
            if (OnConfirm != null)
                OnConfirm.Invoke(pConfirm);
        });
    }

    private void HandleCancelClicked()
    {
        Hide(false);
    }

    private void HandleOkClicked()
    {
        Hide(true);
    }
}
