/*
 * Cheat toggle like the unlock-all button, but random. An unlock click opens about half the
 * entries of each category. A lock click deletes the stored unlock keys and unlocks the defaults
 * again. The label shows which action the next click takes. Init must run first; it marks items as
 * unlocked, so the first click locks.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Unlock items toggle button.
/// When button is pressed, it will randomly unlock items in the AssetsData.
/// </summary>
public class UnlockItemsToggleButton : MonoBehaviour
{
	public CharacterCustomizationItems		_defaultItems;
	private Button							_button;
	private Text							_text;
	private bool							_itemsUnlocked;
	private const string 					KEY_PREMIUM_UNLOCKED = "premium_unlocked";
	private AssetsData						_assetsData;
	public System.Action OnUpdatedItems;

	public void Init(GameData pData)
	{
		_itemsUnlocked = true;
		_assetsData = pData.AssetsData;

		_button = GetComponent<Button> ();
		_button.onClick.AddListener (HandleClick);
		_text = GetComponentInChildren<Text> ();
		UpdateText();
	}

	private void UpdateText ()
	{
		if (_itemsUnlocked) {
			_text.text = "Remove unlocked items";
		} else {
			_text.text = "Unlock random Items";
		}
	}

	private void HandleClick()
	{
		bool unlockItems = !_itemsUnlocked;

		if (unlockItems) {
			UnlockItems ();
		} else {
			LockItems ();
		}

		_itemsUnlocked = unlockItems;
		UpdateText ();

		if (OnUpdatedItems != null) {
			OnUpdatedItems ();
		}

	}

	private void UnlockItems()
	{
		UnlockRandom (_assetsData.AllHelmets.Entries);
		UnlockRandom (_assetsData.AllHelmetAttachments.Entries);
		UnlockRandom (_assetsData.AllEyes.Entries);
		UnlockRandom (_assetsData.AllNoses.Entries);
		UnlockRandom (_assetsData.AllMouths.Entries);
	}

	private void UnlockRandom(System.Collections.Generic.List<CharacterCustomizationItem> pEntries)
	{
		for (int i = 0; i < pEntries.Count; i++) {
			// The seed is the entry index plus the whole seconds since level load: at 3.7 s, entry
			// 0 uses seed 3 and entry 1 uses seed 4. Each category restarts the index, so within
			// the same second entry k gets the same outcome in every category. A repeat click in
			// that second repeats the same picks.
			Random.InitState (i + (int)Time.timeSinceLevelLoad);
			float rand = Random.value;

			// Only values strictly above 0.5 unlock, so roughly half the entries open.
			if (rand > .5f) {
				UnlockItem (pEntries [i]);
			}
		}
	}

	private void UnlockItem (CharacterCustomizationItem pCharacterCustomizationItem)
	{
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
		PlayerPrefsElite.DeleteKey ("helmet_id");
		PlayerPrefsElite.DeleteKey ("helmet_attachment_id");
		PlayerPrefsElite.DeleteKey ("eyes_id");
		PlayerPrefsElite.DeleteKey ("nose_id");
		PlayerPrefsElite.DeleteKey ("mouth_id");
		PlayerPrefsElite.DeleteKey ("codes_unlocked");

		// Unlocked after the key deletes so the defaults stay available.
		foreach (CharacterCustomizationItem item in _defaultItems.Entries) {
			_assetsData.UnlockItem(item);
		}
	}
}
