// Stand-in for LeanTween (not the real library): only what the game calls.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public enum LeanTweenType { notUsed, linear, easeInOutQuad, easeInOutQuart, easeInOutSine, easeOutExpo, easeInBack, easeOutBack, easeOutElastic }

public class LTDescr
{
    private static int _lastId;
    public readonly int id = ++_lastId;
    internal GameObject _owner;
    internal Func<Action<float>> _start;
    internal bool _done;
    private Action<float> _apply;
    private float _time, _delay, _passed, _direction = 1;
    private LeanTweenType _ease = LeanTweenType.linear;
    private bool _pingPong, _unscaled;
    private int _loops;
    private Action _onComplete;

    internal LTDescr(GameObject pOwner, float pTime, Func<Action<float>> pStart) { _owner = pOwner; _time = pTime; _start = pStart; }

    public LTDescr setEase(LeanTweenType pEase) { _ease = pEase; return this; }
    public LTDescr setEaseOutBack() { return setEase(LeanTweenType.easeOutBack); }
    public LTDescr setEaseOutExpo() { return setEase(LeanTweenType.easeOutExpo); }
    public LTDescr setDelay(float pDelay) { _delay = pDelay; return this; }
    public LTDescr setLoopPingPong(int pLoops = -1) { _pingPong = true; _loops = pLoops == 0 ? 1 : pLoops; return this; }
    public LTDescr setOnComplete(Action pOnComplete) { _onComplete = pOnComplete; return this; }
    public LTDescr setIgnoreTimeScale(bool pIgnore) { _unscaled = pIgnore; return this; }

    internal void CallComplete() { if (_onComplete != null) _onComplete(); }

    // Advances one frame; returns true when the tween has finished.
    internal bool Step()
    {
        float dt = _unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
        if (_delay > 0) { _delay -= dt; if (_delay > 0) return false; dt = -_delay; _delay = 0; }
        if (_apply == null) _apply = _start();
        _passed += dt;
        float ratio = _time <= 0 ? 1 : Mathf.Min(_passed / _time, 1);
        _apply(Ease(_ease, _direction > 0 ? ratio : 1 - ratio));
        if (ratio < 1) return false;
        _passed = 0;
        if (!_pingPong) return true;
        _direction = -_direction;
        return _direction > 0 && _loops > 0 && --_loops == 0;
    }

    private static float Ease(LeanTweenType pType, float t)
    {
        const float back = 1.70158f;
        switch (pType)
        {
            case LeanTweenType.easeInOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
            case LeanTweenType.easeInOutQuart: return t < 0.5f ? 8 * t * t * t * t : 1 - 8 * MathF.Pow(1 - t, 4);
            case LeanTweenType.easeInOutSine: return 0.5f * (1 - MathF.Cos(MathF.PI * t));
            case LeanTweenType.easeOutExpo: return t >= 1 ? 1 : 1 - MathF.Pow(2, -10 * t);
            case LeanTweenType.easeInBack: return t * t * ((back + 1) * t - back);
            case LeanTweenType.easeOutBack: t -= 1; return t * t * ((back + 1) * t + back) + 1;
            case LeanTweenType.easeOutElastic:
                if (t <= 0 || t >= 1) return t;
                return MathF.Pow(2, -10 * t) * MathF.Sin((t - 0.075f) * (2 * MathF.PI) / 0.3f) + 1;
            default: return t;
        }
    }
}

public static class LeanTween
{
    /// <summary>
    /// Tweens wait in this plain static list, with no cap on their number, and each frame they are
    /// advanced by Tick through EngineLoop.FrameUpdate. LeanTween instead runs them from the Update
    /// of its own component, which holds the fixed number of tweens set by init.
    /// </summary>
    private static readonly List<LTDescr> _tweens = new List<LTDescr>();

    private static LTDescr Add(GameObject pOwner, float pTime, Func<Action<float>> pStart)
    {
        var tween = new LTDescr(pOwner, pTime, pStart);
        _tweens.Add(tween);
        // Removing Tick before adding it keeps one subscription however many tweens are added, so
        // each tween steps once per frame.
        EngineLoop.FrameUpdate -= Tick;
        EngineLoop.FrameUpdate += Tick;
        return tween;
    }

