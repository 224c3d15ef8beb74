/*
 * Plays three staggered rows of particle bursts when a level objective completes, pushing each
 * burst sideways by the current forward speed. It subscribes to each Level on load and
 * unsubscribes on unload. A new session cancels a running sequence and clears every effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelCompleteEffects : MonoBehaviour {

	
	[SerializeField]
	float _timeBetweenRow;

	[SerializeField]
	List<ParticleSystem> _firstRow;
	[SerializeField]
	List<ParticleSystem> _secondRow;
	[SerializeField]
	List<ParticleSystem> _thirdRow;

	LevelManager _levelManager;
	GameEngine _engine;

    private void StopParticles () {

		foreach (ParticleSystem particleEffect in _firstRow) {
			particleEffect.Stop (true, ParticleSystemStopBehavior.StopEmittingAndClear);
		}
		foreach (ParticleSystem particleEffect in _secondRow) {
			particleEffect.Stop (true, ParticleSystemStopBehavior.StopEmittingAndClear);
		}
		foreach (ParticleSystem particleEffect in _thirdRow) {
			particleEffect.Stop (true, ParticleSystemStopBehavior.StopEmittingAndClear);
		}
	}

	internal void Init (LevelManager pLevelManager, GameEngine pEngine) {
		_levelManager = pLevelManager;
		_engine = pEngine;
		_levelManager.OnNewSession += HandleNewSession;
		_levelManager.OnLevelLoaded += HandleLevelLoaded;
		_levelManager.OnLevelUnloaded += HandleLevelUnloaded;
	}

	void HandleLevelLoaded (Level pLevel) {
		pLevel.OnObjectiveComplete += HandleObjectiveComplete;
	}

	void HandleLevelUnloaded (Level pLevel) {
		pLevel.OnObjectiveComplete -= HandleObjectiveComplete;
	}

	void HandleNewSession () {
		// The coroutine is stopped before clearing, so a half-finished sequence cannot start
		// further rows afterwards.
		StopAllCoroutines ();
		StopParticles ();
	}

	void HandleObjectiveComplete(Level pLevel)  {

        // The speed is read once here, so all three rows use the speed at the moment of
        // completion.
        StartCoroutine (TriggerParticles (_engine.CurrentSpeed.y));

            
    }

	IEnumerator TriggerParticles (float pSpeed) {
		// The side alternates across all rows without resetting. With three effects in the first
		// row at speed 20, x goes +20, -20, +20, and the second row starts at -20.
		bool isLeft = true;
		yield return new WaitForSeconds (_timeBetweenRow * 0.5f);
		foreach (ParticleSystem particleEffect in _firstRow) {			
			PlayParticle (pSpeed, isLeft, particleEffect);
			isLeft = !isLeft;
		}

		yield return new WaitForSeconds (_timeBetweenRow);
		foreach (ParticleSystem particleEffect in _secondRow) {
			PlayParticle (pSpeed, isLeft, particleEffect);
			isLeft = !isLeft;
		}
		yield return new WaitForSeconds (_timeBetweenRow);
		foreach (ParticleSystem particleEffect in _thirdRow) {
			PlayParticle (pSpeed, isLeft, particleEffect);
			isLeft = !isLeft;
		}
		yield return null;
	}

	static void PlayParticle (float pSpeed, bool isLeft, ParticleSystem particleEffect) {
		// velocityOverLifetime is a module handle, so setting x on this local copy changes the
		// particle system itself.
		var vel = particleEffect.velocityOverLifetime;
		vel.x = isLeft ? pSpeed : -pSpeed;
		particleEffect.Play ();
	}
}
