/*
 * Pairs a promo ad prefab with an inspector weight from 0 to 100.
 */
using UnityEngine;

[System.Serializable]
public class MidavikAdConfig
{
    [Range(0, 100)] public int Weight;
    public MidavikAd MidavikAdPrefab;
}
