/*
 * Holds the five categories of character customization items and the two color palettes, and keeps
 * the player's progress for them in PlayerPrefsElite: unlocked item ids per category, redeemed
 * codes and a pending loot-box list. Unlocks are stored as one int array of ids per category. Ids
 * are appended in unlock order and read back reversed, so the newest comes first, then mapped onto
 * category entries by linear search. Loot boxes are stored as JSON StorableItem strings and
 * resolved back through GetItem by type and id. The highlighted item lives only in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AssetsData
{
	/// <summary>
	/// Key of a string array of redeemed codes, appended by StoreCode and read by GetUnlockedCodes.
	/// </summary>
	const string KEY_UNLOCKED_CODES = "codes_unlocked";
	
	/// <summary>
	/// Each of these five keys holds an int array of unlocked ids for one category. UnlockItem
	/// appends to it, and the Get*IDs and *Unlocked methods read it.
	/// </summary>
	const string KEY_HELMET_ID = "helmet_id";
	const string KEY_HELMET_ATTACHMENT_ID = "helmet_attachment_id";
	const string KEY_EYES_ID = "eyes_id";
	const string KEY_NOSE_ID = "nose_id";
	const string KEY_MOUTH_ID = "mouth_id";
	/// <summary>
	/// Key of a string array with one JSON-serialized StorableItem per pending loot box.
	/// </summary>
	const string KEY_CURRENT_LOOT_BOXES = "current_loot_boxes";
	CharacterCustomizationItems _allHelmets;
	CharacterCustomizationItems _allHelmetAttachments;
	CharacterCustomizationItems _allEyes;
	CharacterCustomizationItems _allNoses;
	CharacterCustomizationItems _allMouths;
	CharacterCustomizationColors _itemColors;
	CharacterCustomizationColors _skinAndNoseColors;
	/// <summary>
	/// The same five categories in a fixed order: helmets, attachments, eyes, noses, mouths.
	/// GetItemFromUnlockCode searches them in this order.
	/// </summary>
	List<CharacterCustomizationItems> _allItems;

	public AssetsData(CharacterCustomizationItems pAllHelmets, CharacterCustomizationItems pAllHelmetAttachments, CharacterCustomizationItems pAllEyes, 
		CharacterCustomizationItems pAllNoses, CharacterCustomizationItems pAllMouths, CharacterCustomizationColors pItemColors, CharacterCustomizationColors pSkinAndNoseColors)
	{
		_allHelmets = pAllHelmets;
		_allHelmetAttachments = pAllHelmetAttachments;
		_allEyes = pAllEyes;
		_allNoses = pAllNoses;
		_allMouths = pAllMouths;
		
		_allItems = new List<CharacterCustomizationItems>();
		_allItems.Add(_allHelmets);
		_allItems.Add(_allHelmetAttachments);
		_allItems.Add(_allEyes);
		_allItems.Add(_allNoses);
		_allItems.Add(_allMouths);

		// The duplicate check only logs errors and neither throws nor removes entries, so
		// construction always completes even with bad data.
		CheckForDuplicates();

		_itemColors = pItemColors;
		_skinAndNoseColors = pSkinAndNoseColors;
	}
	public CharacterCustomizationItems AllHelmets {
		get {
			return _allHelmets;
		}
	}

	public CharacterCustomizationItems AllHelmetAttachments {
		get {
			return _allHelmetAttachments;
		}
	}

	public CharacterCustomizationItems AllEyes {
		get {
			return _allEyes;
		}
	}

	public CharacterCustomizationItems AllNoses {
		get {
			return _allNoses;
		}
	}

	/// <summary>
	/// Attachments come first, then helmets, eyes, noses and mouths, each sublist newest first. Ids
	/// that no longer match an entry are dropped.
	/// </summary>
	internal List<CharacterCustomizationItem> GetUnlockedItems()
	{
		List<CharacterCustomizationItem> items = new List<CharacterCustomizationItem>();
		items.AddRange(GetUnlockedHelmetAttachments());
		items.AddRange(GetUnlockedHelmets());
		items.AddRange(GetUnlockedEyes());
		items.AddRange(GetUnlockedNoses());
		items.AddRange(GetUnlockedMouths());
		return items;
	}

	public CharacterCustomizationItems AllMouths {
		get {
			return _allMouths;
		}
	}

	public List<CharacterCustomizationItems> AllItems {
		get {
			return _allItems;
		}
	}
	
	public CharacterCustomizationColors ItemColors {
		get {
			return _itemColors;
		}
	}

	public CharacterCustomizationColors SkinAndNoseColors {
		get {
			return _skinAndNoseColors;
		}
	}

	internal bool HasDueLootBoxes()
	{
		// Counts every stored entry, including ones whose id no longer resolves, because
		// GetCurrentLootBoxes keeps those as nulls.
		return GetCurrentLootBoxes().Count>0;
	}

	internal List<CharacterCustomizationItem> GetCurrentLootBoxes()
	{
		List<CharacterCustomizationItem> boxes = new List<CharacterCustomizationItem>();
		string[] stringLootBoxes = PlayerPrefsElite.GetStringArray(KEY_CURRENT_LOOT_BOXES);
		foreach (string item in stringLootBoxes)
		{
			// Name is written alongside Type and Id, but only Type and Id are used to find the
			// item again.
			StorableItem storableItem = JsonUtility.FromJson<StorableItem>(item);
			CharacterCustomizationItem customizationItem = GetItem(storableItem.Type, storableItem.Id);
			// A failed lookup adds null here, unlike the GetUnlocked* methods, which skip nulls.
			boxes.Add(customizationItem);
		}
		return boxes;
	}

	internal void ClearCurrentLootBoxes()
	{
		PlayerPrefsElite.DeleteKey(KEY_CURRENT_LOOT_BOXES);
	}

	internal void SetCurrentLootBoxes(List<CharacterCustomizationItem> pItems)
	{
		// Clearing first makes the call replace the stored list rather than extend it. Each
		// AddValueToStringArray rereads and rewrites the whole array, so n items cost n writes.
		ClearCurrentLootBoxes();
		foreach (CharacterCustomizationItem current in pItems)
		{
			string data = JsonUtility.ToJson(new StorableItem { Type = current.Type, Id = current.Id, Name = current.name });
			GameData.AddValueToStringArray(KEY_CURRENT_LOOT_BOXES, data);
		}
	}

	/// <summary>
	/// Returns null when the type is not one of the five cases or the id is absent. In the id case
	/// both the category lookup's log line and the error below appear.
	/// </summary>
	internal CharacterCustomizationItem GetItem(CustomizationType pType, int pId)
	{
		CharacterCustomizationItem item = null;
		switch (pType)
		{
		case CustomizationType.Helmet:
			item = GetHelmet(pId);
			break;
		case CustomizationType.HelmetAttachment:
			item = GetHelmetAttachment(pId);
			break;
		case CustomizationType.Eyes:
			item = GetEyes(pId);
			break;
		case CustomizationType.Nose:
			item = GetNose(pId);
			break;
		case CustomizationType.Mouth:
			item = GetMouth(pId);
			break;
		}
		if (item == null)
        {
			Debug.LogError("Found no asset of type "+pType + " with id "+pId);
        }
		return item;
	}

	internal List<CharacterCustomizationItem> GetUnlockedHelmets()
	{
		List<CharacterCustomizationItem> items = new List<CharacterCustomizationItem>();
		// Ids arrive newest first, so the returned items keep that order.
		List<int> ids = GetUnlockedHelmetIDs();
		foreach (int id in ids)
		{
			CharacterCustomizationItem item = GetHelmet(id);
			// Skips stored ids that match no entry, for example after an asset was removed from
			// the category.
			if (item != null)
			{
				items.Add(item);
			}
		}
		return items;
	}

	/// <summary>
	/// Reads storage on every call. Returns false for a type outside the five cases.
	/// </summary>
	internal bool IsItemUnlocked(CharacterCustomizationItem pItem)
	{
		bool unlocked = false;
		switch (pItem.Type)
		{
		case CustomizationType.Helmet:
			unlocked = HelmetUnlocked(pItem);
			break;
		case CustomizationType.HelmetAttachment:
			unlocked = HelmetAttachmentUnlocked(pItem);
			break;
		case CustomizationType.Eyes:
			unlocked = EyesUnlocked(pItem);
			break;
		case CustomizationType.Nose:
			unlocked = NoseUnlocked(pItem);
			break;
		case CustomizationType.Mouth:
			unlocked = MouthUnlocked(pItem);
			break;
		}
		return unlocked;
	}

	internal List<CharacterCustomizationItem> GetUnlockedHelmetAttachments()
	{
		List<CharacterCustomizationItem> items = new List<CharacterCustomizationItem>();
		List<int> ids = GetUnlockedHelmetAttachmentIDs();
		foreach (int id in ids)
		{
			CharacterCustomizationItem item = GetHelmetAttachment(id);
			if (item != null)
			{
				items.Add(item);
			}
		}
		return items;
	}

	internal List<CharacterCustomizationItem> GetUnlockedEyes()
	{
		List<CharacterCustomizationItem> items = new List<CharacterCustomizationItem>();
		List<int> ids = GetUnlockedEyesIDs();
		foreach (int id in ids)
		{
			CharacterCustomizationItem item = GetEyes(id);
			if (item != null)
			{
				items.Add(item);
			}
		}
		return items;
	}
	
	internal List<CharacterCustomizationItem> GetUnlockedNoses()
	{
		List<CharacterCustomizationItem> items = new List<CharacterCustomizationItem>();
		List<int> ids = GetUnlockedNoseIDs();
		foreach (int id in ids)
		{
			CharacterCustomizationItem item = GetNose(id);
			if (item != null)
			{
				items.Add(item);
			}
		}
		return items;
	}

	internal List<CharacterCustomizationItem> GetUnlockedMouths()
	{
		List<CharacterCustomizationItem> items = new List<CharacterCustomizationItem>();
		List<int> ids = GetUnlockedMouthIDs();
		foreach (int id in ids)
		{
			CharacterCustomizationItem item = GetMouth(id);
			if (item != null)
			{
				items.Add(item);
			}
		}
		return items;
	}

	List<CharacterCustomizationItem> GetAllUnlockedItems()
	{
		List<CharacterCustomizationItem> items = new List<CharacterCustomizationItem>();
		items.AddRange(GetUnlockedHelmets());
		items.AddRange(GetUnlockedHelmetAttachments());
		items.AddRange(GetUnlockedEyes());
		items.AddRange(GetUnlockedNoses());
		items.AddRange(GetUnlockedMouths());
		return items;
	}

	internal CharacterCustomizationItem GetHelmet(int pHelmetId)
    {
        // The first match wins. Duplicate ids are only reported at construction, so a later entry
        // sharing an id is never returned here.
        for (int i = 0; i < _allHelmets.Entries.Count; i++)
        {
			if (_allHelmets.Entries[i].Id == pHelmetId)
			{
				return _allHelmets.Entries[i];
			}
        }
		// A plain log, not an error. GetItem adds an error when it is the caller.
		Debug.Log("Couldn't find helmet with id "+pHelmetId);
		return null;
    }

	internal CharacterCustomizationItem GetHelmetAttachment(int pId)
	{
		for (int i = 0; i < _allHelmetAttachments.Entries.Count; i++)
		{
			if (_allHelmetAttachments.Entries[i].Id == pId)
			{
				return _allHelmetAttachments.Entries[i];
			}
		}
		Debug.Log("Couldn't find helmet attachment with id " + pId);
		return null;
	}

	internal CharacterCustomizationItem GetEyes(int pId)
	{
		for (int i = 0; i < _allEyes.Entries.Count; i++)
		{
			if (_allEyes.Entries[i].Id == pId)
			{
				return _allEyes.Entries[i];
			}
		}
		Debug.Log("Couldn't find eyes with id " + pId);
		return null;
	}

	internal CharacterCustomizationItem GetNose(int pId)
	{
		for (int i = 0; i < _allNoses.Entries.Count; i++)
		{
			if (_allNoses.Entries[i].Id == pId)
			{
				return _allNoses.Entries[i];
			}
		}
		Debug.Log("Couldn't find nose with id " + pId);
		return null;
	}
	internal CharacterCustomizationItem GetMouth(int pId)
	{
		for (int i = 0; i < _allMouths.Entries.Count; i++)
		{
			if (_allMouths.Entries[i].Id == pId)
			{
				return _allMouths.Entries[i];
			}
		}
		Debug.Log("Couldn't find mouth with id " + pId);
		return null;
	}

	void CheckForDuplicates()
    {
		CheckCategoryForDuplicates(_allHelmets);
		CheckCategoryForDuplicates(_allHelmetAttachments);
		CheckCategoryForDuplicates(_allEyes);
		CheckCategoryForDuplicates(_allNoses);
		CheckCategoryForDuplicates(_allMouths);
	}

	/// <summary>
	/// Compares each entry against all earlier ids, which is quadratic in the category size. For
	/// example, with ids 1, 4, 1, the third entry matches the stored 1 and is reported.
	/// </summary>
	void CheckCategoryForDuplicates(CharacterCustomizationItems pItems)
    {
		List<int> ids = new List<int>();
		foreach (CharacterCustomizationItem entry in pItems.Entries)
		{
			// A null entry is logged and contributes no id, so it cannot cause a duplicate report.
			if (entry == null)
			{
				Debug.LogError("Empty entry in item list");
				continue;
			}
			foreach (int id in ids)
			{
				if (entry.Id==id)
                {
					CharacterCustomizationItem conflictingItem = pItems.GetEntry(id);
					Debug.LogError("Got a duplicate id ("+id +") for item category "+ entry.Type + ". Conflicting items " + entry.name + " and " + conflictingItem.name);
					// Stops at the first duplicate in this category, so further duplicates here go
					// unreported until it is resolved. The other categories are still checked by
					// CheckForDuplicates.
					return;
				}
			}
			ids.Add(entry.Id);
		}
	}

	/// <summary>
	/// Only noses use the skin palette. Every other listed type shares the item palette, and an
	/// unlisted type gets null.
	/// </summary>
	internal CharacterCustomizationColors GetColorsForItem(CustomizationType pType)
	{
		switch (pType)
		{
		case CustomizationType.Helmet:
			return _itemColors;
		case CustomizationType.HelmetAttachment:
			return _itemColors;
		case CustomizationType.Eyes:
			return _itemColors;
		case CustomizationType.Nose:
			return _skinAndNoseColors;
		case CustomizationType.Mouth:
			return _itemColors;
		}
		return null;
	}

	/// <summary>
	/// Dispatches by Type to the category key. A type outside the five cases changes nothing.
	/// </summary>
	internal void UnlockItem(CharacterCustomizationItem pItem)
	{
		switch (pItem.Type)
		{
		case CustomizationType.Helmet:
			UnlockHelmet(pItem.Id);
			break;
		case CustomizationType.HelmetAttachment:
			UnlockHelmetAttachment(pItem.Id);
			break;
		case CustomizationType.Eyes:
			UnlockEyes(pItem.Id);
			break;
		case CustomizationType.Nose:
			UnlockNose(pItem.Id);
			break;
		case CustomizationType.Mouth:
			UnlockMouth(pItem.Id);
			break;
		}
	}
	/// <summary>
	/// Returns the first category match in _allItems order, or null when no category recognizes the
	/// code.
	/// </summary>
	internal CharacterCustomizationItem GetItemFromUnlockCode(string pCode)
	{
		foreach (CharacterCustomizationItems items in _allItems)
		{
			CharacterCustomizationItem item = items.GetEntryFromUnlockCode(pCode);
			if (item != null)
			{
				return item;
			}
		}
		return null;
	}

	internal void UnlockHelmet(int pId)
	{
		UnlockItem(KEY_HELMET_ID, pId);
	}

	internal void UnlockHelmetAttachment(int pId)
	{
		UnlockItem(KEY_HELMET_ATTACHMENT_ID, pId);
	}

	internal void UnlockEyes(int pId)
	{
		UnlockItem(KEY_EYES_ID, pId);
	}

	internal void UnlockNose(int pId)
	{
		UnlockItem(KEY_NOSE_ID, pId);
	}

	internal void UnlockMouth(int pId)
	{
		UnlockItem(KEY_MOUTH_ID, pId);
	}

	/// <summary>
	/// Reads the stored ids and appends only when absent, so each id appears once. With stored
	/// [3,7], unlocking 7 leaves the array unchanged and unlocking 5 gives [3,7,5].
	/// </summary>
	void UnlockItem(string pKey, int pId)
	{
		List<int> ids = PlayerPrefsElite.GetIntArray(pKey).ToList();
		if (!ids.Contains(pId))
		{
			GameData.AddValueToIntArray(pKey, pId);
		}
	}

	internal List<int> GetUnlockedHelmetIDs()
	{
		List<int> unlockedHelmetIds = PlayerPrefsElite.GetIntArray(KEY_HELMET_ID).ToList();
		// Reversing puts the newest first: stored [3,7,5] is returned as [5,7,3].
		unlockedHelmetIds.Reverse();
		return unlockedHelmetIds;
	}

	internal List<int> GetUnlockedHelmetAttachmentIDs()
	{
		List<int> unlockedHelmetAttachmentIds = PlayerPrefsElite.GetIntArray(KEY_HELMET_ATTACHMENT_ID).ToList();
		unlockedHelmetAttachmentIds.Reverse();
		return unlockedHelmetAttachmentIds;
	}

	internal List<int> GetUnlockedEyesIDs()
	{
		List<int> unlockedEyesIds = PlayerPrefsElite.GetIntArray(KEY_EYES_ID).ToList();
		unlockedEyesIds.Reverse();
		return unlockedEyesIds;
	}

	internal List<int> GetUnlockedNoseIDs()
	{
		List<int> unlockedNoseIds = PlayerPrefsElite.GetIntArray(KEY_NOSE_ID).ToList();
		unlockedNoseIds.Reverse();
		return unlockedNoseIds;
	}

	internal List<int> GetUnlockedMouthIDs()
	{
		List<int> unlockedMouthIds = PlayerPrefsElite.GetIntArray(KEY_MOUTH_ID).ToList();
		unlockedMouthIds.Reverse();
		return unlockedMouthIds;
	}
	
	internal bool HelmetUnlocked(CharacterCustomizationItem pEntry)
	{
		// Reads storage fresh and scans linearly, so an unlock made just before the call is seen.
		return PlayerPrefsElite.GetIntArray(KEY_HELMET_ID).ToList().Contains(pEntry.Id);
	}
	internal bool HelmetAttachmentUnlocked(CharacterCustomizationItem pEntry)
	{
		return PlayerPrefsElite.GetIntArray(KEY_HELMET_ATTACHMENT_ID).ToList().Contains(pEntry.Id);
	}

	internal bool MouthUnlocked(CharacterCustomizationItem pEntry)
	{
		return PlayerPrefsElite.GetIntArray(KEY_MOUTH_ID).ToList().Contains(pEntry.Id);
	}

	internal bool NoseUnlocked(CharacterCustomizationItem pEntry)
	{
		return PlayerPrefsElite.GetIntArray(KEY_NOSE_ID).ToList().Contains(pEntry.Id);
	}

	internal bool EyesUnlocked(CharacterCustomizationItem pEntry)
	{
		return PlayerPrefsElite.GetIntArray(KEY_EYES_ID).ToList().Contains(pEntry.Id);
	}

	/// <summary>
	/// Skips codes already stored, so the code array holds each code once.
	/// </summary>
	public void StoreCode(string pCode)
    {
		if (CodeAlreadyUnlocked(pCode))
        {
			Debug.Log("Code already unlocked");
			return;
        }
		GameData.AddValueToStringArray(KEY_UNLOCKED_CODES, pCode);
	}

	public List<string> GetUnlockedCodes()
	{
		return PlayerPrefsElite.GetStringArray(KEY_UNLOCKED_CODES).ToList();
	}

	public bool CodeAlreadyUnlocked(string pCode)
    {
		List<string> codes = GetUnlockedCodes();
		foreach (string code in codes)
		{
			// string.Equals(string) is an ordinal, case-sensitive comparison, so "ABC" and "abc"
			// count as different codes.
			if (code.Equals(pCode))
			{
				return true;
			}
        }
		return false;
    }

	/// <summary>
	/// Removes the five unlock arrays, the loot_type_ and loot_id_ keys and the current loot boxes.
	/// The redeemed-code array is not deleted here.
	/// </summary>
	internal void ClearData()
	{
		PlayerPrefs.DeleteKey(KEY_HELMET_ATTACHMENT_ID);
		PlayerPrefs.DeleteKey(KEY_HELMET_ID);
		PlayerPrefs.DeleteKey(KEY_EYES_ID);
		PlayerPrefs.DeleteKey(KEY_NOSE_ID);
		PlayerPrefs.DeleteKey(KEY_MOUTH_ID);
		for (int i = 0; i < 3; i++)
		{
			PlayerPrefsElite.DeleteKey("loot_type_" + i);
			PlayerPrefsElite.DeleteKey("loot_id_" + i);
		}
		PlayerPrefsElite.DeleteKey(KEY_CURRENT_LOOT_BOXES);
	}

	/// <summary>
	/// Kept only in memory and never persisted. It starts null for each new AssetsData.
	/// </summary>
	private CharacterCustomizationItem _highlightedItem;
	internal void ClearHighlightedItem()
	{
		_highlightedItem = null;
	}
	internal CharacterCustomizationItem GetHighlightedItem()
	{
		return _highlightedItem;
	}

	internal void SetHighlightedItem(CharacterCustomizationItem pItem)
	{
		_highlightedItem = pItem;
	}

	/// <summary>
	/// Goes through UnlockItem, so ids already unlocked are not stored twice. New ids are appended
	/// in entry order, category by category.
	/// </summary>
	internal void UnlockItemsCheat()
    {
		Debug.LogError("TODO: THIS CHEAT SHOULD NOT BE USED IN FINAL PRODUCT");
		UnlockAll(AllHelmets.Entries);
		UnlockAll(AllHelmetAttachments.Entries);
		UnlockAll(AllEyes.Entries);
		UnlockAll(AllNoses.Entries);
		UnlockAll(AllMouths.Entries);
	}

	/// <summary>
	/// A null entry in the list throws a NullReferenceException when UnlockItem reads its Type.
	/// </summary>
	private void UnlockAll(List<CharacterCustomizationItem> pEntries)
	{
		for (int i = 0; i < pEntries.Count; i++)
		{
			UnlockItem(pEntries[i]);
		}
	}
	
}
