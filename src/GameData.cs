/*
 * Creates and owns one instance of each persistent-data class and exposes them through properties,
 * and offers static helpers that append a value to a PlayerPrefsElite array. Construction order
 * matters: ApplicationData is built before SetsData receives it, and AssetsData before GiftData,
 * so those pairs share the same instances.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class GameData
{
    LevelData _levelData;
    ApplicationData _applicationsData;
    SetsData _setsData;
    AssetsData _assetsData;
    GoldData _goldData;
    GiftData _giftData;

    public GameData(AllCustomizationItems pItems)
    {
        _levelData = new LevelData();
        _applicationsData = new ApplicationData();
        _setsData = new SetsData(_applicationsData);
        // The AssetsData constructor runs its duplicate-id check here, once per GameData.
        _assetsData = new AssetsData(pItems.AllHelmets, pItems.AllHelmetAttachments, pItems.AllEyes, pItems.AllNoses, pItems.AllMouths, pItems.ItemColors, pItems.SkinAndNoseColors);
        _goldData = new GoldData();
        _giftData = new GiftData(_assetsData);
    }

    public LevelData LevelData
    {
        get
        {
            return _levelData;
        }
    }

    public ApplicationData ApplicationData
    {
        get
        {
            return _applicationsData;
        }
    }

    public SetsData SetData
    {
        get
        {
            return _setsData;
        }
    }

    public AssetsData AssetsData
    {
        get
        {
            return _assetsData;
        }
    }

    public GoldData GoldData
    {
        get
        {
            return _goldData;
        }
    }

    public GiftData GiftData
    {
        get
        {
            return _giftData;
        }
    }

    /// <summary>
    /// Read-modify-write of the whole array: stored ["a"] plus "b" becomes ["a","b"]. There is no
    /// duplicate check, so callers such as StoreCode test first.
    /// </summary>
    internal static void AddValueToStringArray(string pKey, string pValue)
    {
		List<string> items = PlayerPrefsElite.GetStringArray(pKey).ToList();
		items.Add(pValue);
		PlayerPrefsElite.SetStringArray(pKey, items.ToArray());
	}

    /// <summary>
    /// Same pattern for ints. AssetsData.UnlockItem checks for the id before calling, which keeps
    /// unlock arrays free of repeats.
    /// </summary>
    internal static void AddValueToIntArray(string pKey, int pValue)
    {
		List<int> items = PlayerPrefsElite.GetIntArray(pKey).ToList();
		items.Add(pValue);
		PlayerPrefsElite.SetIntArray(pKey, items.ToArray());
	}
}
