/*
 * A single colour swatch button that stores its colour index and reports clicks by passing itself
 * to OnColorClicked. ShowColor sets the colour and starts a pop-in animation, and SetSelected
 * toggles the selection marker.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class ColorViewEntry : MonoBehaviour
{
    [SerializeField]
    private Button _button;
    [SerializeField]
    private Image _colorImage;
    [SerializeField]
    private GameObject _selectionMarker;

    public Action<ColorViewEntry> OnColorClicked;

    private int _colorIndex;

    public int ColorIndex
    {
        get { return _colorIndex; }
    }

    private void Awake()
    {
        _button.onClick.AddListener(HandleClick);
    }

    private void HandleClick()
    {
        if (OnColorClicked != null)
        {
            OnColorClicked(this);
        }
    }

    internal void ShowColor(List<Color> pColors, int pIndex)
    {
        transform.localScale = Vector3.one;
        _colorIndex = pIndex;
        _colorImage.color = pColors[pIndex];

        // Swatches shown together get different random durations, so they pop in at different
        // speeds.
        StartCoroutine(ScaleUp());
    }

    internal void SetSelected(bool pIsActive)
    {
        _selectionMarker.SetActive(pIsActive);
    }

    private IEnumerator ScaleUp()
    {
        yield return new WaitForEndOfFrame();
        _colorImage.gameObject.transform.localScale = Vector3.zero;
        // Cancels any running tween on the image first, so a reused entry does not run an older
        // animation alongside the new one.
        LeanTween.cancel(_colorImage.gameObject);
        LeanTween.scale(_colorImage.gameObject, Vector3.one, UnityEngine.Random.Range(0.1f, 0.35f)).setEase(LeanTweenType.easeOutBack);
    }
}
