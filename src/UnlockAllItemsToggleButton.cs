/*
 * Cheat toggle for character items; Init must run first with the GameData. Each click flips
 * between two actions. Unlocking opens every helmet, attachment, eye, nose and mouth entry.
 * Locking deletes the stored unlock keys, unlocks the default items again and resets the gold
 * level to 1. OnUpdatedItems is raised after either branch.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Unlock All Items toggle button.
/// When pressed, it will unlock each and every item in the game (including all premium items)
/// </summary>
public class UnlockAllItemsToggleButton : MonoBehaviour
{
	public CharacterCustomizationItems		_defaultItems;
	private Button					_button;
	private bool							_itemsUnlocked;
	private const string 					KEY_PREMIUM_UNLOCKED = "premium_unlocked";
	private AssetsData						_assetsData;
	private GameData						_gameData;
	public System.Action OnUpdatedItems;

	public void Init(GameData pData)
	{
		// Starts in the unlocked state, so the first click locks.
		_itemsUnlocked = true;
		_gameData = pData;
		_assetsData = pData.AssetsData;

		_button = GetComponent<Button> ();
		_button.onClick.AddListener (HandleClick);
	}

	private void HandleClick()
	{
		bool unlockItems = !_itemsUnlocked;

		if (unlockItems) {
			UnlockItems ();
		} else {
			LockItems ();
		}

		// The flag flips only after the chosen branch has run.
		_itemsUnlocked = unlockItems;

		if (OnUpdatedItems != null) {
			OnUpdatedItems ();
		}

	}

	private void UnlockItems()
	{
		UnlockAll (_assetsData.AllHelmets.Entries);
		UnlockAll (_assetsData.AllHelmetAttachments.Entries);
		UnlockAll (_assetsData.AllEyes.Entries);
		UnlockAll (_assetsData.AllNoses.Entries);
		UnlockAll (_assetsData.AllMouths.Entries);
	}

	private void UnlockAll(System.Collections.Generic.List<CharacterCustomizationItem> pEntries)
	{
		for (int i = 0; i < pEntries.Count; i++) {
			UnlockItem (pEntries [i]);
		}
	}

	private void UnlockItem (CharacterCustomizationItem pCharacterCustomizationItem)
	{
		// Items of any type outside these five are skipped.
		switch (pCharacterCustomizationItem.Type) {
		case CustomizationType.Helmet:
			_assetsData.UnlockHelmet (pCharacterCustomizationItem.Id);
			break;
		case CustomizationType.HelmetAttachment:
			_assetsData.UnlockHelmetAttachment (pCharacterCustomizationItem.Id);
			break;
		case CustomizationType.Eyes:
			_assetsData.UnlockEyes (pCharacterCustomizationItem.Id);
			break;
		case CustomizationType.Nose:
			_assetsData.UnlockNose (pCharacterCustomizationItem.Id);
			break;
		case CustomizationType.Mouth:
			_assetsData.UnlockMouth (pCharacterCustomizationItem.Id);
			break;
		}
	}

	private void LockItems()
	{
		// These keys are removed directly from PlayerPrefsElite rather than through AssetsData.
		PlayerPrefsElite.DeleteKey ("helmet_id");
		PlayerPrefsElite.DeleteKey ("helmet_attachment_id");
		PlayerPrefsElite.DeleteKey ("eyes_id");
		PlayerPrefsElite.DeleteKey ("nose_id");
		PlayerPrefsElite.DeleteKey ("mouth_id");
		PlayerPrefsElite.DeleteKey ("codes_unlocked");

		// The defaults are unlocked again after the deletes, so they survive the reset.
		foreach (CharacterCustomizationItem item in _defaultItems.Entries) {
			_assetsData.UnlockItem(item);
		}
		
		// reset gold bar level
		_gameData.GoldData.SetGoldLevel (1);
	}

}
