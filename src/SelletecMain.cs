/*
 * Root component of the player character. Init wires the parts in dependency order: effects first,
 * then the powerup, which takes the modifiers. Size takes the powerup and modifiers, movement
 * takes size, and sounds come last. A loop-state subscription reapplies the active set and clears
 * the bear pick-up at Intro.
 */
using UnityEngine;

public class SelletecMain : MonoBehaviour
{
    [SerializeField]
    GameObject _placeholder;
    [SerializeField]
    SelletecVisual _selletecVisual;
    [SerializeField]
    SelletecMovement _movement;
    [SerializeField]
    GameplayConfig _config;
    [SerializeField]
    SelletecEffects _effects;
    [SerializeField]
    SelletecSounds _selletecSounds;
    [SerializeField]
    SelletecModifiers _modifiers;
    [SerializeField]
    SelletecPowerup _powerup;
    [SerializeField]
    SelletecSize _size;

    GameData _gameData;
    GameLoopManager _loopMan;
    LevelManager _levelMan;


    public SelletecMovement Movement
    {
        get { return _movement; }
    }

    public SelletecVisual SelletecVisual
    {
        get
        {
            return _selletecVisual;
        }
    }

    bool _isPickedUpByBear;
    public bool IsPickedUpByBear
    {
        get
        {
            return _isPickedUpByBear;
        }
    }

    public SelletecModifiers Modifiers {
        get
        {
            return _modifiers;
        }
    }

    public SelletecPowerup Powerup
    {
        get
        {
            return _powerup;
        }
    }
    public SelletecSize Size
    {
        get
        {
            return _size;
        }
    }

    internal void Init(GameData pGameData, GameLoopManager pLoopMan, LevelManager pLevelMan)
    {
        _loopMan = pLoopMan;
        _levelMan = pLevelMan;
        _placeholder.SetActive(false);
        _gameData = pGameData;
        _effects.Init(pLoopMan);

        // The order matters here, because size is set up with the powerup and movement with size.
        _powerup.Init(_loopMan, _modifiers, _levelMan);
        _size.Init(_config, _powerup, _modifiers);
        _movement.Init(pLoopMan, _size);

        _loopMan.OnChangedState += HandleChangedState;
        _selletecSounds.Init( _movement, _loopMan, _levelMan, _powerup);
    }

    void HandleChangedState(GameLoopState pPrevState, GameLoopState pNewState)
    {
        if(pNewState == GameLoopState.Intro)
        {
            _selletecVisual.Set(_gameData.SetData.GetActiveSet());
            _isPickedUpByBear = false;
        }
    }

    /// <summary>
    /// Being picked up sets the collision scale to 6, and being released resets the collision
    /// radius.
    /// </summary>
    public void SetPickedUpByBear(bool pIsPickedUp)
    {
        if(!pIsPickedUp)
            _size.ResetCollisionRadius();
        else
            _size.UpdateCollisionScale(6f);
        _isPickedUpByBear = pIsPickedUp;
    }
}
