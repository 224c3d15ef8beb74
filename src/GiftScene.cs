/*
 * Runs a one-box gift reveal. Play shows the container, fills the box and, after a 0.3-second
 * pause, plays the enter timeline, unlocking the box when its duration has passed. Opening the box
 * spawns a posed, coloured copy of the item and starts the explode timeline. From 3 seconds in,
 * any key or mouse button ends the reveal early; otherwise it ends when the timeline's duration
 * has passed. Hide raises OnFinished with the spawned copy, then destroys it.
 */
using DarkTonic.MasterAudio;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GiftScene : MonoBehaviour
{
    [SerializeField]
    private GameObject _container;

    [SerializeField]
    private GiftBox _box;

    [Header("Enter scene")]
    [SerializeField]
    private UnityEngine.Playables.PlayableDirector _enterSceneTimeline;

    [Header("Explode")]
    [SerializeField]
    private UnityEngine.Playables.PlayableDirector _explodeTimeline;

    [Header("Item")]
    [SerializeField]
    private GameObject _itemContainer;

    [Header("Item nodes")]
    [SerializeField]
    private Transform _helmetNode;
    [SerializeField]
    private Transform _helmetAttachmentNode;
    [SerializeField]
    private Transform _eyesNode;
    [SerializeField]
    private Transform _noseNode;
    [SerializeField]
    private Transform _mouthNode;

    [Header("Color assets")]
    [SerializeField]
    private CharacterCustomizationColors _itemColors;

    [SerializeField]
    private CharacterCustomizationColors _skinAndNoseColors;

    public Action<CharacterCustomizationItem> OnFinished;

    private CharacterCustomizationItem _currentItem;
    private bool _canAbort;

    private void Awake()
    {
        _container.SetActive(false);
        _box.OnBoxOpened += HandleBoxOpened;
    }

    internal void Play(CharacterCustomizationItem pItem)
    {
        _container.SetActive(true);
        _box.SetItem(pItem);
        StartCoroutine(PlayEnterSceneTimeline());
    }

    private IEnumerator PlayEnterSceneTimeline()
    {
        // Both waits count scaled time, so a changed Time.timeScale stretches or shortens the
        // lead-in.
        yield return new WaitForSeconds(0.3f);

        _enterSceneTimeline.Play();
        yield return new WaitForSeconds((float)_enterSceneTimeline.duration);
        EnterSceneTimelineFinished();
    }

    private void EnterSceneTimelineFinished()
    {
        _box.CanClick = true;
    }

    private void HandleBoxOpened(CharacterCustomizationItem pItem)
    {
        // The box is not locked here, because GiftBox itself opens only once per SetItem.
        SetupItem(pItem);
        StartCoroutine(PlayExplodeTimeline());
    }

    private IEnumerator PlayExplodeTimeline()
    {
        // The int 3 converts to float for the wait and the subtraction. A 5-second timeline allows
        // aborting after 3 s and hides 2 s later, while one under 3 s hides right after the
        // 3-second mark.
        int delayBeforeAbort = 3;
        _explodeTimeline.Play();
        yield return new WaitForSeconds(delayBeforeAbort);
        _canAbort = true;
        float remainingDuration = (float)_explodeTimeline.duration - delayBeforeAbort;
        yield return new WaitForSeconds(remainingDuration);
        Hide();
    }

    private void Update()
    {
        // Input.anyKey is also true while a mouse button is held.
        if (_canAbort && Input.anyKey)
        {
            Hide();
        }
    }

    private void Hide()
    {
        // Stopping coroutines first keeps the explode routine from calling Hide again after an
        // early abort.
        StopAllCoroutines();
        _container.SetActive(false);
        _canAbort = false;
        _explodeTimeline.Stop();
        if (OnFinished != null)
        {
            // Receivers get the scene's own copy, which is destroyed right after, so they must
            // copy what they need rather than keep the object.
            OnFinished(_currentItem);
        }
        if (_currentItem != null)
        {
            Destroy(_currentItem.gameObject);
        }
        _currentItem = null;
    }

    private void SetupItem(CharacterCustomizationItem pItem)
    {
        // Instantiates a fresh copy and poses it under the node for its type, as
        // CoinLootScene.SetupItem does; an unlisted type stays unparented.
        GameObject itemGO = Instantiate(pItem.gameObject);
        _currentItem = itemGO.GetComponent<CharacterCustomizationItem>();
        SetDefaultColor(_currentItem);
        switch (_currentItem.Type)
        {
            case CustomizationType.Helmet:
                itemGO.transform.SetParentAtZero(_helmetNode);
                break;
            case CustomizationType.HelmetAttachment:
                itemGO.transform.SetParentAtZero(_helmetAttachmentNode);
                break;
            case CustomizationType.Eyes:
                itemGO.transform.SetParentAtZero(_eyesNode);
                break;
            case CustomizationType.Nose:
                itemGO.transform.SetParentAtZero(_noseNode);
                break;
            case CustomizationType.Mouth:
                itemGO.transform.SetParentAtZero(_mouthNode);
                break;
        }

        // Nose models have their locator children moved to their parent's origin before the menu
        // pose is applied.
        if (_currentItem.Type == CustomizationType.Nose)
        {
            ZeroNose(itemGO);
        }
        // Scale and position are replaced, while rotation is combined with the current one. A
        // MenuOffset of 25 places the item 0.25 units along local forward.
        _currentItem.transform.localScale = _currentItem.MenuScale * Vector3.one;
        _currentItem.transform.localRotation *= Quaternion.Euler(_currentItem.MenuRotation);
        _currentItem.transform.localPosition = Vector3.forward * _currentItem.MenuOffset * 0.01f;
    }

    private void SetDefaultColor(CharacterCustomizationItem pItem)
    {
        // Noses use the skin palette and every other type uses the item palette; DefaultColorIndex
        // must be a valid index into the chosen palette.
        CharacterCustomizationColors colors = _itemColors;
        switch (pItem.Type)
        {
            case CustomizationType.Helmet:
                colors = _itemColors;
                break;
            case CustomizationType.HelmetAttachment:
                colors = _itemColors;
                break;
            case CustomizationType.Eyes:
                colors = _itemColors;
                break;
            case CustomizationType.Nose:
                colors = _skinAndNoseColors;
                break;
            case CustomizationType.Mouth:
                colors = _itemColors;
                break;
        }
        Helpers.SetColorOnItem(pItem.transform, colors.Colors[pItem.DefaultColorIndex]);
    }

    private void ZeroNose(GameObject pItemGO)
    {
        // Zeroes every Transform whose name contains _Locator, including inactive ones and the
        // root.
        foreach (Transform child in pItemGO.GetComponentsInChildren<Transform>(true))
        {
            if (child.name.Contains("_Locator"))
            {
                child.localPosition = Vector3.zero;
            }
        }
    }
}
