/*
 * Tracks a UI button's press from pointer events: a held flag plus one-frame down and up flags.
 * OnButtonDown fires before the flags are set.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class BetterButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
    public Action OnButtonDown;

    private bool _downThisFrame;
    private bool _upThisFrame;
    private bool _buttonDown;

    public bool ButtonDownThisFrame { get { return _downThisFrame; } }
    public bool ButtonUpThisFrame { get { return _upThisFrame; } }
    public bool ButtonDown { get { return _buttonDown; } }
 
    public void OnPointerDown(PointerEventData eventData) {
        if (OnButtonDown != null)
            OnButtonDown.Invoke();

        _buttonDown = true;
        _downThisFrame = true;
    }

    public void OnPointerUp(PointerEventData eventData) {
        _buttonDown = false;
        _upThisFrame = true;
    }

    /// <summary>
    /// Both one-frame flags are cleared in LateUpdate, so Update code later in the same frame can
    /// still read them before they reset.
    /// </summary>
    private void LateUpdate() {
        _downThisFrame = false;
        _upThisFrame = false;
    }
}