    private static void Tick()
    {
        foreach (var tween in _tweens.ToArray())
        {
            if (tween._done) continue;
            if (tween._owner == null) { Remove(tween); continue; }
            if (tween.Step()) { Remove(tween); tween.CallComplete(); }
        }
    }

    private static void Remove(LTDescr pTween) { pTween._done = true; _tweens.Remove(pTween); }

    private static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }

    public static LTDescr move(RectTransform pRect, Vector3 pTo, float pTime)
    {
        return Add(pRect.gameObject, pTime, () =>
        {
            Vector3 from = pRect.anchoredPosition;
            return t => pRect.anchoredPosition = Lerp(from, pTo, t);
        });
    }

    public static LTDescr moveLocal(GameObject pObject, Vector3 pTo, float pTime)
    {
        return Add(pObject, pTime, () =>
        {
            Vector3 from = pObject.transform.localPosition;
            return t => pObject.transform.localPosition = Lerp(from, pTo, t);
        });
    }

    public static LTDescr moveY(GameObject pObject, float pTo, float pTime)
    {
        return Add(pObject, pTime, () =>
        {
            float from = pObject.transform.position.y;
            return t =>
            {
                Vector3 p = pObject.transform.position;
                pObject.transform.position = new Vector3(p.x, from + (pTo - from) * t, p.z);
            };
        });
    }

    public static LTDescr scale(GameObject pObject, Vector3 pTo, float pTime)
    {
        return Add(pObject, pTime, () =>
        {
            Vector3 from = pObject.transform.localScale;
            return t => pObject.transform.localScale = Lerp(from, pTo, t);
        });
    }

    public static LTDescr scale(RectTransform pRect, Vector3 pTo, float pTime) { return scale(pRect.gameObject, pTo, pTime); }

    public static LTDescr rotateLocal(GameObject pObject, Vector3 pTo, float pTime)
    {
        return Add(pObject, pTime, () =>
        {
            Vector3 from = pObject.transform.localEulerAngles;
            return t => pObject.transform.localEulerAngles = Lerp(from, pTo, t);
        });
    }

    public static LTDescr alpha(RectTransform pRect, float pTo, float pTime)
    {
        return Add(pRect.gameObject, pTime, () =>
        {
            Graphic graphic = pRect.GetComponent<Graphic>();
            if (graphic == null) return t => { };
            float from = graphic.color.a;
            return t =>
            {
                Color c = graphic.color;
                graphic.color = new Color(c.r, c.g, c.b, from + (pTo - from) * t);
            };
        });
    }

    public static LTDescr size(RectTransform pRect, Vector2 pTo, float pTime)
    {
        return Add(pRect.gameObject, pTime, () =>
        {
            Vector2 from = pRect.sizeDelta;
            return t => pRect.sizeDelta = from + (pTo - from) * t;
        });
    }

    public static LTDescr value(GameObject pObject, Action<float> pCallback, float pFrom, float pTo, float pTime)
    {
        return Add(pObject, pTime, () => t => pCallback(pFrom + (pTo - pFrom) * t));
    }

    public static bool isTweening(RectTransform pRect) { return _tweens.Exists(x => x._owner == pRect.gameObject); }

    public static void cancel(GameObject pObject) { foreach (var tween in _tweens.FindAll(x => x._owner == pObject)) Remove(tween); }

    public static void cancel(RectTransform pRect) { cancel(pRect.gameObject); }

    public static void cancel(int pId) { foreach (var tween in _tweens.FindAll(x => x.id == pId)) Remove(tween); }

    public static void cancel(GameObject pObject, bool pCallComplete)
    {
        var mine = _tweens.FindAll(x => x._owner == pObject);
        cancel(pObject);
        if (pCallComplete) foreach (var tween in mine) tween.CallComplete();
    }
}
