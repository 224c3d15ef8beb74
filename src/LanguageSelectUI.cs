/*
 * Runs a language selection panel that closes through its back button or the escape key, notifying
 * OnBackClicked whenever it hides; Show and Hide add and remove the escape handler in pairs.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class LanguageSelectUI : MonoBehaviour
{
    [SerializeField]
    private Button _backButton;
    [SerializeField]
    private List<LanguageButton> _buttons;

    public Action OnBackClicked;

    private void Start() 
    {
        _backButton.onClick.AddListener(HandleBackClicked);

        foreach(LanguageButton button in _buttons)
        {
            button.OnButtonPressed += HandleClicked;
        }
    }

    public void Hide()
    {
        // Removing the handler stops escape from calling Hide again while the panel is inactive.
        ApplicationEvents.instance.OnEscapePressed -= HandleEscapePressed;

        // Runs on every Hide, whether it came from escape or the back button.
        if(OnBackClicked != null)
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

    /// <summary>
    /// Any one button press makes every listed button update its state.
    /// </summary>
    private void HandleClicked()
    {
        foreach(LanguageButton button in _buttons)
        {
            button.UpdateButtonState();
        }
    }
}
