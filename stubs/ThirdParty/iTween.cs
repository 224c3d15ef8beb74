// Stand-in for iTween (not the real library): only what the game calls.
using System;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    private static readonly List<iTween> _running = new List<iTween>();
    private bool _isScale;
    private Vector3 _start, _amount;
    private float _time, _passed;

    public static void PunchPosition(GameObject pTarget, Vector3 pAmount, float pTime) { Punch(pTarget, pAmount, pTime, false); }

    public static void PunchScale(GameObject pTarget, Vector3 pAmount, float pTime) { Punch(pTarget, pAmount, pTime, true); }

    public static void Stop()
    {
        foreach (var tween in _running.ToArray()) tween.Finish(false);
    }

    private static void Punch(GameObject pTarget, Vector3 pAmount, float pTime, bool pIsScale)
    {
        var tween = pTarget.AddComponent<iTween>();
        tween._isScale = pIsScale;
        tween._amount = pAmount;
        tween._time = pTime;
        tween._start = pIsScale ? pTarget.transform.localScale : pTarget.transform.localPosition;
        _running.Add(tween);
        EngineLoop.FrameUpdate -= Tick;
        EngineLoop.FrameUpdate += Tick;
    }

    private static void Tick()
    {
        foreach (var tween in _running.ToArray())
        {
            if (tween == null) { _running.Remove(tween); continue; }
            tween._passed += Time.deltaTime;
            float t = Mathf.Min(tween._passed / Mathf.Max(tween._time, 0.0001f), 1);
            // A decaying shake: several swings that fade out and end at the start value.
            float punch = MathF.Sin(t * MathF.PI * 6) * (1 - t);
            tween.Apply(tween._start + tween._amount * punch);
            if (t >= 1) tween.Finish(true);
        }
    }

    private void Apply(Vector3 pValue)
    {
        if (_isScale) transform.localScale = pValue;
        else transform.localPosition = pValue;
    }

    // Stopping leaves the value where it is, as the game resets it itself; a punch that ran out is back at its start.
    private void Finish(bool pRestore)
    {
        _running.Remove(this);
        if (this == null) return;
        if (pRestore) Apply(_start);
        Destroy(this);
    }
}
