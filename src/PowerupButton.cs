/*
 * A button that holds at most one powerup. SetPowerup shows the powerup's icon with a scale-in
 * tween and listens for button down. When clicking is allowed, a press raises OnTriggerPowerup and
 * then clears the powerup. _canClick is set separately by SetEnabled, SetDisabled, HideButton and
 * ShowButton, so a powerup can be visible but locked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(BetterButton))]
public class PowerupButton : MonoBehaviour
{
    [SerializeField]
    private Image _powerupImage;

    [SerializeField]
    private Color _lockedColor;

    [SerializeField]
    private float _scaleUpTime = 0.2f;

    [SerializeField]
    private LeanTweenType _scaleUpEaseType;

    [SerializeField]
    private BetterButton _button;

    public Action OnTriggerPowerup;

    private PowerupSettings _currentPowerup;
    private bool _canClick;

    public bool CanClick
    {
        get { return _canClick; }
    }

    void Start ()
    {
        ClearPowerup ();
    }

    private void HandleButtonDown()
    {
        // Presses while locked or hidden are ignored and the powerup is kept.
        if (!_canClick)
        {
            return;
        }
        if (OnTriggerPowerup != null)
        {
            OnTriggerPowerup();
        }

        // Clearing right after the trigger makes each powerup fire only once.
        ClearPowerup ();
    }

    public void ClearPowerup()
    {
        _currentPowerup = null;
        // Stops repeated SetPowerup calls from stacking handlers; removing a handler that was
        // never added has no effect.
        _button.OnButtonDown -= HandleButtonDown;
        // Cancels any running scale tween before forcing zero scale, so an unfinished scale-in
        // cannot bring the button back.
        LeanTween.cancel (_button.gameObject);
        _button.transform.localScale = Vector3.zero;
    }

    internal void SetEnabled()
    {
        _powerupImage.color = Color.white;
        _canClick = true;
    }

    internal void SetDisabled()
    {
        _canClick = false;
        _powerupImage.color = _lockedColor;
    }

    public void SetPowerup( PowerupSettings pPowerup )
    {
        ClearPowerup ();

        _currentPowerup = pPowerup;
        _powerupImage.sprite = pPowerup.PowerupIcon;

        LeanTween.scale(_button.gameObject, Vector3.one, _scaleUpTime).setEase (_scaleUpEaseType);
        _button.OnButtonDown += HandleButtonDown;
    }

    public void HideButton()
    {
        _canClick = false;
        LeanTween.scale (_button.gameObject, Vector3.zero, 0.2f);
    }

    public void ShowButton()
    {
        // Reappears only while a powerup is held; otherwise the call does nothing.
        if (_currentPowerup != null)
        {
            LeanTween.scale (_button.gameObject, Vector3.one, _scaleUpTime).setEase (_scaleUpEaseType);
            _canClick = true;
        }
    }
}
