/*
 * Ties a fixed list of RadioButtons into a single choice. Each button gets its list index, a press
 * moves the selection and raises OnSelectedButton with that index, and OnDestroy detaches every
 * button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RadioButtonGroup : MonoBehaviour
{
    [SerializeField]
    private List<RadioButton> _buttons;

    public Action<int> OnSelectedButton;

    /// <summary>
    /// Starts at 0, so the first SetButtonPressed deselects button 0 before selecting the new one.
    /// </summary>
    private int _currentButton;

    private void Awake()
    {
        for (int i = 0; i < _buttons.Count; i++)
        {
            _buttons[i].Init(i);
            _buttons[i].OnButtonPressed += HandleButtonPressed;
        }
    }

    /// <summary>
    /// Callable from code to set the selection without raising OnSelectedButton.
    /// </summary>
    public void SetButtonPressed(int pButtonIndex)
    {
        _buttons[_currentButton].SetNotSelected();
        _buttons[pButtonIndex].SetSelected();
        _currentButton = pButtonIndex;
    }

    private void HandleButtonPressed(int pButtonIndex)
    {
        SetButtonPressed(pButtonIndex);

        if (OnSelectedButton != null)
        {
            OnSelectedButton(pButtonIndex);
        }
    }

    private void OnDestroy()
    {
        for (int i = 0; i < _buttons.Count; i++)
        {
            _buttons[i].Close();
            _buttons[i].OnButtonPressed -= HandleButtonPressed;
        }
    }
}
