/*
 * Keeps the selletec's collision radius in step with the size modifier and tweens its visual scale to
 * match. Init reads the base radius from the config and subscribes to powerup activation and
 * finish. It must run before any other call, since the other methods use the stored config and
 * modifiers.
 */
using UnityEngine;

public class SelletecSize : MonoBehaviour
{
    [SerializeField]
    Transform _sizableTransform;

    float _collisionRadius;
    public float CollisionRadius
    {
        get
        {
            return _collisionRadius;
        }
    }

    SelletecModifiers _modifiers;
    GameplayConfig _config;

    internal void Init(GameplayConfig pConfig, SelletecPowerup pPowerup, SelletecModifiers pModifiers)
    {
        _config = pConfig;
        _collisionRadius = _config.SelletecCollisionRadius;
        _modifiers = pModifiers;

        pPowerup.OnActivatedPowerup += HandleActivatedPowerup;
        pPowerup.OnFinishedPowerup += HandleFinishedPowerup;
    }

    void HandleFinishedPowerup(PowerupSettings pPowerup)
    {
        // Both powerup events recompute the same way: a base radius of 0.5 and a SizeModifier of 2
        // give a radius of 1 and a 0.2 second tween to scale 2.
        _collisionRadius = _config.SelletecCollisionRadius * _modifiers.SizeModifier;
        Vector3 scale = Vector3.one * _modifiers.SizeModifier;
        LeanTween.scale(_sizableTransform.gameObject, scale, 0.2f);
    }

    void HandleActivatedPowerup(PowerupSettings pPowerup)
    {
        _collisionRadius = _config.SelletecCollisionRadius * _modifiers.SizeModifier;
        Vector3 scale = Vector3.one * _modifiers.SizeModifier;
        LeanTween.scale(_sizableTransform.gameObject, scale, 0.2f);
    }

    /// <summary>
    /// Changes only the radius, not the visible scale; the factor stacks on top of the base radius
    /// and the size modifier.
    /// </summary>
    internal void UpdateCollisionScale(float pMultiplyScale)
    {
        _collisionRadius = pMultiplyScale * _config.SelletecCollisionRadius * _modifiers.SizeModifier;
    }

    internal void ResetCollisionRadius()
    {
        // Drops both the size modifier and any extra factor set by UpdateCollisionScale.
        _collisionRadius = _config.SelletecCollisionRadius;
    }
}
