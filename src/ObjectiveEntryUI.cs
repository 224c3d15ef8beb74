/*
 * Shows one level objective as an icon with an "xN" count that follows the level's objective
 * updates. SetObjective fills the entry, collapses it to zero scale and subscribes to the level,
 * and ScaleUp then pops it in. An update for this block type either rewrites the count and bounces
 * the icon or, at zero or below, starts the hide animation. Every hide ends in ResetEntry, which
 * raises OnObjectiveComplete, drops the level subscription and restores scale and alpha so the
 * entry can be reused.
 */
using DarkTonic.MasterAudio;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ObjectiveEntryUI : MonoBehaviour
{
    [SerializeField] private Image _icon = null;
    [SerializeField] private RectTransform _iconRectTransform = null;
    [SerializeField] private Text _amountText = null;
    [SerializeField] private float scaleTime = 0.2f;

    /// <summary>
    /// Raised from ResetEntry on both the animated and the snapped hide, before the entry is reset.
    /// </summary>
    public Action<ObjectiveEntryUI> OnObjectiveComplete;

    private Level _level;
    private Block _block;

    public void SetObjective(Block pBlock, int pStartAmount, Level pLevel)
    {
        _block = pBlock;
        _icon.sprite = pBlock.Icon;
        _amountText.text = "x" + pStartAmount;

        _icon.transform.localScale = Vector3.zero;
        _amountText.transform.localScale = Vector3.zero;

        if (pLevel != null)
        {
            _level = pLevel;
            _level.OnObjectiveUpdated += HandleObjectiveUpdated;
        }
    }

    public void ScaleUp()
    {
        LeanTween.scale(_icon.gameObject, Vector3.one, 0.15f).setEase(LeanTweenType.easeOutBack);
        // The count's 0.1 s delay plus its 0.1 s tween make it finish at about 0.2 s, after the
        // icon's 0.15 s overshoot.
        LeanTween.scale(_amountText.gameObject, Vector3.one, 0.1f).setDelay(0.1f);
    }

    public void Hide(bool pSnap = false)
    {
        if (pSnap)
        {
            ResetEntry();

            return;
        }

        LeanTween.scale(_icon.gameObject, Vector3.one * 1.5f, scaleTime);
        LeanTween.alpha(_iconRectTransform, 0, scaleTime);
        // Only the count's tween carries the callback, and all three tweens use scaleTime, so the
        // reset runs when the whole hide ends.
        LeanTween.scale(_amountText.gameObject, Vector3.zero, scaleTime).setOnComplete(ResetEntry);
    }

    private void ResetEntry()
    {
        if (OnObjectiveComplete != null)
        {
            OnObjectiveComplete(this);
        }

        if (_level != null)
        {
            _level.OnObjectiveUpdated -= HandleObjectiveUpdated;
        }

        _level = null;

        _icon.transform.localScale = Vector3.zero;
        _amountText.transform.localScale = Vector3.zero;

        // Full alpha is restored because the animated hide faded the icon to zero.
        Color cachedColor = _icon.color;
        cachedColor.a = 1;
        _icon.color = cachedColor;
    }

    private void HandleObjectiveUpdated(BlockObjectiveType pBlockObjectiveType, int pNewValue)
    {
        if (_block.BlockObjectiveType != pBlockObjectiveType)
        {
            return;
        }

        SetAmount(pNewValue);
    }

    private void SetAmount(int pAmount)
    {
        // An update to 0 hides the entry instead of showing "x0".
        if (pAmount <= 0)
        {
            Hide();

            return;
        }

        _amountText.text = "x" + pAmount;
        BounceIcon();
    }

    private void BounceIcon()
    {
        // Cancelling first keeps repeated bounces from stacking, and the icon goes back to 1
        // before it pings to 1.4 and back once.
        LeanTween.cancel(_icon.gameObject);
        _icon.transform.localScale = Vector3.one;
        LeanTween.scale(_icon.gameObject, Vector3.one * 1.4f, 0.08f).setLoopPingPong(1);
    }
}
