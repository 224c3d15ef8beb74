/*
 * Manages one held powerup and at most one active powerup. Hitting a block that awards a powerup
 * fills the held slot and replaces whatever was there. TriggerPowerup ends any active powerup,
 * applies the held one through the modifiers, spawns its effect and starts either a timer or a
 * collision-override count. The active powerup ends when that timer or count runs out, when the
 * current level starts its boss, or when the game loop enters Outro. Init must be called first,
 * because it connects every event source.
 */
using System;
using System.Collections;
using UnityEngine;

public class SelletecPowerup : MonoBehaviour
{
    [SerializeField] private AllPowerups _allPowerups;

    public Action<PowerupSettings> OnPickedUpPowerup;
    public Action<PowerupSettings> OnActivatedPowerup;
    public Action<PowerupSettings> OnFinishedPowerup;

    private PowerupEffect _activeEffect;
    private SelletecModifiers _modifiers;
    private GameLoopManager _loopMan;
    /// <summary>
    /// Holds the powerup waiting for TriggerPowerup, or null when the slot is empty.
    /// </summary>
    private PowerupSettings _inventoryPowerup;
    private PowerupSettings _activePowerup;
    private int _collisionOverridesLeft;
    private Coroutine _disableTimer;
    private LevelManager _levelMan;
    private Level _currentLevel;

    #region Properties
    public PowerupSettings InventoryPowerup { get { return _inventoryPowerup; } }
    public PowerupSettings ActivePowerup { get { return _activePowerup; } }
    #endregion Properties

    #region Initialization
    internal void Init(GameLoopManager pLoopMan, SelletecModifiers pModifiers, LevelManager pLevelMan)
    {
        _loopMan = pLoopMan;
        _modifiers = pModifiers;
        _levelMan = pLevelMan;
        _loopMan.Engine.OnCollision += HandleCollision;
        _loopMan.OnChangedState += HandleChangedState;
        _levelMan.OnLevelLoaded += HandleLevelLoaded;
        _levelMan.OnLevelUnloaded += HandleLevelUnloaded;
    }

    private void HandleLevelUnloaded(Level pLevel)
    {
        // _currentLevel must have been set by HandleLevelLoaded before this runs. The boss
        // subscription made there is removed here.
        _currentLevel.OnBossStarted -= HandleBossStarted;
        _currentLevel = null;
    }

    private void HandleLevelLoaded(Level pLevel)
    {
        _currentLevel = pLevel;
        _currentLevel.OnBossStarted += HandleBossStarted;
    }
    #endregion Initialization

    #region Behaviour
    private void HandleBossStarted(BossConfig arg1, BossMain arg2)
    {
        FinishActivePowerup();
    }

    private void HandleChangedState(GameLoopState pPrevState, GameLoopState pNewState)
    {
        if (pNewState == GameLoopState.Outro)
        {
            FinishActivePowerup();
        }
    }
    #endregion Behaviour

    #region Usage
    private void HandleCollision(Block pBlock, CollisionType pCollisionType)
    {
        // IsFirstCollision keeps later hits on the same block from awarding its powerup again.
        if (pBlock.AwardPowerupType != PowerupType.EMPTY && pBlock.IsFirstCollision)
        {
            _inventoryPowerup = _allPowerups.GetPowerup(pBlock.AwardPowerupType);
            if (OnPickedUpPowerup != null)
                OnPickedUpPowerup(_inventoryPowerup);
        }
    }

    internal void TriggerPowerup()
    {
        if (_inventoryPowerup != null)
        {
            // The old powerup is finished before the new modifiers are applied, because finishing
            // resets all modifiers.
            FinishActivePowerup();
            _modifiers.ApplyPowerup(_inventoryPowerup);
            _activePowerup = _inventoryPowerup;
            if (_activePowerup.EffectPrefab != null)
            {
                _activeEffect = Instantiate(_activePowerup.EffectPrefab, transform);
                _activeEffect.transform.localPosition = Vector3.zero;
            }
            _inventoryPowerup = null;

            // A non-zero Duration takes priority, and CollisionAmount is used only when Duration
            // is 0. With neither set, the powerup stays active until a boss starts, Outro is
            // reached or another powerup is triggered.
            if (_activePowerup.Duration != 0)
            {
                _disableTimer = StartCoroutine(DisablePowerupTimer(_activePowerup.Duration));
            }
            else if (_activePowerup.CollisionAmount > 0)
            {
                _collisionOverridesLeft = _activePowerup.CollisionAmount;
                _modifiers.OnOverrideUsed += HandleOverrideUsed;
            }

            if (OnActivatedPowerup != null)
                OnActivatedPowerup(_activePowerup);
        }
        else {
            Debug.Log("Clicked powerup button but there is no powerup");
        }
    }

    private void HandleOverrideUsed()
    {
        // Example: a CollisionAmount of 3 finishes the powerup on the third override.
        _collisionOverridesLeft--;
        if (_collisionOverridesLeft <= 0)
        {
            FinishActivePowerup();
        }
    }

    private IEnumerator DisablePowerupTimer(float pDuration)
    {
        yield return new WaitForSeconds(pDuration);
        FinishActivePowerup();
    }

    private void FinishActivePowerup()
    {
        // This is called from several places, so a call made with nothing active returns here.
        if (_activePowerup == null)
        {
            return;
        }
        if (_disableTimer != null)
        {
            StopCoroutine(_disableTimer);
            _disableTimer = null;
        }
        // The handler is removed even for timed powerups, and removing a handler that is not
        // attached has no effect.
        _modifiers.OnOverrideUsed -= HandleOverrideUsed;
        _modifiers.ResetModifiers();
        if (OnFinishedPowerup != null)
            OnFinishedPowerup(_activePowerup);
        if (_activeEffect != null)
        {
            _activeEffect.DestroyEffect();
            _activeEffect = null;
        }
        _collisionOverridesLeft = 0;
        _activePowerup = null;
    }
    #endregion Usage
}
