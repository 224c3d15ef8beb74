/*
 * Loot test bed built on a fresh GameData with cleared assets. Each Space asks the goldbar loot
 * config for three random items at the current gold level, passing in the unlocked list. It stores
 * them as the current loot boxes, unlocks one of them and raises the level. The Down arrow logs
 * the stored loot boxes.
 */
using System.Collections.Generic;
using UnityEngine;

public class LootTestGenerator : MonoBehaviour
{
	[SerializeField] GoldbarLootConfig			_lootConf;
	[SerializeField] AllCustomizationItems		_allItems;
	private GameData							_data;
	public int									CurrentGoldLevel = 1;

	void Start () {
		_data = new GameData (_allItems);
		_data.AssetsData.ClearData ();
		_lootConf.VerifyContent ();
	}

	// Update is called once per frame
	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Space)) {
					
			SpawnItems ();
		}

		if (Input.GetKeyDown (KeyCode.DownArrow)) {
			ReadAndUnlock ();
		}

	}

	private void ReadAndUnlock()
	{
		List<CharacterCustomizationItem> lootBoxItems = _data.AssetsData.GetCurrentLootBoxes ();

		foreach (CharacterCustomizationItem item in lootBoxItems) {
			Debug.Log ("name " + item.name);
		}
	}

	private void SpawnItems()
	{
		List<CharacterCustomizationItem> unlockedItems = _data.AssetsData.GetUnlockedItems ();
		List<CharacterCustomizationItem> items = _lootConf.GetRandomItems (CurrentGoldLevel, unlockedItems, 3);

		// An empty result stops here, so the gold level rises only when something was generated.
		if (items.Count == 0) {
			Debug.Log ("No more items :(");
			return;
		}

		_data.AssetsData.SetCurrentLootBoxes (items);

		CharacterCustomizationItem storedItem = items.RandomItem<CharacterCustomizationItem> (0);

		foreach (CharacterCustomizationItem item in items) {
			Debug.Log ("Generated item type: " + item.name);
		}

		Debug.Log ("Storing item name " + storedItem.name);

		// Only the single picked item is unlocked; the others remain only as stored loot boxes.
		_data.AssetsData.UnlockItem (storedItem);
		CurrentGoldLevel++;
	}
}
