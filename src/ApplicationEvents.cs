/*
 * Keeps one scene-surviving object that turns key-down events and pause changes into Action
 * callbacks, and runs timing coroutines for other code. The first instance to wake claims the
 * static slot and later ones destroy themselves, so instance stays null until that first Awake.
 * Update polls five keys each frame and fires a handler only on the frame its key goes down.
 * Coroutines started here run on this object, so they outlive scene loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ApplicationEvents : MonoBehaviour
{
    public Action OnEscapePressed;
    public Action OnSpacePressed;
    public Action<bool> OnPaused;
    public Action OnUpPressed;
    public Action OnDownPressed;
    public Action OnLeftPressed;

    private static ApplicationEvents _instance = null;

    public static ApplicationEvents instance
    {
        get
        {
            return _instance;
        }
    }

    protected void Awake()
    {
        // Any later copy, such as one in a newly loaded scene, logs an error and removes itself
        // before it can claim the slot.
        if (_instance != null)
        {
            Debug.LogError("There can only be one ApplicationEvents. It will be kept through all scenes. Self-destructing.", gameObject);
            Destroy(gameObject);
            return;
        }
        _instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Each key is checked separately, so several handlers can fire in the same frame.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (OnEscapePressed != null)
            {
                OnEscapePressed();
            }
        }
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            if (OnUpPressed != null)
            {
                OnUpPressed();
            }
        }
        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            if (OnDownPressed != null)
            {
                OnDownPressed();
            }
        }
        if (Input.GetKeyDown(KeyCode.Space))
        {
            if (OnSpacePressed != null)
            {
                OnSpacePressed();
            }
        }
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            if (OnLeftPressed != null)
            {
                OnLeftPressed();
            }
        }
    }

    /// <summary>
    /// Unity passes true when the app is paused and false when it resumes, and the flag is
    /// forwarded unchanged.
    /// </summary>
    private void OnApplicationPause(bool pPauseStatus)
    {
        if (OnPaused != null)
        {
            OnPaused(pPauseStatus);
        }
    }

    internal void RunNextFrame(Action pHandler)
    {
        StartCoroutine(RunNextFrameRoutine(pHandler));
    }

    /// <summary>
    /// WaitForEndOfFrame resumes once the current frame has rendered, and then the handler runs;
    /// pHandler must not be null.
    /// </summary>
    IEnumerator RunNextFrameRoutine(Action pHandler)
    {
        yield return new WaitForEndOfFrame();
        pHandler();
    }

    public void ScaleTimeTo(float pTimeScale, float pDuration)
    {
        StartCoroutine(ScaleTimeRoutine(pTimeScale, pDuration));
    }


    /// <summary>
    /// Moves Time.timeScale from its value at start to pTimeScale in 40 equal steps, each waiting
    /// timeStep real seconds so the changing clock does not stretch the ramp. For example, going
    /// from 1 to 0.2 over 2 s gives a timeStep of 0.05 and a scaleStep of -0.02. Float sums can add
    /// an extra step, and a zero or negative duration skips the loop, so the final line snaps to
    /// the exact target.
    /// </summary>
    IEnumerator ScaleTimeRoutine(float pTimeScale, float pDuration)
    {
        int stepsCount = 0;
        const int steps = 40;
        float currentTimeScale = Time.timeScale;
        float currentTimeStep = 0.0f;
        float timeStep = pDuration / steps;
        float scaleStep = (pTimeScale - Time.timeScale) / steps;
        while (currentTimeStep < pDuration)
        {
            stepsCount++;
            currentTimeStep += timeStep;
            Time.timeScale = Time.timeScale + scaleStep;
            yield return new WaitForSecondsRealtime(timeStep);
        }
        Time.timeScale = pTimeScale;
    }

}
