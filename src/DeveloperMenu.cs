/*
 * Debug panel that wires its buttons and input fields to cheats on the shared GameData. The cheats
 * add gold, jump to the boss, cycle the payment model, set the max level, queue gifts, unlock or
 * clear items and clear seen server messages. Start calls Init, which attaches every listener and
 * then looks up the ApplicationStateManager to borrow its GameData; the handlers read that
 * reference. Show plays the particles, enables the background and tweens the menu in. The close
 * button destroys the whole instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeveloperMenu : MonoBehaviour
{
	[SerializeField] private MenuTweener		_menuTweener;
	[SerializeField] private GameObject			_background;
	[SerializeField] private ParticleSystem		_particles;
	[SerializeField] private Button				_closeButton;
	[SerializeField] private Text				_header;
	[SerializeField] private Button				_clearOwnedItemsButton;
	[SerializeField] private Button				_clearGiftsButton;
	[SerializeField] private Button				_clearSeenServerMessagesButton;
	[SerializeField] private Button				_unlockAllItemsButton;
	[SerializeField] private Button				_paymentModelToggle;
	[SerializeField] private Text				_paymentModelText;
	[SerializeField] private Button				_gotoBossButton;
	[SerializeField] private InputField			_levelInput;
	[SerializeField] private InputField			_giftInput;
	[SerializeField] private Button				_goldButton;
	/// <summary>
	/// Set in Init from the ApplicationStateManager's GameData; the handlers assume it has been
	/// set.
	/// </summary>
	private GameData							_gameData;

	void Start ()
	{
		Init();
	}

	private void Init()
	{
		_closeButton.onClick.AddListener(HandleCloseClicked);

		_paymentModelToggle.onClick.AddListener(HandlePaymentToggle);
		_header.text = "Selletec developer menu. Selletec version: " + Application.version;
		_clearOwnedItemsButton.onClick.AddListener (HandleClearOwnedItemsClicked);
		_clearGiftsButton.onClick.AddListener (HandleClearGiftsClicked);
		_clearSeenServerMessagesButton.onClick.AddListener (HandleClearSeenServerMsgsClicked);
		_unlockAllItemsButton.onClick.AddListener (HandleUnlockAllClicked);
		_levelInput.onEndEdit.AddListener (HandleInputLevel);
		_giftInput.onEndEdit.AddListener (HandleInputGift);
		_gotoBossButton.onClick.AddListener (HandleGotoBossClicked);
		_goldButton.onClick.AddListener (HandleGoldButtonClicked);


		ApplicationStateManager appState = FindObjectOfType<ApplicationStateManager> ();

		if (appState == null) {
			Debug.LogWarning ("Found no ApplicationStateManager. Cannot use developer menu");
			return;
		}

		_gameData = appState.GameData;
		// Labels the current model once at startup; HandlePaymentToggle rewrites the label after
		// each change.
		_paymentModelText.text = "Payment model: " + _gameData.ApplicationData.GetPaymentModel();
	}

	private void HandleGoldButtonClicked ()
	{
		// Adds a fixed 50000 coins on each click.
		_gameData.GoldData.AddCoinsToBank (50000);
	}

	private void HandleGotoBossClicked()
	{
		_gameData.LevelData.SetHasStartedBoss (true);
	}


	/// <summary>
	/// Cycles Free to Ads to Premium and back to Free; a value outside those three is stored back
	/// unchanged. The label is rebuilt by reading the model back, so it shows what was actually
	/// stored.
	/// </summary>
	private void HandlePaymentToggle()
	{
		PaymentModel paymentModel = _gameData.ApplicationData.GetPaymentModel ();

		switch (paymentModel) {

		case PaymentModel.Free:
			paymentModel = PaymentModel.Ads;
			break;
		case PaymentModel.Ads:
			paymentModel = PaymentModel.Premium;
			break;
		case PaymentModel.Premium:
			paymentModel = PaymentModel.Free;
			break;
		}

		_gameData.ApplicationData.SetPaymentModel (paymentModel);
		_paymentModelText.text = "Payment model: " + _gameData.ApplicationData.GetPaymentModel();
	}

	private void HandleCloseClicked()
	{
		// Destroys the whole menu instance rather than hiding it, so a new instance must be
		// created to open it again.
		Destroy (gameObject);
	}

	public void Show()
	{
		_particles.Play ();
		_background.SetActive (true);
		_menuTweener.TweenIn (true, null);
	}

	/// <summary>
	/// Fires when the field ends editing. The text goes to GiftData.ParseGift, and only a matching
	/// item is queued, by its type and id.
	/// </summary>
	private void HandleInputGift(string pInput)
	{
		Debug.Log ("gift: " + pInput);

		CharacterCustomizationItem item = _gameData.GiftData.ParseGift (pInput);

		if (item == null) {
			Debug.LogWarning ("Found no such item. Try again");
			return;
		}

		_gameData.GiftData.AddGiftToQueue (item.Type, item.Id);
		Debug.Log ("Added gift to queue " + item.name);
	}

	private void HandleInputLevel(string pInput)
	{
		// Empty text is rejected. Negative numbers clamp to zero, so "-3" sets max level 0 and
		// "12" sets 12.
		if (string.IsNullOrEmpty (pInput)) {
			Debug.LogError ("Empty level input string");
			return;

		}

		int inputAsInt = int.Parse (pInput);
		inputAsInt = Mathf.Max (0, inputAsInt);

		_gameData.LevelData.SetMaxLevel (inputAsInt);

		Debug.Log ("Set level " + inputAsInt);
	}

	private void HandleUnlockAllClicked()
	{
		_gameData.AssetsData.UnlockItemsCheat ();
		Debug.Log ("Unlocked all items");
	}

	private void HandleClearSeenServerMsgsClicked()
	{
		PlayerPrefsElite.DeleteKey ("seen_server_messages");
		Debug.Log ("Cleared seen server messages");
	}

	private void HandleClearGiftsClicked()
	{
		_gameData.GiftData.ClearGifts ();
		Debug.Log ("Cleared gifts");
	}

	/// <summary>
	/// ClearData runs first so that the unlocks that follow are not wiped by it.
	/// </summary>
	private void HandleClearOwnedItemsClicked()
	{
		_gameData.AssetsData.ClearData ();

		foreach (CharacterCustomizationItem item in _defaultItems.Entries) {
			_gameData.AssetsData.UnlockItem(item);
		}

		// Builds one set from the default-set items, stores it, then selects set index 0.
		CharacterCustomizationSet set = new CharacterCustomizationSet ();

		foreach (CharacterCustomizationItem item in _defaultSet.Entries) {
			_gameData.AssetsData.UnlockItem (item);
			set.SetItem (item);
		}

		_gameData.SetData.StoreSet (set);
		_gameData.SetData.SetActiveSet (0);

		// Premium adds two extra unlocks, by the ids shown.
		if (_gameData.ApplicationData.GetPaymentModel() == PaymentModel.Premium) {
			_gameData.AssetsData.UnlockHelmet (67);
			_gameData.AssetsData.UnlockMouth (47);
		}
	}

	/// <summary>
	/// Both lists are unlocked by HandleClearOwnedItemsClicked; the second one also fills the
	/// default set.
	/// </summary>
	[SerializeField] private CharacterCustomizationItems			_defaultItems;
	[SerializeField] private CharacterCustomizationItems			_defaultSet;

	
}
