/*
 * Two-icon toggle: a click flips the flag, swaps the visible icon and reports the new value.
 * SetEnabled sets the flag without raising OnClick.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class IconToggleButton : MonoBehaviour {
    [SerializeField] private Image _enabledIcon;
    [SerializeField] private Image _disabledIcon;
    private Button _button;

    public Action<bool> OnClick;

    private bool _isEnabled;

    /// <summary>
    /// Start redraws from _isEnabled, so a SetEnabled call made before Start is kept.
    /// </summary>
    private void Start() {
        _button = GetComponent<Button>();
        _button.onClick.AddListener(HandleClick);

        UpdateIcon();
    }

    private void HandleClick() {
        _isEnabled = !_isEnabled;
        UpdateIcon();
        // OnClick is invoked without a null check, so a listener has to be set before the first
        // click.
        OnClick(_isEnabled);
    }

    private void UpdateIcon() {
        _enabledIcon.gameObject.SetActive(_isEnabled);
        _disabledIcon.gameObject.SetActive(!_isEnabled);
    }

    public void SetEnabled(bool pEnabled) {
        _isEnabled = pEnabled;

        UpdateIcon();
    }
}
