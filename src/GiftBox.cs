/*
 * A single clickable gift box holding one item. SetItem resets it to a closed, unclickable and
 * unopened state. Once the owning scene sets CanClick, the click that reaches _clicksRequired
 * activates the explosion, reports the item through OnBoxOpened, hides the box model and plays the
 * break sounds.
 */
using DarkTonic.MasterAudio;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GiftBox : MonoBehaviour
{
    public CharacterCustomizationItem Item { get; private set; }

    [SerializeField]
    private Animator _animator;

    [SerializeField]
    private Animator _explosionAnimator;

    [SerializeField]
    private GameObject _box;

    public Action<CharacterCustomizationItem> OnBoxOpened;
    public bool CanClick;
    private int _currentClicks;
    private int _clicksRequired = 1;

    private void Awake()
    {
        // Starts hidden; nothing in this class shows it again.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Unlike CoinLootBox, this shows the box model, so a reused gift is visible and closed before
    /// its next reveal.
    /// </summary>
    private void Reset()
    {
        _explosionAnimator.gameObject.SetActive(false);
        _currentClicks = 0;
        CanClick = false;
        _box.SetActive(true);
    }

    internal void SetItem(CharacterCustomizationItem pItem)
    {
        Reset();
        Item = pItem;
    }

    [SoundGroup]
    public string _breakAudioRegular;
    [SoundGroup]
    public string _breakAudioSwosh;

    private void OnMouseDown()
    {
        if (!CanClick)
        {
            return;
        }
        _currentClicks++;
        // Equality makes the open fire once per SetItem; later clicks only shake the box, since
        // nothing here clears CanClick.
        if (_currentClicks == _clicksRequired)
        {
            OpenBox();
        }
        else
        {
            _animator.SetTrigger("Shake");
        }
    }

    private void OpenBox()
    {
        // The explosion object is active before subscribers run, but the box model is hidden only
        // afterwards.
        _explosionAnimator.gameObject.SetActive(true);

        if (OnBoxOpened != null)
        {
            OnBoxOpened(Item);
        }
        _explosionAnimator.SetBool("Explode", true);
        _box.SetActive(false);
        MasterAudio.PlaySound(_breakAudioRegular);
        MasterAudio.PlaySound(_breakAudioSwosh);
    }
}
