using System;
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class MenuTweener : MonoBehaviour
{
    [SerializeField]
    private Vector2 _outOffset = new Vector2(0, -2000);
    [SerializeField]
    private float _duration = 0.3f;
    [SerializeField]
    private LeanTweenType _ease = LeanTweenType.easeInOutQuad;
    [SerializeField]
    private bool _startIn;
    [SerializeField]
    private bool _unscaledTime;

    private RectTransform _rectTransform;
    private Vector2 _inPosition;
    private bool _isInitialized;

    public bool IsInitialized
    {
        get { return _isInitialized; }
    }

    private void Awake()
    {
        Init();
    }

    private void Init()
    {
        if (_isInitialized)
        {
            return;
        }
        _rectTransform = GetComponent<RectTransform>();
        _inPosition = _rectTransform.anchoredPosition;
        if (!_startIn)
        {
            _rectTransform.anchoredPosition = _inPosition + _outOffset;
        }
        _isInitialized = true;
    }

    public void TweenIn()
    {
        TweenIn(_unscaledTime, null);
    }

    public void TweenIn(bool pUnscaledTime)
    {
        TweenIn(pUnscaledTime, null);
    }

    public void TweenIn(Action pOnComplete)
    {
        TweenIn(_unscaledTime, pOnComplete);
    }

    public void TweenIn(bool pUnscaledTime, Action pOnComplete)
    {
        Init();
        TweenTo(_inPosition, pUnscaledTime, pOnComplete);
    }

    public void TweenOut()
    {
        TweenOut(_unscaledTime, null);
    }

    public void TweenOut(bool pUnscaledTime)
    {
        TweenOut(pUnscaledTime, null);
    }

    public void TweenOut(Action pOnComplete)
    {
        TweenOut(_unscaledTime, pOnComplete);
    }

    public void TweenOut(bool pUnscaledTime, Action pOnComplete)
    {
        Init();
        TweenTo(_inPosition + _outOffset, pUnscaledTime, pOnComplete);
    }

    public void SnapIn()
    {
        Init();
        LeanTween.cancel(_rectTransform);
        _rectTransform.anchoredPosition = _inPosition;
    }

    public void SnapOut()
    {
        Init();
        LeanTween.cancel(_rectTransform);
        _rectTransform.anchoredPosition = _inPosition + _outOffset;
    }

    private void TweenTo(Vector2 pPosition, bool pUnscaledTime, Action pOnComplete)
    {
        LeanTween.cancel(_rectTransform);
        LTDescr tween = LeanTween.move(_rectTransform, pPosition, _duration).setEase(_ease).setIgnoreTimeScale(pUnscaledTime);
        if (pOnComplete != null)
        {
            tween.setOnComplete(pOnComplete);
        }
    }
}
