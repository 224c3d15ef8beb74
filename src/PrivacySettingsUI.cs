/*
 * Shows a privacy settings screen that can be left by its back button or the escape key. Hide
 * stops listening for escape, raises OnBackClicked and deactivates the object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PrivacySettingsUI : MonoBehaviour
{
    [SerializeField] private Button _backButton = null;

    [SerializeField] private List<LanguageButton> _buttons = null;

    public Action OnBackClicked;

    private void Start()
    {
        _backButton.onClick.AddListener(HandleBackClicked);
    }

    /// <summary>
    /// Raises OnBackClicked on every call, including a call made while the screen is already
    /// hidden.
    /// </summary>
    public void Hide()
    {
        ApplicationEvents.instance.OnEscapePressed -= HandleEscapePressed;

        if (OnBackClicked != null)
        {
            OnBackClicked();
        }

        gameObject.SetActive(false);
    }

    private void HandleEscapePressed()
    {
        Hide();
    }

    public void Show()
    {
        ApplicationEvents.instance.OnEscapePressed += HandleEscapePressed;

        gameObject.SetActive(true);
    }

    private void HandleBackClicked()
    {
        Hide();
    }
}
