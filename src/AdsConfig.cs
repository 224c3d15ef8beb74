/*
 * Holds ad settings and picks a weighted random in-house ad. GetRandomMidavikAdInstance drops
 * every ad whose prefab's OK button action is in the exception list, draws among the rest by
 * weight and instantiates the chosen prefab. GetNoConnectionAd instantiates the offline prefab
 * instead. Both return the MidavikAd component of the new instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdsConfig : ScriptableObject
{
    [Header("Midavik ads")]
    public List<MidavikAdConfig> MidavikAds;

    [Header("Offline ad")]
    public MidavikAd OfflineAdPrefab;

    public int MaxFreeLevel = 3;
    [Range(0, 100)]
    public int FreeInsaleProbability = 20;

    [Header("Ads weight")]
    [Range(0, 100)]
    public int LongAdWeight = 33;
    [Range(0, 100)]
    public int ShortAdWeight = 33;
    [Range(0, 100)]
    public int MidavikAdWeight = 33;

    internal MidavikAd GetRandomMidavikAdInstance(List<MidavikAdCloseType> pExceptions)
    {
        List<int> adWeights = new List<int>();
        int weightsSum = 0;

        List<MidavikAdConfig> noExceptionAds = new List<MidavikAdConfig>();
        foreach (MidavikAdConfig ad in MidavikAds)
        {
            if (!pExceptions.Contains(ad.MidavikAdPrefab.OkButtonAction))
            {
                noExceptionAds.Add(ad);
            }
            else
            {
                Debug.Log("Excluding ad with action " + ad.MidavikAdPrefab.OkButtonAction);
            }
        }

        // Returns null when every ad is excluded or the list is empty.
        if (noExceptionAds.Count <= 0)
        {
            Debug.LogError("No available midavik ads after exceptions");
            return null;
        }

        foreach (MidavikAdConfig config in noExceptionAds)
        {
            adWeights.Add(config.Weight);
        }
        foreach (int weight in adWeights)
        {
            weightsSum += weight;
        }
        int adIndex = 0;
        int sum = 0;
        // The integer overload of Random.Range excludes its upper bound, so rand runs from 0 to
        // weightsSum - 1. The first ad whose running total passes rand wins: weights 10 and
        // 30 give a sum of 40, so rand 0 to 9 picks the first ad and 10 to 39 the second. The
        // last running total equals weightsSum, so the loop always breaks on a valid index.
        double rand = UnityEngine.Random.Range(0, weightsSum);
        for (adIndex = 0; adIndex < adWeights.Count; ++ adIndex)
        {
            sum += adWeights[adIndex];
            if (sum > rand)
            {
                break;
            }
        }

        MidavikAdConfig adConfig = noExceptionAds[adIndex];
        Transform adInstance = Instantiate(adConfig.MidavikAdPrefab.transform);
        return adInstance.GetComponent<MidavikAd>();
    }

    internal MidavikAd GetNoConnectionAd()
    {
        Transform adInstance = Instantiate(OfflineAdPrefab.transform);
        return adInstance.GetComponent<MidavikAd>();
    }
}
