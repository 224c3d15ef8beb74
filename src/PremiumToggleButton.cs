using UnityEngine;
using UnityEngine.UI;

public class PremiumToggleButton : MonoBehaviour
{
	private Button			_button;
	private Text			_text;
	private const string	KEY_PREMIUM_UNLOCKED = "premium_unlocked";
	public System.Action OnUpdatedPremium;

	void Start ()
	{
		_button = GetComponent<Button> ();
		_button.onClick.AddListener (HandleClick);
		_text = GetComponentInChildren<Text> ();
		UpdateText();
	}

	private void UpdateText ()
	{
		if (IsPremiumUnlocked()) {
			_text.text = "Remove premium";
		} else {
			_text.text = "Get premium";
		}
	}

	private void HandleClick()
	{
		bool premiumState = !IsPremiumUnlocked ();
		UnlockPremium (premiumState);
		UpdateText ();

		// clear sets
		// we need to do this because when the user clicks on "get premium" the first time
		// PaymentModel.Premium
		// the user only has available 1 regular set
		// then, if the user removes premium and restarts the app
		// he / she will have no access to the second regular set
		// if the user is in premium, and we had stored more than one set, the user can still have access
		// to these, even if the uer removes premium.
		// the fastest way to keep consistence is to clear all sets when the user resets premium
		// keep in mind that this method, is only for debug, and not for production
		if(!premiumState)
			PlayerPrefsElite.DeleteKey("sets");

		if (OnUpdatedPremium != null) {
			OnUpdatedPremium ();
		}

	}

	public void UnlockPremium(bool pUnlocked)
	{
		PlayerPrefsElite.SetBoolean (KEY_PREMIUM_UNLOCKED, pUnlocked);
	}

	public bool IsPremiumUnlocked()
	{
		return PlayerPrefsElite.GetBoolean (KEY_PREMIUM_UNLOCKED);
	}

}
