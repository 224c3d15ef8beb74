/*
 * Plays boss sounds through MasterAudio sound groups. An action's sounds are timed against its
 * tell and duration; the other sounds play on demand.
 */
using System.Collections;
using DarkTonic.MasterAudio;
using UnityEngine;

public class BossSound : MonoBehaviour
{
    [SoundGroup]
    public string     _collisionSound;
    [SoundGroup]
    public string     _deathSound;   
    [SoundGroup]
    public string     _laughSound = "BossLaughLong";
    private   string  _currentSound;
    internal  void    PerformAction(BossActionConfig pAction) { StartCoroutine(PlaySound(pAction)); }

    private IEnumerator PlaySound(BossActionConfig pAction)
    {
        if(!string.IsNullOrEmpty(pAction.TellSound))
        {
            MasterAudio.PlaySound(pAction.TellSound);
        }
        // With a tell of 1 and a duration of 2, the tell sound starts at 0, the action sound
        // starts at 0.95 and it stops at 2.9 seconds. A duration of 0.05 or less lets the sound
        // play out without being stopped.
        yield return new WaitForSeconds(pAction.TellDuration - 0.05f);
	    if(!string.IsNullOrEmpty(pAction.Sound))
	    {
		     MasterAudio.PlaySound(pAction.Sound);  
	    }
        if(pAction.Duration > 0.05f)
        {
		    yield return new WaitForSeconds(pAction.Duration - 0.05f);
            if(!string.IsNullOrEmpty(pAction.Sound))
            {
	            MasterAudio.StopAllOfSound(pAction.Sound);
            }
        }
    }

    internal void HandleSelletecCollision()
    {
        MasterAudio.PlaySound(_collisionSound);
    }

    internal void HandleDeath()
    {
        MasterAudio.PlaySound(_deathSound);
    }

    internal void TriggerLaugh()
    {
        MasterAudio.PlaySound(_laughSound);
    }
}
