/*
 * One of three clickable loot boxes, each holding an item and drawn as a regular or premium box.
 * SetItem resets the box and chooses which model and chains show, and clicks count only after the
 * owning scene sets CanClick. A premium box clicked by a non-premium user raises OnClickedPremium.
 * A counted click that reaches _clicksRequired opens the box, raises OnBoxOpened with the box, and
 * plays the matching sound and explosion.
 */
using DarkTonic.MasterAudio;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CoinLootBox : MonoBehaviour
{
    public CharacterCustomizationItem Item { get; private set; }

    [SerializeField]
    private Animator _animator;

    [SerializeField]
    private GameObject _regularBox;

    [SerializeField]
    private GameObject _premiumBox;

    [SerializeField]
    private List<GameObject> _premiumChains;

    [SerializeField]
    private Animator _premiumExplosionAnimator;

    [SerializeField]
    private Animator _regularExplosionAnimator;

    public Action<CoinLootBox> OnBoxOpened;
    public Action OnClickedPremium;
    public bool CanClick;
    private int _currentClicks;
    private bool _isPremium;
    private bool _userIsPremium;
    private int _clicksRequired = 1;

    private void Awake()
    {
        // The box starts hidden; nothing in this class shows it again.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Clears clicks, flags, models, chains and explosions so a reused box starts unopened and
    /// unclickable; SetItem runs this before applying new values.
    /// </summary>
    private void Reset()
    {
        _premiumExplosionAnimator.gameObject.SetActive(false);
        _regularExplosionAnimator.gameObject.SetActive(false);
        _currentClicks = 0;
        _isPremium = false;
        _userIsPremium = false;
        CanClick = false;
        _regularBox.SetActive(false);
        _premiumBox.SetActive(false);
        foreach (var chain in _premiumChains)
        {
            chain.SetActive(false);
        }
    }

    /// <summary>
    /// Exactly one model shows, chosen by the box flag. The chains follow only the user flag and
    /// show whenever the user is not premium.
    /// </summary>
    internal void SetItem(CharacterCustomizationItem pItem, bool pIsPremium, bool pUserIsPremium)
    {
        Reset();
        Item = pItem;
        _isPremium = pIsPremium;
        _userIsPremium = pUserIsPremium;
        _regularBox.SetActive(!pIsPremium);
        _premiumBox.SetActive(pIsPremium);
        foreach (var chain in _premiumChains)
        {
            chain.SetActive(!pUserIsPremium);
        }
    }

    [SoundGroup]
    public string _landing;
    [SoundGroup]
    public string _clickAudioPremium;
    [SoundGroup]
    public string _clickAudioRegular;
    [SoundGroup]
    public string _breakAudioPremium;
    [SoundGroup]
    public string _breakAudioRegular;
    [SoundGroup]
    public string _breakAudioSwosh;

    /// <summary>
    /// Unity calls this on a click over the box's collider; nothing happens until CanClick is set.
    /// </summary>
    private void OnMouseDown()
    {
        if (!CanClick)
        {
            return;
        }

        // A locked box plays its click sound and reports the attempt, but it never counts the
        // click, so it cannot open.
        if (_isPremium && !_userIsPremium)
        {
            MasterAudio.PlaySound(_clickAudioPremium);

            Debug.LogWarning("Tried to click premium box but user is not premium person");

            if (OnClickedPremium != null)
            {
                OnClickedPremium();
            }
            return;
        }

        _currentClicks++;
        // With _clicksRequired at 1, the first counted click opens the box. The test is equality,
        // so later clicks would shake the box unless CanClick is cleared, which CoinLootScene does
        // from inside OnBoxOpened.
        if (_currentClicks == _clicksRequired)
        {
            OpenBox();
        }
        else
        {
            _animator.SetTrigger("Shake");
            if (_isPremium)
            {
                MasterAudio.PlaySound(_clickAudioPremium);
            }
            if (!_isPremium)
            {
                MasterAudio.PlaySound(_clickAudioRegular);
            }
        }
    }

    /// <summary>
    /// Subscribers run before any effect, while the box model is still visible. Each branch then
    /// plays its break sounds, activates its explosion object, sets Explode on its animator and
    /// hides its model.
    /// </summary>
    private void OpenBox()
    {
        if (OnBoxOpened != null)
        {
            OnBoxOpened(this);
        }

        if (_isPremium)
        {
            MasterAudio.PlaySound(_breakAudioPremium);
            MasterAudio.PlaySound(_breakAudioSwosh);

            _premiumExplosionAnimator.gameObject.SetActive(true);
            _regularExplosionAnimator.SetBool("Explode", false);
            _premiumExplosionAnimator.SetBool("Explode", true);
            _premiumBox.SetActive(false);
        }
        else
        {
            MasterAudio.PlaySound(_breakAudioRegular);
            MasterAudio.PlaySound(_breakAudioSwosh);

            _regularExplosionAnimator.gameObject.SetActive(true);
            _regularExplosionAnimator.SetBool("Explode", false);
            _regularExplosionAnimator.SetBool("Explode", true);
            _regularBox.SetActive(false);
        }


        return;
    }
}
