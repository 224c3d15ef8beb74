/*
 * Saves the active character set when pressed and dims the button to quarter alpha once that set
 * is saved. Init supplies the data and draws the initial state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class SaveSetButton : MonoBehaviour
{
    public Action OnClick;

    [SerializeField]
    private Image _background;
    [SerializeField]
    private Image _icon;
    [SerializeField]
    private Button _button;

    private GameData _gameData;

    public void Init(GameData pGameData)
    {
        _gameData = pGameData;
        _button.onClick.AddListener(HandleClick);
        UpdateButton();
    }

    private void HandleClick()
    {
        // A set that is already saved is ignored, so no duplicate is stored.
        if (_gameData.SetData.IsActiveCharacterSaved())
        {
            return;
        }

        bool newSetWasStored = _gameData.SetData.StoreSet(_gameData.SetData.GetActiveSet());
        UpdateButton();

        // OnClick fires only when StoreSet reports that a new set was stored.
        if (newSetWasStored && OnClick != null)
        {
            OnClick();
        }
    }

    public void UpdateButton()
    {
        // Only alpha changes; the background's colour, for example alpha 1 unsaved or 0.25 saved,
        // is also copied onto the icon.
        Color originalColor = _background.color;
        if (!_gameData.SetData.IsActiveCharacterSaved())
        {
            originalColor.a = 1;
        }
        else
        {
            originalColor.a = 0.25f;
        }

        _background.color = originalColor;
        _icon.color = originalColor;
    }
}
