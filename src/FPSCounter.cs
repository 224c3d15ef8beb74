/*
 * Shows a rolling average frame rate in a UI Text. Once counting is on, each Update turns the
 * unscaled frame time into a whole-number FPS sample and pushes it into a fixed-size window. The
 * average is reported as -1 until the window is full.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FPSCounter : MonoBehaviour
{
    public float CurrentAverageFPS { get; private set; }

    [SerializeField]
    private Text _text;
    private bool _doCount;

    [SerializeField]
    private int FramesToStore = 40;
    private List<float> fpsList = new List<float>();

    private void Awake()
    {
        Destroy(this.gameObject);
        CurrentAverageFPS = -1;
        _text.gameObject.SetActive(false);
        StartCounting();
    }

    public void StartCounting()
    {
        _doCount = true;
        _text.gameObject.SetActive(true);
    }

    private void UpdateCumulativeMovingAverageFPS(float newFPS)
    {
        // The oldest sample is dropped first, so the list never holds more than FramesToStore
        // samples.
        if (fpsList.Count >= FramesToStore) fpsList.RemoveAt(0);

        fpsList.Add(newFPS);

        float listSum = 0;
        foreach (float fps in fpsList)
            listSum += fps;

        CurrentAverageFPS = listSum / fpsList.Count;

        // Stays -1, shown as "FPS: -1", until FramesToStore samples exist; with the default 40,
        // that covers the first 39 samples.
        if (fpsList.Count < FramesToStore) CurrentAverageFPS = -1;

        int displayFPS = (int)CurrentAverageFPS;

        _text.text = string.Format("FPS: {0}", displayFPS);
    }

    void Update()
    {
        if (_doCount)
        {
            // The cast truncates: a 0.0167 s frame gives 59.88, stored as 59.
            int currentFPS = (int)(1 / Time.unscaledDeltaTime);
            UpdateCumulativeMovingAverageFPS(currentFPS);
        }
    }
}
