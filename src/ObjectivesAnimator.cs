/*
 * Shows a list of objectives for a fixed time over a tweened background and then hides them. Show
 * first snaps away any earlier run, then starts a coroutine. The coroutine waits, tweens the
 * background in, fills pooled entries and waits again before it hides. The animated hide returns
 * the entries to the pool in the background's tween-out callback and only then calls the
 * completion handler. The snapped hide stops the coroutine and discards the handler, so that
 * handler never runs.
 */
using DarkTonic.MasterAudio;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ObjectivesAnimator : MonoBehaviour
{
    [SerializeField] private float _allObjectivesVisibleDuration = 2f;

    [SerializeField] private MenuTweener _backgroundTweener = null;

    [SerializeField] private SimpleObjectPool _pool = null;
    [SerializeField] private Blocks _blocks = null;
    [SerializeField] private Transform _objectiveParent = null;

    private Action _completionHandler;
    /// <summary>
    /// Raised once the background starts tweening in, before the entries are created.
    /// </summary>
    public Action OnHideNewObjectives;

    /// <summary>
    /// Holds every pooled entry taken in this run so that either hide path can return it to the
    /// pool.
    /// </summary>
    private List<GameOverObjective> _uiEntries;
    private List<Objective> _currentObjectives;

    internal void Show(List<Objective> pObjectives, Action pOnCompleteHandler = null)
    {
        // The snap clears the previous run and sets the completion handler to null, which is why
        // the new handler is stored only after this call.
        Hide(true);
        _currentObjectives = pObjectives;
        _uiEntries = new List<GameOverObjective>();

        StartCoroutine(AnimateObjectives());

        _completionHandler = pOnCompleteHandler;
    }

    private IEnumerator AnimateObjectives()
    {
        // The coroutine runs up to its first yield inside StartCoroutine, so a null list ends the
        // run before anything is shown.
        if (_currentObjectives == null)
        {
            yield break;
        }

        yield return new WaitForSeconds(0.5f);
        _backgroundTweener.TweenIn();

        if (OnHideNewObjectives != null)
        {
            OnHideNewObjectives();
        }

        foreach (Objective obj in _currentObjectives)
        {
            GameObject entryGo = _pool.GetObject();
            GameOverObjective entry = entryGo.GetComponent<GameOverObjective>();
            entryGo.transform.SetParent(_objectiveParent);
            entryGo.transform.localScale = Vector3.one;
            _uiEntries.Add(entry);

            Block block = _blocks.GetBlock(obj.BlockObjectiveType);

            entry.ShowObjective(block, obj.Amount);
        }

        // Entries stay up for _allObjectivesVisibleDuration, 2 s by default, after the 0.5 s
        // lead-in.
        yield return new WaitForSeconds(_allObjectivesVisibleDuration);

        Hide();
    }

    public void Hide(bool pSnap = false)
    {
        if (pSnap)
        {
            // Stopping the coroutine keeps a pending run from adding entries or starting a hide
            // after the snap.
            StopAllCoroutines();
            _completionHandler = null;
            _backgroundTweener.SnapOut();

            if (_uiEntries != null)
            {
                foreach (GameOverObjective entry in _uiEntries)
                {
                    _pool.ReturnObject(entry.gameObject);
                }

                _uiEntries.Clear();
                _uiEntries = null;
            }

            if (_currentObjectives != null)
            {
                _currentObjectives = null;
            }

            return;
        }

        // Clean-up waits for the background tween-out to finish, so the entries stay visible while
        // the background leaves.
        _backgroundTweener.TweenOut(HandleHideComplete);
    }

    private void HandleHideComplete()
    {
        if (_uiEntries != null)
        {
            foreach (GameOverObjective entry in _uiEntries)
            {
                _pool.ReturnObject(entry.gameObject);
            }

            _uiEntries.Clear();
            _uiEntries = null;
        }

        if (_currentObjectives != null)
        {
            _currentObjectives = null;
        }

        // Only the animated hide reaches this point.
        if (_completionHandler != null)
        {
            _completionHandler();
        }
    }

}
