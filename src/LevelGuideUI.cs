/*
 * A scrollable list of levels, opened from outside through Show, which builds entries from the
 * level config and tweens the panel in. Every level except level 0 gets one entry, plus a second
 * boss entry when it has a boss config. Hide can be reached from the close button or escape; it
 * destroys the entries, raises OnClose and tweens the panel out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelGuideUI : MonoBehaviour {
    [SerializeField] MenuTweener _panelTweener            = null;
    [SerializeField] Button      _closeButton             = null;
    [SerializeField] Text        _levelText               = null;
    [SerializeField] LevelGuideEntry _entryPrefab         = null;
    [SerializeField] ScrollRect  _scrollRect              = null;
    [SerializeField] MenuTweener _backgroundTweener       = null;

    List<LevelGuideEntry> _activeEntries = null;

    public Action OnClose = null;

    void Start() {
        _closeButton.onClick.AddListener(HandleCloseClicked);
    }

    void HandleCloseClicked() {
        Hide();
    }

    internal void Show(LevelConfigScriptableObject pLevelConfig, int pCurrentLevel, bool pHasStartedBoss) {
        ApplicationEvents.instance.OnEscapePressed += HandleCloseClicked;
        // In ScrollRect's normalized vertical position, 0 is the bottom.
        _scrollRect.verticalNormalizedPosition = 0f;
        // Shows the current level over the highest level index. For example, 6 configs with
        // current level 3 gives "3⁄5", matching the list, which leaves out level 0.
        _levelText.text = pCurrentLevel.ToString() + "⁄" + (pLevelConfig.Levels.Count - 1).ToString();
        SetLevels(pLevelConfig, pCurrentLevel, pHasStartedBoss);
        _panelTweener.TweenIn();
        _backgroundTweener.TweenIn();
    }

    /// <summary>
    /// The list is recreated here and only Hide destroys its entries, so Show and Hide are expected
    /// to alternate.
    /// </summary>
    void SetLevels(LevelConfigScriptableObject pLevelConfig, int pCurrentLevel, bool pHasStartedBoss) {
        _activeEntries = new List<LevelGuideEntry>();
        foreach (LevelConfig levelConfig in pLevelConfig.Levels) {
            if (levelConfig.Level == 0) { continue; }
            LevelGuideEntry entry = Instantiate(_entryPrefab, _scrollRect.content);
            entry.transform.localScale = Vector3.one;
            // The third argument says whether the entry is the level row or its boss row; both
            // rows share the same level config.
            entry.SetLevelConfig(levelConfig, pCurrentLevel, false, pHasStartedBoss);
            _activeEntries.Add(entry);
            if (levelConfig.Boss != null) {
                LevelGuideEntry boss = Instantiate(_entryPrefab, _scrollRect.content);
                boss.transform.localScale = Vector3.one;
                boss.SetLevelConfig(levelConfig, pCurrentLevel, true, pHasStartedBoss);
                _activeEntries.Add(boss);
            }
        }
    }

    internal void Hide() {
        ApplicationEvents.instance.OnEscapePressed -= HandleCloseClicked;
        DestroyEntries();
        if (OnClose != null) {
            OnClose();
        }
        _panelTweener.TweenOut();
        _backgroundTweener.TweenOut();
    }

    /// <summary>
    /// This relies on a previous Show having filled the list, and the list is set to null
    /// afterwards.
    /// </summary>
    void DestroyEntries() {
        foreach (LevelGuideEntry entry in _activeEntries) {
            Destroy(entry.gameObject);
        }
        _activeEntries.Clear();
        _activeEntries = null;
    }
}
