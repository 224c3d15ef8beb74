/*
 * Drives the in-game HUD: a coin counter that counts toward the bank total, and a row of objective
 * entries for the current level. Init must run first, because it subscribes every handler below to
 * the game loop, collision engine, level manager, game-over state and objectives animator. When a
 * level's objective starts, the large objective animation plays, and on its completion pooled
 * entries are added to the container one by one while the background width tweens to fit.
 * Completed entries go back to the pool and the background resizes. Collisions, coins reaching the
 * player and the gold-bar countdown all run CountTo, which counts from the value on screen to the
 * bank total.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;

public class GameDataUI : CanvasUI
{
    [Header("Coins")]
    [SerializeField]
    private Image _coinIcon;

    [SerializeField]
    private Text _coinsText;

    [SerializeField]
    private float _coinAnimationDuration;

    [SerializeField]
    private float _coinScaleSpeed = 1.5f;

    [Header("Objectives")]
    [SerializeField]
    private SimpleObjectPool _pool;

    [SerializeField]
    private RectTransform _objectivesContainer;

    [SerializeField]
    private RectTransform _objectivesBackground;

    [SerializeField]
    private Blocks _blocks;

    [Header("Large Objective view")]
    [SerializeField]
    private ObjectivesAnimator _objectivesAnimator;

    [Header("Sound Effects")]
    [SoundGroupAttribute]
    public string _levelComplete;
    [SoundGroupAttribute]
    public string _levelCompleteSong;
    [SoundGroupAttribute]
    public string _newObjectives;
    [SoundGroupAttribute]
    public string _objectivesAppear;
    [SoundGroupAttribute]
    public string _objectivesClear;

    private GameData _data;
    private CoinSpawner _coinSpawner;
    /// <summary>
    /// Coin value currently on screen. CountTo starts from here, so a new count always continues
    /// from what the player sees.
    /// </summary>
    private int _currentCoinValue;
    private LevelManager _levelManager;

    /// <summary>
    /// Entries on screen; this class stays subscribed to each entry's OnObjectiveComplete until
    /// that entry is removed.
    /// </summary>
    private List<ObjectiveEntryUI> _visibleObjectives;
    private GameLoopManager _loopMan;
    private Level _currentLevel;

    /// <summary>
    /// The list of visible objectives is created here, so the objective handlers depend on Init
    /// having run.
    /// </summary>
    internal void Init(GameLoopManager pLoopMan, GameData pData, CoinSpawner pCoinSpawner, GameOverState pGameOverState, LevelManager pLevelManager)
    {
        _loopMan = pLoopMan;
        _data = pData;
        _loopMan.Engine.OnCollision += HandleCollision;
        _loopMan.OnChangedState += HandleChangedState;
        _coinSpawner = pCoinSpawner;
        pGameOverState.OnStartedGoldBarCountdown += HandleGoldbarCountdown;
        _visibleObjectives = new List<ObjectiveEntryUI>();
        _levelManager = pLevelManager;
        _levelManager.OnLevelLoaded += HandleLevelLoaded;
        _levelManager.OnLevelUnloaded += HandleLevelUnloaded;
        _objectivesAnimator.OnHideNewObjectives += HandleNewObjectives;
    }

    /// <summary>
    /// Objective events are bound to the loaded level; HandleLevelUnloaded removes them from the
    /// stored level and clears it.
    /// </summary>
    private void HandleLevelLoaded(Level pLevel)
    {
        _currentLevel = pLevel;
        _currentLevel.OnObjectiveStarted += HandleOnObjectiveStarted;
        _currentLevel.OnObjectiveComplete += HandleOnObjectiveComplete;
    }

    private void HandleLevelUnloaded(Level obj)
    {
        _currentLevel.OnObjectiveStarted -= HandleOnObjectiveStarted;
        _currentLevel.OnObjectiveComplete -= HandleOnObjectiveComplete;
        _currentLevel = null;
    }

    private void HandleNewObjectives()
    {
        MasterAudio.PlaySound(_newObjectives);
    }

    private void HandleOnObjectiveComplete(Level obj)
    {
        MasterAudio.PlaySound(_levelComplete);
        MasterAudio.PlaySound(_levelCompleteSong);
    }

    /// <summary>
    /// Only NotGameLoop, Intro and Gameplay change the HUD; every other state leaves it as it is.
    /// </summary>
    private void HandleChangedState(GameLoopState pPrevState, GameLoopState pNewState)
    {
        switch (pNewState)
        {
            case GameLoopState.NotGameLoop:
                _objectivesAnimator.Hide(true);
                Hide();
                break;
            case GameLoopState.Intro:
                RemoveObjectives();
                break;
            case GameLoopState.IntroTutorial:
                break;
            case GameLoopState.Gameplay:
                // Returning from Paused keeps the current display. Any other way into Gameplay
                // shows the HUD and resets the coin text to the bank total.
                if (pPrevState != GameLoopState.Paused)
                {
                    HandleGameplayStart();
                }
                break;
            case GameLoopState.Paused:
                break;
            case GameLoopState.Outro:
                break;
            case GameLoopState.GameOver:
                break;
            default:
                break;
        }
    }

    private void HandleOnObjectiveStarted(Level pLevel)
    {
        // A null level, or one with no objectives, is ignored, so the large animator never shows
        // an empty list.
        if (pLevel == null || pLevel.Config.Objectives.Count <= 0)
        {
            return;
        }

        _currentLevel = pLevel;
        _objectivesAnimator.Show(_currentLevel.Config.Objectives, HandleLargeObjectiveAnimatorComplete);
    }

    private void HandleLargeObjectiveAnimatorComplete()
    {
        StartCoroutine(AddBlocks());
    }

    private IEnumerator AddBlocks()
    {
        // Width is zeroed first so that the later tween grows the background from nothing to the
        // container's width.
        _objectivesBackground.sizeDelta = new Vector2(0, _objectivesBackground.sizeDelta.y);
        foreach (Objective objective in _currentLevel.Config.Objectives)
        {
            GameObject objectiveGameObject = _pool.GetObject();
            ObjectiveEntryUI objectiveItemUI = objectiveGameObject.GetComponent<ObjectiveEntryUI>();
            objectiveItemUI.transform.SetParent(_objectivesContainer);
            // SetParent keeps world scale by default, which can change the local scale, so it is
            // reset to one afterwards.
            objectiveGameObject.transform.localScale = Vector3.one;
            objectiveItemUI.SetObjective(_blocks.GetBlock(objective.BlockObjectiveType), objective.Amount, _currentLevel);

            _visibleObjectives.Add(objectiveItemUI);
            objectiveItemUI.OnObjectiveComplete += HandleObjectiveComplete;
        }
        // Deferring to the end of the frame means the container size is read after the entries
        // added above have been laid out.
        yield return new WaitForEndOfFrame();

        StartCoroutine(AnimateBackgroundSize());

        // Iterates over a copy because HandleObjectiveComplete can remove entries during the 0.2 s
        // waits. A removed entry is skipped rather than scaled up, and three entries appear at
        // 0.2, 0.4 and 0.6 s.
        foreach (ObjectiveEntryUI entry in _visibleObjectives.ToArray())
        {
            yield return new WaitForSeconds(0.2f);
            if (!_visibleObjectives.Contains(entry))
            {
                continue;
            }
            MasterAudio.PlaySound(_objectivesAppear);
            entry.ScaleUp();
        }
    }

    private IEnumerator AnimateBackgroundSize()
    {
        // With no entries left the background tweens to zero width, otherwise to the container's
        // width; its height is kept and the tween takes 0.2 s.
        yield return new WaitForEndOfFrame();
        Vector2 backgroundSize;
        if (_visibleObjectives.Count <= 0)
        {
            backgroundSize = new Vector2(0, _objectivesBackground.sizeDelta.y);
        } else {
            backgroundSize = new Vector2(_objectivesContainer.sizeDelta.x, _objectivesBackground.sizeDelta.y);
        }

        LeanTween.size(_objectivesBackground, backgroundSize, 0.2f);
    }

    private void HandleObjectiveComplete(ObjectiveEntryUI pObjectiveEntryUI)
    {
        MasterAudio.PlaySound(_objectivesClear);

        // The handler is removed before the entry returns to the pool, so a reused pooled object
        // cannot report to this handler twice.
        pObjectiveEntryUI.OnObjectiveComplete -= HandleObjectiveComplete;
        _visibleObjectives.Remove(pObjectiveEntryUI);
        _pool.ReturnObject(pObjectiveEntryUI.gameObject);

        StartCoroutine(AnimateBackgroundSize());
    }

    private void RemoveObjectives()
    {
        // Runs on Intro. It clears every entry at once with Hide(true) and shrinks the background
        // to zero.
        foreach (ObjectiveEntryUI entry in _visibleObjectives)
        {
            entry.OnObjectiveComplete -= HandleObjectiveComplete;
            entry.Hide(true);
            _pool.ReturnObject(entry.gameObject);
        }
        _visibleObjectives.Clear();

        StartCoroutine(AnimateBackgroundSize());
    }

    private void HandleGoldbarCountdown(float pDuration)
    {
        // The count runs for the countdown duration passed by GameOverState, so the counter moves
        // together with it.
        StartCoroutine(CountTo(_data.GoldData.GetBankCoins(), pDuration));
    }

    public void TestCountTo(int pAmount, float pDuration)
    {
        StartCoroutine(CountTo(pAmount, pDuration));
    }

    private void HandleGameplayStart()
    {
        Show();
        _currentCoinValue = _data.GoldData.GetBankCoins();
        string startingCoins = string.Empty;
        // Values below 10 get a leading zero, so 7 shows as "07" and 12 as "12".
        if (_currentCoinValue < 10)
        {
            startingCoins = "0" + _currentCoinValue;
        } else {
            startingCoins = _currentCoinValue.ToString();
        }
        _coinsText.text = startingCoins;
    }

    private void HandleCollision(Block pBlock, CollisionType pType)
    {
        // The first hit on a coin-carrying block during Gameplay waits for a coin to reach the
        // player before counting. Each subscription serves one arrival, because the handler
        // unsubscribes itself. Otherwise, the first hit on a Coin objective block updates the
        // counter almost at once.
        if (pBlock.HasCoins && _loopMan.CurrentState == GameLoopState.Gameplay && pBlock.IsFirstCollision)
        {
            _coinSpawner.OnCoinReachedPlayer += HandleCoinReachedPlayer;
        }
        else if (pBlock.BlockObjectiveType == BlockObjectiveType.Coin && pBlock.IsFirstCollision)
        {
            StartCoroutine(CountTo(_data.GoldData.GetBankCoins(), 0.01f));
        }
    }

    private void HandleCoinReachedPlayer()
    {
        _coinSpawner.OnCoinReachedPlayer -= HandleCoinReachedPlayer;
        StartCoroutine(CountTo(_data.GoldData.GetBankCoins(), _coinAnimationDuration));
    }

    /// <summary>
    /// Counts from the displayed value to pTarget over pDuration seconds, rounding each
    /// interpolated value up. For example, 5 to 8 over 1 s shows 6 at progress 0.1, since 5.3
    /// rounds up to 6. Each new value pops the coin icon to 1.2 scale, which then shrinks by
    /// _coinScaleSpeed per second, not below 1, while the value holds. After the loop the exact
    /// target is shown at normal scale; this also covers a zero or negative duration, where the
    /// loop body never runs.
    /// </summary>
    private IEnumerator CountTo(int pTarget, float pDuration)
    {
        int start = _currentCoinValue;
        // Starting at -1 makes the first frame count as a change for any non-negative value, so
        // the icon pops at once.
        int lastValue = -1;

        float currentScale = 1;
        for (float timer = 0; timer < pDuration; timer += Time.deltaTime)
        {
            float progress = timer / pDuration;
            int newValue = (int)Math.Ceiling(Mathf.Lerp(start, pTarget, progress));

            if (newValue != lastValue)
            {
                currentScale = 1.2f;
            }
            else if (currentScale > 1)
            {
                currentScale -= _coinScaleSpeed * Time.deltaTime;
                currentScale = Mathf.Max(1, currentScale);
            }

            _coinIcon.transform.localScale = currentScale * Vector3.one;

            // Updated on every frame, so a CountTo started in the middle of another one begins
            // from the value on screen.
            _currentCoinValue = newValue;
            string coinText = string.Empty;
            if (_currentCoinValue < 10)
            {
                coinText = "0" + _currentCoinValue;
            }
            else
            {
                coinText = _currentCoinValue.ToString();
            }
            _coinsText.text = coinText;
            lastValue = newValue;

            yield return new WaitForEndOfFrame();
        }

        _currentCoinValue = pTarget;
        _coinIcon.transform.localScale = Vector3.one;
        string endCoinText = string.Empty;
        if (_currentCoinValue < 10)
        {
            endCoinText = "0" + _currentCoinValue;
        }
        else
        {
            endCoinText = _currentCoinValue.ToString();
        }
        _coinsText.text = endCoinText;
    }
}
