/*
 * A button that shows an enabled or a disabled image and reports each click with its current
 * state, leaving the listener to decide what a disabled click means. SetEnabled stores the state
 * and redraws. When the state is enabled, the redraw also plays particles, an elastic scale-in and
 * a sound.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

[RequireComponent(typeof(Button))]
public class LootboxButton : MonoBehaviour
{
    [SerializeField]
    private Image _enabledImage;
    [SerializeField]
    private Image _disabledImage;
    [SerializeField]
    private ParticleSystem _particleSystem;
        
    public Action<bool> OnClick;

    [SoundGroup]
    public string EnabledSound;

    private bool _isEnabled;
    private Button _button;

    #region Unity Lifecycle
    void Start()
    {
        _button = GetComponent<Button>();
        _button.onClick.AddListener(HandleClick);
        // Draws the initial state; if SetEnabled(true) already ran before Start, the enabled
        // effects play a second time here.
        UpdateIcon();
    }
    #endregion

    #region Event Handler
    private void HandleClick()
    {
        if (OnClick != null)
        {
            OnClick(_isEnabled);
        }
    }
    #endregion

    #region Private Helpers
    private void UpdateIcon()
    {
        _enabledImage.gameObject.SetActive(_isEnabled);
        _disabledImage.gameObject.SetActive(!_isEnabled);

        // The effects play on every SetEnabled(true) call, not only when the state changes from
        // disabled.
        if (_isEnabled)
        {
            _particleSystem.Play();
            _enabledImage.transform.localScale = Vector3.zero;
            LeanTween.scale(_enabledImage.gameObject, Vector3.one, 0.85f).setEase(LeanTweenType.easeOutElastic);
            MasterAudio.PlaySound(EnabledSound);
        }
    }
    #endregion

    #region Public API
    public void SetEnabled(bool pEnabled)
    {
        _isEnabled = pEnabled;
        UpdateIcon();
    }
    #endregion
}
