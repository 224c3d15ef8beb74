/*
 * After an action's tell, picks one of its summon segments at random and raises OnSummonBlocks
 * with that segment and the action duration. It plays particles until 0.05 seconds before the
 * duration ends. An action with no segments does nothing here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class BossSummoner : MonoBehaviour
{
    [SerializeField] private ParticleSystem _summonParticles;
    public            Action<TextAsset, float> OnSummonBlocks;
    internal          void PerformAction(BossActionConfig pAction)
    {
        if(pAction.SummonSegments.Count > 0)
        {
            StartCoroutine(SummonBlocks(pAction));
        }
    }

    private IEnumerator SummonBlocks(BossActionConfig pAction)
    {
        yield return new WaitForSeconds(pAction.TellDuration);
        var blocks = pAction.SummonSegments.RandomItem();
        OnSummonBlocks?.Invoke(blocks, pAction.Duration);
        _summonParticles.Play();

        yield return new WaitForSeconds(pAction.Duration - 0.05f);
        _summonParticles.Stop();
    }
}
