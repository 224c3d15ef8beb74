/*
 * Defines a loot segment that starts at a given level, with a gold bar value, regular and premium
 * items, and a premium chance in percent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GoldbarLootSegment
{
    [Tooltip("Inclusive")]
    public int StartLevel;

    public int GoldbarValue;

    public List<CharacterCustomizationItem> Items;

    public List<CharacterCustomizationItem> PremiumItems;

    [Range(0, 100)]
    public int PremiumChance = 20;
}
