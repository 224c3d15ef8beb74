/*
 * Restart test bed. Start builds a standalone GameData with its analytics, rate manager and IAP
 * service, initializes the restart manager, and links the premium popup if one is in the scene.
 * Each Space writes the inspector's max level and payment model into the data, then requests a
 * restart of the chosen level.
 */
using UnityEngine;

public class RestartTester : MonoBehaviour
{
	[SerializeField] private RestartManager _restartManager;
	[SerializeField] private AllCustomizationItems			_allItems;
	[SerializeField] private PaymentModel					_paymentModel;
	[SerializeField] private int							_levelToRestart;
	[SerializeField] private int							_userMaxLevel;
	private GameData										_data;
	private SelletecIAP								_iap;
	private PremiumPopUpUI									_premiumPopup;
	private SelletecPushNotifications							_push;
	private SelletecAnalytics							_analytics;
	private SelletecRateManager							_selletecRateManager;

	private void Start ()
	{
		_data = new GameData (_allItems);
		// Analytics is created first because the rate manager is built from it.
		_analytics = new SelletecAnalytics(_data);
		
		_selletecRateManager = new SelletecRateManager(_analytics);
		_restartManager.Init (_data, _push, _selletecRateManager, _analytics);
		_iap = new SelletecIAP(_data);
		_premiumPopup = FindObjectOfType<PremiumPopUpUI> ();

		// Without a popup, only the popup link is skipped; the restart manager is already
		// initialized, so Space still works.
		if (_premiumPopup == null) {
			Debug.LogWarning ("No premium popup scene active. Drag it into this scene. And Free insale UI");
			return;
		}

		_premiumPopup.Init (_iap);
	}

	// Update is called once per frame
	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Space)) {
			HandleRestart ();
		}
	}

	private void HandleRestart()
	{
		_data.LevelData.SetMaxLevel (_userMaxLevel);
		_data.ApplicationData.SetPaymentModel (_paymentModel);
		_restartManager.OnRestartCalculationComplete += HandleRestartComplete;
		_restartManager.RequestRestart (_levelToRestart);
	}

	private void HandleRestartComplete ()
	{
		// Unsubscribing on completion keeps repeated presses from stacking handlers.
		_restartManager.OnRestartCalculationComplete -= HandleRestartComplete;
	}
}
