/*
 * A button that switches between an enabled and a disabled look and passes clicks to
 * OnButtonPressed only while enabled. SetEnabled adds the click listener and SetDisabled removes
 * it along with every other one.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class TextToggleButton : MonoBehaviour
{
    [Header("Button references")]
    [SerializeField]
    private Image _buttonBackgroundImage;
    [SerializeField]
    private Text _text;
    [SerializeField]
    private Button _button;
    [Header("Button state")]
    [SerializeField]
    private Sprite _enabledSprite;
    [SerializeField]
    private Sprite _disabledSprite;
    [SerializeField]
    private Color _enabledColor;
    [SerializeField]
    private Color _disabledColor;

    public System.Action OnButtonPressed;

    public void SetEnabled()
    {
        // Call SetDisabled between SetEnabled calls, because each call adds another listener, and
        // two in a row would raise OnButtonPressed twice per click.
        _button.onClick.AddListener(HandleButtonClick);
        SetButtonGraphics(true);
    }

    public void SetDisabled()
    {
        // Removes every listener added from code on this button, not only HandleButtonClick.
        _button.onClick.RemoveAllListeners();
        SetButtonGraphics(false);
    }

    private void SetButtonGraphics(bool pSelected)
    {
        if (pSelected)
        {
            _buttonBackgroundImage.sprite = _enabledSprite;
            _text.color = _enabledColor;
        }
        else
        {
            _buttonBackgroundImage.sprite = _disabledSprite;
            _text.color = _disabledColor;
        }
    }

    private void HandleButtonClick()
    {
        if (OnButtonPressed != null)
        {
            OnButtonPressed();
        }
    }
}
