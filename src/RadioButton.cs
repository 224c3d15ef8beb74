/*
 * One member of a radio group. Init records the button's index and hooks the click. A click is
 * ignored while the button is selected and otherwise reported through OnButtonPressed. Selection
 * state and graphics change only through SetSelected and SetNotSelected from outside, so a click
 * does not alter the look until the owner responds.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(UnityEngine.UI.Button))]
public class RadioButton : MonoBehaviour
{
    [Header("Button references")]
    [SerializeField]
    private Image _buttonBackgroundImage;
    [SerializeField]
    private Image _buttonIconImage;
    [Header("Button state images")]
    [SerializeField]
    private Sprite _buttonSelectedBackgroundSprite;
    [SerializeField]
    private Sprite _buttonDeselectedBackgroundSprite;
    [SerializeField]
    private Sprite _buttonSelectedIconSprite;
    [SerializeField]
    private Sprite _buttonDeselectedIconSprite;

    public Action<int> OnButtonPressed;

    private int _buttonIndex;
    private bool _buttonSelected;
    private Button _button;

    public void Init(int pButtonIndex)
    {
        _buttonIndex = pButtonIndex;
        _buttonSelected = false;
        _button = GetComponent<Button>();
        _button.onClick.AddListener(HandleButtonClick);
    }

    public void SetSelected()
    {
        _buttonSelected = true;
        SetButtonGraphics(_buttonSelected);
    }

    public void SetNotSelected()
    {
        _buttonSelected = false;
        SetButtonGraphics(_buttonSelected);
    }

    /// <summary>
    /// Swaps the background and icon sprites together, so the two always show the same state.
    /// </summary>
    private void SetButtonGraphics(bool pSelected)
    {
        if (pSelected)
        {
            _buttonBackgroundImage.sprite = _buttonSelectedBackgroundSprite;
            _buttonIconImage.sprite = _buttonSelectedIconSprite;
        }
        else
        {
            _buttonBackgroundImage.sprite = _buttonDeselectedBackgroundSprite;
            _buttonIconImage.sprite = _buttonDeselectedIconSprite;
        }
    }

    private void HandleButtonClick()
    {
        // Clicking the selected button does nothing, so the owner is not asked to reselect it.
        if (_buttonSelected)
        {
            return;
        }
        if (OnButtonPressed != null)
        {
            OnButtonPressed(_buttonIndex);
        }
    }

    internal void Close()
    {
        // Removes only the listener added in Init; Init must have run, or _button is still null.
        _button.onClick.RemoveListener(HandleButtonClick);
    }
}
