/*
 * Plays speed-boost particles whenever the engine raises OnSpeedBoost, and starts up the manual
 * trail.
 */
using UnityEngine;

public class SelletecEffects : MonoBehaviour
{
    [SerializeField]
    ParticleSystem _speedBoostParticles;
    [SerializeField]
    SelletecManualTrail _selletecManualTrail;

    GameLoopManager _loopMan;
    internal void Init(GameLoopManager pLoopMan)
    {
        _loopMan = pLoopMan;
        _loopMan.Engine.OnSpeedBoost += HandleSpeedBoost;
        if(_selletecManualTrail != null)
        {
            _selletecManualTrail.Init(pLoopMan);
        }
        else
        {
            Debug.LogWarning("Selletec trail not found. Please add in inspector");
        }
    }

    void HandleSpeedBoost()
    {
        // The y part of the engine speed sets the particles' z velocity scaled by -0.1, so a speed
        // y of 20 gives -2.
        float speedY = _loopMan.Engine.CurrentSpeed.y;
        var vol = _speedBoostParticles.velocityOverLifetime;
        vol.z = -speedY * 0.1f;
        _speedBoostParticles.Play();
    }
}
