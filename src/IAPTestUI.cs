/*
 * Debug panel for the premium in-app purchase. Init must run first to hand in GameData and the IAP
 * service and to subscribe to its purchase and restore events. Show turns on the panel's camera
 * and tweens it in. While visible, Update rebuilds the status text each frame from the service
 * state and the latest results. Buy puts a UI blocker over the panel until a purchase or restore
 * event arrives.
 */
using UnityEngine;
using UnityEngine.UI;

public class IAPTestUI : MonoBehaviour
{
	public MenuTweener			_background;
	public MenuTweener			_tweener;
	public Camera				_camera;
	public Button				_closeButton;
	public Button				_buyButton;
	public Button				_freeButton;
	public Transform			_uiBlockerPrefab;
	public Text					_statusText;
	private Transform			_uiBlocker;
	private SelletecIAP			_iap;
	private GameData			_gameData;
	private bool				_isVisible;
	/// <summary>
	/// Filled in by the purchase and restore callbacks and shown in the status text; empty until
	/// the first event arrives.
	/// </summary>
	private string				_latestPurchaseState = string.Empty;
	private string				_latestRestoreState = string.Empty;

	public void Init(GameData pData, SelletecIAP pIAP)
	{
		_camera.gameObject.SetActive (false);
		_iap = pIAP;
		_gameData = pData;
		_closeButton.onClick.AddListener (HandleClose);
		_buyButton.onClick.AddListener (HandleBuy);
		_iap.OnPurchaseComplete += HandlePurchaseComplete;
		_iap.OnRestoreComplete += HandleRestoreComplete;
		_freeButton.onClick.AddListener (HandleFreeClicked);
	}

	private void HandleRestoreComplete (PurchaseResult pResult, string pMessage)
	{
		_latestRestoreState = pResult.ToString () + ". Msg: " + pMessage;
		HideUIBLocker ();
	}

	private void HandleFreeClicked ()
	{
		_gameData.ApplicationData.SetPaymentModel (PaymentModel.Free);
	}

	private void HandleBuy ()
	{
		ShowUIBlocker ();
		_iap.BuyPremium ();
	}

	private void ShowUIBlocker ()
	{
		// The blocker is parented under this panel so it covers the panel while the purchase runs.
		_uiBlocker = Instantiate (_uiBlockerPrefab);
		_uiBlocker.SetParentAtZero (transform);
	}

	private void HideUIBLocker()
	{
		// The null check covers a completion event that arrives when no blocker is shown, such as
		// a restore.
		if (_uiBlocker != null) {
			Destroy (_uiBlocker.gameObject);
		}
	}

	private void HandlePurchaseComplete (PurchaseResult pResult, string pMessage)
	{
		_latestPurchaseState = pResult.ToString () + ". " + pMessage;
		HideUIBLocker ();
	}

	private void HandleClose ()
	{
		_camera.gameObject.SetActive (false);
		_isVisible = false;
		_tweener.TweenOut ();
		_background.TweenOut ();
	}

	void Update ()
	{
		// Skips all work while the panel is hidden or before Init has supplied the service.
		if (!_isVisible) {
			return;
		}

		if (_iap == null) {
			return;
		}

		string msg = "Service initialized " + _iap.IsInitialized ();
		msg += "\nLocalized Price: " + _iap.LocalizedPricePremium;
		msg += "\nLocalized Description: " + _iap.LocalizedDescriptionPremium;
		msg += "\nLatest purchase state: " + _latestPurchaseState;
		msg += "\nLatest restore state: " + _latestRestoreState;
		msg += "\nPayment model: " + _gameData.ApplicationData.GetPaymentModel ();
		_statusText.text = msg;
	}

	internal void Show ()
	{
		_camera.gameObject.SetActive (true);
		_isVisible = true;
		_background.TweenIn ();
		_tweener.TweenIn ();
	}
}
