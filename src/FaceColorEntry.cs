/*
 * A pooled skin-color swatch. ShowColor stores its palette index and tints the head model, and
 * ScaleUp pops it in from zero with a LeanTween scale lasting a random 0.1 to 0.35 seconds. A
 * click reports the entry itself through OnClickedEntry, and Clear cancels any running tween
 * before the entry returns to the pool.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FaceColorEntry : MonoBehaviour
{
    [SerializeField]
    RectTransform _faceModel;

    [SerializeField]
    Button _button;

    [SerializeField]
    GameObject _selectionMarker;

    public Action<FaceColorEntry> OnClickedEntry;

    int _colorIndex;
    public int ColorIndex
    {
        get
        {
            return _colorIndex;
        }
    }

    /// <summary>
    /// Added once in Start, so the listener survives pool reuse while owners subscribe and
    /// unsubscribe on OnClickedEntry.
    /// </summary>
    void Start()
    {
        _button.onClick.AddListener(HandleClick);
    }

    internal void ShowColor(Color pColor, int pColorIndex)
    {
        _colorIndex = pColorIndex;
        Helpers.SetHeadColor(_faceModel, pColor);
    }

    public void ScaleUp()
    {
        transform.localScale = Vector3.zero;
        LeanTween.cancel(gameObject);
        LeanTween.scale(gameObject, Vector3.one, UnityEngine.Random.Range(0.1f, 0.35f)).setEase(LeanTweenType.easeOutBack);
    }

    internal void SetSelected(bool pIsSelected)
    {
        _selectionMarker.SetActive(pIsSelected);
    }

    void HandleClick()
    {
        if (OnClickedEntry != null)
        {
            OnClickedEntry(this);
        }
    }

    internal void Clear()
    {
        LeanTween.cancel(gameObject);
    }
}
