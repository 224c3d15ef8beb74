/*
 * Puts a popup over the pause screen. Show hides any PauseUI in the scene, wires the button and
 * the escape event, and tweens the popup and its background in. The button and escape both lead to
 * Hide, which shows the pause screen again, unsubscribes both handlers and tweens both layers out.
 * When the popup tween ends, Hide calls OnFinished and destroys the popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class EndlessModePopup : MonoBehaviour
{
    [SerializeField]
    private MenuTweener _endlessModeBackgroundTweener;
    [SerializeField]
    private MenuTweener _endlessModeTweener;
    [SerializeField]
    private Button _endlessModeButton;

    public Action OnFinished;

    private PauseUI _pauseUI;

    public void Show()
    {
        // The found PauseUI is kept so that Hide restores the same instance, and only if one
        // existed.
        _pauseUI = FindObjectOfType<PauseUI>();
        if (_pauseUI != null)
        {
            _pauseUI.Hide();
        }

        _endlessModeButton.onClick.AddListener(HandleEndlessModeButtonClicked);

        _endlessModeTweener.TweenIn(true, null);
        _endlessModeBackgroundTweener.TweenIn(true, null);

        ApplicationEvents.instance.OnEscapePressed += HandleEscapePressed;
    }

    private void HandleEscapePressed()
    {
        Hide();
    }

    private void HandleEndlessModeButtonClicked()
    {
        Hide();
    }

    private void Hide()
    {
        if (_pauseUI != null)
        {
            _pauseUI.Show();
        }

        ApplicationEvents.instance.OnEscapePressed -= HandleEscapePressed;
        _endlessModeButton.onClick.RemoveListener(HandleEndlessModeButtonClicked);

        // OnFinished is called without a null check, so it must be assigned before Hide runs. Only
        // this tween's completion destroys the object; the background tween runs alongside it.
        _endlessModeTweener.TweenOut(true, () => { OnFinished(); Destroy(gameObject); });
        _endlessModeBackgroundTweener.TweenOut(true);
    }

}
