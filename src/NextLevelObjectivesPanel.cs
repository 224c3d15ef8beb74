/*
 * Shows the next level's objectives. Show types a heading with the typewriter, and when typing
 * completes a coroutine takes one pooled entry per objective and fills it with that objective's
 * block and amount, 0.23 seconds apart. Hide clears the text, returns all entries to the pool and
 * stops the coroutine. Hide also runs in Awake, so the panel starts out empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NextLevelObjectivesPanel : MonoBehaviour {
    [SerializeField] SimpleObjectPool _pool              = null;
    [SerializeField] Blocks           _blocks            = null;
    [SerializeField] Transform        _objectiveParent   = null;
    [SerializeField] UITextTypeWriter _typeWriter        = null;

    List<GameOverObjective> _uiEntries = null;

    LevelConfig _currentObjectives;

    Coroutine _animateObjectivesCoroutine;

    [SerializeField] string _text = "Level Objectives";

    void Awake() {
        Hide();
    }

    public void Show(LevelConfig pLevelObjectives) {
        _uiEntries = new List<GameOverObjective>();
        _currentObjectives = pLevelObjectives;
        _typeWriter.TypeText(_text, HandleTypewriterComplete);
    }

    void HandleTypewriterComplete() {
        _animateObjectivesCoroutine = StartCoroutine(AnimateObjectives());
    }

    System.Collections.IEnumerator AnimateObjectives() {
        // Hide sets the config to null, so a typewriter that finishes after Hide adds nothing.
        if (_currentObjectives == null) { yield break; }
        foreach (Objective objective in _currentObjectives.Objectives) {
            GameObject go = _pool.GetObject();
            GameOverObjective goObjective = go.GetComponent<GameOverObjective>();
            go.transform.SetParent(_objectiveParent);
            go.transform.localScale = Vector3.one;
            _uiEntries.Add(goObjective);
            goObjective.ShowObjective(_blocks.GetBlock(objective.BlockObjectiveType), objective.Amount);
            // This wait uses scaled time, so the reveal pauses while timeScale is 0.
            yield return new WaitForSeconds(.23f);
        }
    }

    
    public void Hide() {
        _typeWriter.SetText(string.Empty);
        if (_uiEntries != null) {
            foreach (GameOverObjective entry in _uiEntries) {
                _pool.ReturnObject(entry.gameObject);
            }
            _uiEntries.Clear();
            _uiEntries = null;
        }
        if (_currentObjectives != null) {
            _currentObjectives = null;
        }
        // Stops any entries that are still waiting to be added; entries already added were
        // returned to the pool above.
        if (_animateObjectivesCoroutine != null) {
            StopCoroutine(_animateObjectivesCoroutine);
        }
    }
}
