/*
 * Keeps a stack of unopened gift items in PlayerPrefsElite as JSON StorableItem strings, resolving
 * each back to an item through the shared AssetsData. Every change reads the whole list, edits it
 * in memory and rewrites it through StoreGifts. PopLatestUnopenedGift takes the most recently
 * added gift, and ParseGift turns "Type;Id" text into an item.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GiftData
{
	const string KEY_UNOPENED_GIFTS = "unopened_gifts";
	AssetsData _assetsData;
	public GiftData(AssetsData pAssetData)
    {
		_assetsData = pAssetData;
	}

    internal void ClearGifts()
    {
		PlayerPrefsElite.DeleteKey(KEY_UNOPENED_GIFTS);
	}

	internal void AddGiftToQueue(CustomizationType pItemType, int pItemId)
    {
		// Resolving first means an unknown type or id is logged and never enters the queue.
		CharacterCustomizationItem item = _assetsData.GetItem(pItemType, pItemId);
		if (item==null)
        {
			Debug.LogError("Unable to store unopened gift "+ pItemType + pItemId);
        }
        else
        {
			List<CharacterCustomizationItem> currentGifts = GetAllUnopenedGifts();
			currentGifts.Add(item);
			StoreGifts(currentGifts);
		}
	}

	internal bool OwnGift(CharacterCustomizationItem pItem)
	{
		// True when the item is either waiting in the gift queue or already unlocked.
		bool owned = false;
		List<CharacterCustomizationItem> currentGifts = GetAllUnopenedGifts();
		List<CharacterCustomizationItem> unlockedItems = _assetsData.GetUnlockedItems();
		if (currentGifts.Contains(pItem))
		{
			owned = true;
		}
		else if (unlockedItems.Contains(pItem))
		{
			owned = true;
		}
		return owned;
	}

	private void StoreGifts(List<CharacterCustomizationItem> currentGifts)
    {
		// Clearing then appending replaces the stored list. An empty list leaves the key deleted.
		ClearGifts();
		foreach (CharacterCustomizationItem item in currentGifts)
		{
			string data = JsonUtility.ToJson(new StorableItem { Type = item.Type, Id = item.Id, Name = item.name });
			GameData.AddValueToStringArray(KEY_UNOPENED_GIFTS, data);
		}
	}

    internal CharacterCustomizationItem PopLatestUnopenedGift()
    {
		List<CharacterCustomizationItem> currentGifts = GetAllUnopenedGifts();
		if (currentGifts.Count==0)
        {
			Debug.LogWarning("No available gifts");
			return null;
        }
		// The last element is the newest added. With queue [A,B,C], C is returned and [A,B] is
		// stored.
		CharacterCustomizationItem giftToReturn = currentGifts[currentGifts.Count-1];
		// List.Remove drops the first equal element, so with the same item queued twice, [A,B,A]
		// becomes [B,A].
		currentGifts.Remove(giftToReturn);
		StoreGifts(currentGifts);
		return giftToReturn;
    }

	public List<CharacterCustomizationItem> GetAllUnopenedGifts()
	{
		List<CharacterCustomizationItem> unopenedGifts = new List<CharacterCustomizationItem>();
		string[] gifts = PlayerPrefsElite.GetStringArray(KEY_UNOPENED_GIFTS);
		foreach (string item in gifts)
		{
			StorableItem storableItem = JsonUtility.FromJson<StorableItem>(item);
			CharacterCustomizationItem customizationItem = _assetsData.GetItem(storableItem.Type, storableItem.Id);
			// Adds null when a stored id no longer resolves, and Pop can then return that null.
			unopenedGifts.Add(customizationItem);
		}
		return unopenedGifts;
	}

	public CharacterCustomizationItem ParseGift(string pData)
    {
		// Expects "Type;Id". For example, "Helmet; 12" yields Helmet and 12, and any further
		// fields are ignored.
		string[] words = pData.Split(';');
		if (words.Length<2)
        {
			Debug.LogError("Incorrect gift data format");
			return null;
        }
		string typeString = words[0].Trim();
		string idString = words[1].Trim();
		int id = -1;
		// TryParse writes 0 on failure and replaces the -1, so "Eyes;x" looks up Eyes id 0.
		int.TryParse(idString, out id);
		CustomizationType type = CustomizationType.Eyes;
        try
        {
			// Matching ignores case, so "helmet" works. Enum.Parse also accepts a numeric string
			// as the enum value.
			type = (CustomizationType)Enum.Parse(typeof(CustomizationType), typeString, true);
		}
		catch (ArgumentException e)
		{
			Debug.LogError("Couldn't parse CustomizationType string. Error: "+e.Message);
			return null;
		}

		return _assetsData.GetItem(type,id);
	}
}
