/*
 * Drives one button per language code. It shows the language name from the localization manager,
 * uses the selected look when its code is current, and makes that code current when clicked.
 * OnButtonPressed fires only if the button was not already selected. The zh button hides itself at
 * Start.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class LanguageButton : MonoBehaviour {
    [SerializeField]
    private string _languageCode;
    [SerializeField]
    private Button _button;

    [Header("Button references")]
    [SerializeField]
    private Image _buttonBackgroundImage;
    [SerializeField]
    private Text _text;

    [Header("Button state images")]
    [SerializeField]
    private Sprite _buttonSelectedBackgroundSprite;
    [SerializeField]
    private Sprite _buttonDeselectedBackgroundSprite;
    [SerializeField]
    private Color _selectedColor;
    [SerializeField]
    private Color _deselectedColor;

    public Action OnButtonPressed;
    private bool _buttonSelected;

    private void Start() {
        _buttonSelected = false;
        // Uses the serialized _button reference; RequireComponent only ensures a Button exists on
        // this object.
        _button.onClick.AddListener(HandleButtonClick);        
        UpdateButtonState();

        if (_languageCode == "zh") {
            SetChinaButton();
        }
    }

    public void UpdateButtonState() {
        // The selection is read again from the localization manager on each call, so a button
        // keeps its old look after a language change until this runs on it.
        if(I2.Loc.LocalizationManager.CurrentLanguageCode == _languageCode){
            SetSelected();
        }else{
            SetNotSelected();
        }

        string language = I2.Loc.LocalizationManager.GetLanguageFromCode(_languageCode);
        _text.text = language;
    }

    private void SetSelected() {
        _buttonSelected = true;
        SetButtonGraphics(_buttonSelected);
    }

    private void SetNotSelected() {
        _buttonSelected = false;
        SetButtonGraphics(_buttonSelected);
    }

    private void SetButtonGraphics(bool pSelected) {
        if (pSelected) {
            _buttonBackgroundImage.sprite = _buttonSelectedBackgroundSprite;
            _text.color = _selectedColor;
        }
        else {
            _buttonBackgroundImage.sprite = _buttonDeselectedBackgroundSprite;
            _text.color = _deselectedColor;
        }
    }

    private void HandleButtonClick() {
        // The language is set even when already selected. Nothing here calls UpdateButtonState, so
        // _buttonSelected still holds the state from before the click, and listeners hear only of
        // real changes.
        I2.Loc.LocalizationManager.CurrentLanguageCode = _languageCode;

        if (_buttonSelected)
            return;

        if (OnButtonPressed != null)
            OnButtonPressed();
    }


    private void SetChinaButton() {
        gameObject.SetActive(false);
    }
}
