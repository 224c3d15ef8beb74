/*
 * Plays Master Audio sound groups for selletec events. Init wires up wall hits from the movement,
 * speed boosts and block or boss collisions from the engine, powerup activation and finish, and
 * level load and unload. Objective and boss completion events come from each level, so they are
 * subscribed when a level loads and removed when it unloads, which keeps handlers from piling up
 * across levels. The string fields hold sound group names chosen in the inspector.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class SelletecSounds : MonoBehaviour
{

    private SelletecMovement _selletecMovement;

    [SoundGroup]
    public string _hitWall;

    [SoundGroup]
    public string _wrongTackle;

    [SoundGroup]
    public string _gameOver;

    [SoundGroup]
    public string _speedBoost;

    [SoundGroup]
    public string _objectiveComplete;

    [SoundGroup]
    public string _sideTackle;
    [SoundGroup]
    public string _sideTackleRegular;

    GameLoopManager _loopMan;

    LevelManager _levelMan;

    public void Init(SelletecMovement pSelletecMovement, GameLoopManager pLoopMan, LevelManager pLevelMan, SelletecPowerup pSelletecPower)
    {
        _selletecMovement = pSelletecMovement;

        _loopMan = pLoopMan;
        _selletecMovement.OnWallHit += HandleWallCollision;

        _loopMan.Engine.OnSpeedBoost += HandleSpeedBoost;

        pSelletecPower.OnActivatedPowerup += HandleActivatedPowerup;
        pSelletecPower.OnFinishedPowerup += HandleFinishedPowerup;


        _loopMan.Engine.OnCollision += HandleBlockCollision;
        _loopMan.Engine.OnBossCollision += HandleBossCollision;

        _levelMan = pLevelMan;
        _levelMan.OnLevelLoaded += HandleLevelLoaded;
        _levelMan.OnLevelUnloaded += HandleLevelUnloaded;
    }

    void HandleLevelLoaded(Level pLevel)
    {
        pLevel.OnObjectiveComplete += HandleObjectiveComplete;
        pLevel.OnBossComplete += HandleBossComplete;
    }

    void HandleLevelUnloaded(Level pLevel)
    {
        pLevel.OnObjectiveComplete -= HandleObjectiveComplete;
        pLevel.OnBossComplete -= HandleBossComplete;
    }


    void HandleFinishedPowerup(PowerupSettings pPowerup)
    {
        // The sound group name comes from the powerup's own settings rather than from a field
        // here.
        MasterAudio.PlaySound(pPowerup.FinishedSound);
    }

    void HandleActivatedPowerup(PowerupSettings pPowerup)
    {
        MasterAudio.PlaySound(pPowerup.ActivateSound);
    }

    void HandleObjectiveComplete(Level obj)
    {
        MasterAudio.PlaySound(_objectiveComplete);
    }
    void HandleBossComplete(BossConfig obj)
    {
        MasterAudio.PlaySound(_objectiveComplete);
    }

    void HandleBlockCollision(Block pBlock, CollisionType pCollisionType)
    {
        // Sounds play only on a block's first collision, so repeated contacts with the same block
        // stay silent.
        if (!pBlock.IsFirstCollision)
        {
            return;
        }
        switch (pCollisionType)
        {
            case CollisionType.Side:
                // Blocks holding coins use a different side tackle sound; a negative coin count
                // plays neither sound.
                if (pBlock.Coins > 0)
                {
                    MasterAudio.PlaySound(_sideTackle);
                }
                if (pBlock.Coins == 0)
                {
                    MasterAudio.PlaySound(_sideTackleRegular);
                }
                break;
            // All death types share the wrong tackle sound; any other collision type plays
            // nothing.
            case CollisionType.DeathFront:
                MasterAudio.PlaySound(_wrongTackle);
                break;
            case CollisionType.DeathSide:
                MasterAudio.PlaySound(_wrongTackle);
                break;
            case CollisionType.DeathSqueeze:
                MasterAudio.PlaySound(_wrongTackle);
                break;
        }
    }

    void HandleBossCollision(CollisionType pType)
    {
        // Any boss collision other than DeathFront, side hits included, plays the side tackle
        // sound.
        if (pType == CollisionType.DeathFront)
        {
            MasterAudio.PlaySound(_wrongTackle);
        }
        else
        {
            MasterAudio.PlaySound(_sideTackle);
        }
    }

    void HandleDie()
    {
        MasterAudio.PlaySound(_wrongTackle);
    }

    void HandlePowerUp(PowerupType pPowerupType)
    {
        // The sound group name is the enum member's name.
        MasterAudio.PlaySound(pPowerupType.ToString());
    }

    void HandleSpeedBoost()
    {
        MasterAudio.PlaySound(_speedBoost);
    }

    public void HandleWallCollision()
    {
        MasterAudio.PlaySound(_hitWall);
    }
}
