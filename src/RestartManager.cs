/*
 * Decides, whenever a level restart is requested, whether the player can go straight on or must
 * first see a sale, premium, video or in-house product. RequestRestart routes by payment model and
 * purchased packages to a premium, free or ads path. Those paths either finish at once or call
 * OpenProduct, which subscribes a close or fail handler to the chosen popup or ad and then shows
 * it. Each handler unsubscribes itself and then opens a follow-up product or calls FinishRestart.
 * FinishRestart caps level progress when play may not continue and raises
 * OnRestartCalculationComplete. Init must run before any request, because it stores the game data
 * and finds the popups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class RestartManager : MonoBehaviour
{
    [SerializeField]
    private AdsConfig _adsConfig;
    [SerializeField]
    private MenuTweener _uiBlocker;
    /// <summary>
    /// Raised by FinishRestart at the end of every decision chain; listeners carry on with the
    /// restart from here.
    /// </summary>
    public Action OnRestartCalculationComplete;
    /// <summary>
    /// None is never opened on purpose; GetRandomAdProduct uses it to mean that no product was
    /// picked yet.
    /// </summary>
    public enum CommunicationProduct
    {
        ExtVideoLong,
        ExtVideoShort,
        MidavikAd,
        IntInsale,
        IntPremiumPopup,
        NoConnectionAd,
        None,
    }

    GameData _gameData;
    IAPShopUI _premiumPopup;
    FreeInsaleUI _freeInsale;

    SelletecPushNotifications _push;
    SelletecRateManager _selletecRateManager;
    SelletecAnalytics _analytics;

    /// <summary>
    /// The insale and premium popups are found in the loaded scene with FindObjectOfType, so they
    /// must already be present when Init runs.
    /// </summary>
    public void Init(GameData pData, SelletecPushNotifications pPush, SelletecRateManager pSelletecRateMan, SelletecAnalytics pAnalytics)
    {
        _push = pPush;
        _premiumPopup = FindObjectOfType<IAPShopUI>();
        _freeInsale = FindObjectOfType<FreeInsaleUI>();
        _gameData = pData;
        // The blocker starts hidden; only the push-notification branch of HandleMidavikAdClosed
        // turns it on.
        _uiBlocker.gameObject.SetActive(false);
        _selletecRateManager = pSelletecRateMan;
        _analytics = pAnalytics;
    }

    /// <summary>
    /// Same as the other overload except that _push is left unset.
    /// </summary>
    public void Init(GameData pData, SelletecRateManager pSelletecRateMan, SelletecAnalytics pAnalytics)
    {
        _premiumPopup = FindObjectOfType<IAPShopUI>();
        _freeInsale = FindObjectOfType<FreeInsaleUI>();
        _gameData = pData;
        _uiBlocker.gameObject.SetActive(false);
        _selletecRateManager = pSelletecRateMan;
        _analytics = pAnalytics;
    }
    /// <summary>
    /// A Free or Ads player who bought DisableAds or Premium takes the premium path. An unknown
    /// model hits the default case, and then no completion event is raised.
    /// </summary>
    public void RequestRestart(int pRequestedLevel)
    {
        PaymentModel currentModel = _gameData.ApplicationData.GetPaymentModel();
        List<Packages> purchasedPackages = _gameData.ApplicationData.GetPurchasedPackages();
        switch (currentModel)
        {
            case PaymentModel.Free:
                if (
                    !purchasedPackages.Contains(Packages.DisableAds) &&
                    !purchasedPackages.Contains(Packages.Premium)
                   )
                {
                    RequestRestartFree(pRequestedLevel);
                }
                else
                {
                    RequestRestartPremium(pRequestedLevel);
                }
                break;
            case PaymentModel.Ads:
                if (
                    !purchasedPackages.Contains(Packages.DisableAds) &&
                    !purchasedPackages.Contains(Packages.Premium)
                   )
                {
                    RequestRestartAds(pRequestedLevel);
                }
                else
                {
                    RequestRestartPremium(pRequestedLevel);
                }
                break;
            case PaymentModel.Premium:
                RequestRestartPremium(pRequestedLevel);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Premium players always continue, whatever level they request.
    /// </summary>
    private void RequestRestartPremium(int pRequestedLevel)
    {
        FinishRestart(true);
    }
    /// <summary>
    /// Up to MaxFreeLevel completed, play continues. Past it, a request for level 1 or below opens
    /// the insale only with FreeInsaleProbability, and any higher level always opens it. For
    /// example, with MaxFreeLevel 5, max completed 8 and requested level 3, the insale is shown.
    /// Not opening it finishes with false, which caps progress.
    /// </summary>
    private void RequestRestartFree(int pRequestedLevel)
    {
        int maxCompleted = _gameData.LevelData.GetMaxCompletedLevel();
        if (maxCompleted <= _adsConfig.MaxFreeLevel)
        {
            FinishRestart(true);
        }
        else
        {
            bool openFreeInsale = false;
            if (pRequestedLevel <= 1 && Extensions.GetRandomBoolean(_adsConfig.FreeInsaleProbability))
            {
                openFreeInsale = true;
            }
            else if(pRequestedLevel > 1)
            {
                openFreeInsale = true;
            }

            if (openFreeInsale)
            {
                OpenProduct(CommunicationProduct.IntInsale);
            }
            else
            {
                FinishRestart(false);
            }
        }
    }

    /// <summary>
    /// Unlike the free path, this compares the requested level, not the maximum completed level,
    /// with MaxFreeLevel.
    /// </summary>
    private void RequestRestartAds(int pRequestedLevel)
    {
        //we do a check here, if they havent seen all the boosters, just let them continue
        if (pRequestedLevel <= _adsConfig.MaxFreeLevel)
        {
            FinishRestart(true);
        }
        else if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            OpenProduct(CommunicationProduct.NoConnectionAd);
        }
        else
        {
            OpenProduct(GetRandomAdProduct());
        }
    }

    void HandleFreeInsaleClosed(FreeInsaleUI.CloseType pCloseType)
    {
        // Unsubscribes before acting so that a later Show of the insale does not call this handler
        // twice.
        _freeInsale.OnClosed -= HandleFreeInsaleClosed;
        switch (pCloseType)
        {
            case FreeInsaleUI.CloseType.Play:
                FinishRestart(true);
                break;
            case FreeInsaleUI.CloseType.NotNow:
                FinishRestart(false);
                break;
            case FreeInsaleUI.CloseType.EnableAds:
                // Choosing ads switches the stored payment model to Ads and plays a long video
                // straight away.
                _gameData.ApplicationData.SetPaymentModel(PaymentModel.Ads);
                OpenProduct(CommunicationProduct.ExtVideoLong);
                break;
            case FreeInsaleUI.CloseType.OpenPremium:
                OpenProduct(CommunicationProduct.IntPremiumPopup);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The first ad ever seen is always a long video and the second the in-house ad; after that the
    /// choice is weighted and random.
    /// </summary>
    CommunicationProduct GetRandomAdProduct()
    {
        int numberOfSeenAds = _gameData.ApplicationData.GetNumberOfSeenAds();
        if (numberOfSeenAds == 0)
        {
            // show long ad
            return CommunicationProduct.ExtVideoLong;
        }
        else if (numberOfSeenAds == 1)
        {
            // Show midavik ad
            return CommunicationProduct.MidavikAd;
        }
        else
        {
            List<int> probabilityList = new List<int>();
            int totalWeight = 0;
            // Add the weights for the different long ad products
            probabilityList.Add(_adsConfig.LongAdWeight);
            probabilityList.Add(_adsConfig.ShortAdWeight);
            probabilityList.Add(_adsConfig.MidavikAdWeight);
            foreach (var weight in probabilityList)
            {
                totalWeight += weight;
            }
            // Get a random weight, and break when you have gone past it
            int rndWeight = UnityEngine.Random.Range(0, totalWeight);
            int iteratingWeight = 0;
            int i = 0;
            for (; i < probabilityList.Count; i++)
            {
                iteratingWeight += probabilityList[i];
                if(iteratingWeight > rndWeight)
                {
                    break;
                }
            }
            // If the loop runs out without breaking, i equals 3 and no case matches, which leads
            // to the fallback below.
            CommunicationProduct product = CommunicationProduct.None;
            switch (i)
            {
                case 0:
                    product = CommunicationProduct.ExtVideoLong;
                    break;
                case 1:
                    product = CommunicationProduct.ExtVideoShort;
                    break;
                case 2:
                    product = CommunicationProduct.MidavikAd;
                    break;
                default:
                    break;
            }
            if(product == CommunicationProduct.None)
            {
                Debug.LogError("Random ad function failing. Shouldn't end up here. Fallbacking to midavik ad");
                product = CommunicationProduct.MidavikAd;
            }
            return product;
        }
    }

    /// <summary>
    /// Every case subscribes its handler before showing, so the close event cannot be missed.
    /// IncrementSeenAds feeds the ordering in GetRandomAdProduct. The analytics event fires for
    /// every product, including the default case.
    /// </summary>
    void OpenProduct(CommunicationProduct pProduct)
    {
        switch (pProduct)
        {
            case CommunicationProduct.IntInsale:
                _freeInsale.OnClosed += HandleFreeInsaleClosed;
                _freeInsale.Show();
                break;
            case CommunicationProduct.IntPremiumPopup:
                _premiumPopup.OnClosed += HandlePremiumPopupClosed;
                _premiumPopup.Show();
                break;
            case CommunicationProduct.MidavikAd:
                AdProvider.instance.OnExtAdFailed += OnMidavikAdWithBannerFailed;
                // Close options to leave out: the push prompt if it has already been shown or on
                // Android, and rating if the player has already rated.
                List<MidavikAdCloseType> excludedCloseTypes = new List<MidavikAdCloseType>();
                if (_gameData.ApplicationData.HasBeenPromptedWithPushNotifications() || Application.platform == RuntimePlatform.Android)
                {
                    excludedCloseTypes.Add(MidavikAdCloseType.OpenPushNotifications);
                }
                if (_selletecRateManager.HasRated())
                {
                    excludedCloseTypes.Add(MidavikAdCloseType.RateApp);
                }
                // Here the ad is obtained from the config and only its close is subscribed; no
                // separate Show call is made.
                var ad = _adsConfig.GetRandomMidavikAdInstance(excludedCloseTypes);
                ad.OnClose += HandleMidavikAdClosed;
                _gameData.ApplicationData.IncrementSeenAds();
                break;
            case CommunicationProduct.ExtVideoShort:
                AdProvider.instance.OnVideoAdClosed += HandleShortVideoClosed;
                AdProvider.instance.OnExtAdFailed += HandleShortVideoFail;
                AdProvider.instance.ShowVideoScreen();
                _gameData.ApplicationData.IncrementSeenAds();
                break;
            case CommunicationProduct.ExtVideoLong:
                AdProvider.instance.OnVideoAdClosed += HandleLongVideoClosed;
                AdProvider.instance.OnExtAdFailed += HandleLongVideoFail;
                AdProvider.instance.ShowRewardedVideoScreen();
                _gameData.ApplicationData.IncrementSeenAds();
                break;
            case CommunicationProduct.NoConnectionAd:
                var noConnectionAd = _adsConfig.GetNoConnectionAd();
                noConnectionAd.OnClose += HandleNoConnectionAdClosed;
                break;
            default:
                Debug.LogError("Restart manager should not end up in this state. Allowing player to continue...");
                FinishRestart(true);
                break;
        }
        _analytics.ViewAdEvent(pProduct);
    }

    /// <summary>
    /// Only removes itself; the restart still ends through the ad's own close handler.
    /// </summary>
    private void OnMidavikAdWithBannerFailed()
    {
        AdProvider.instance.OnExtAdFailed -= OnMidavikAdWithBannerFailed;
    }

    /// <summary>
    /// This handler is not unsubscribed from the no-connection ad. A premium choice opens the
    /// premium popup, and every other choice continues.
    /// </summary>
    void HandleNoConnectionAdClosed(MidavikAdCloseType pCloseType)
    {
        if (pCloseType == MidavikAdCloseType.OpenPremium)
        {
            OpenProduct(CommunicationProduct.IntPremiumPopup);
        }
        else
        {
            FinishRestart(true);
        }
    }
    void HandleMidavikAdClosed(MidavikAdCloseType pCloseType)
    {
        AdProvider.instance.OnExtAdFailed -= OnMidavikAdWithBannerFailed;
        switch (pCloseType)
        {
            case MidavikAdCloseType.Close:
                FinishRestart(true);
                break;
            case MidavikAdCloseType.OpenPremium:
                OpenProduct(CommunicationProduct.IntPremiumPopup);
                break;
            case MidavikAdCloseType.OpenPushNotifications:
                // On iPhone and in the editor the blocker is shown and the restart finishes after
                // a 1.5 second delay; other platforms finish at once.
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    _uiBlocker.gameObject.SetActive(true);
                    _uiBlocker.SnapIn();
                    StartCoroutine(DelayedFinish(true));
                }
                else if (Application.isEditor)
                {
                    _uiBlocker.gameObject.SetActive(true);
                    _uiBlocker.SnapIn();
                    StartCoroutine(DelayedFinish(true));
                }
                else
                {
                    FinishRestart(true);
                }
                break;
            case MidavikAdCloseType.RateApp:
                _selletecRateManager.OnComplete += HandleShowRateDialogueComplete;
                _selletecRateManager.ShowRateDialogue();
                break;
            // An unhandled close type never calls FinishRestart.
            default:
                break;
        }
    }

    void HandleShowRateDialogueComplete()
    {
        FinishRestart(true);
        _selletecRateManager.OnComplete -= HandleShowRateDialogueComplete;
    }

    IEnumerator DelayedFinish(bool pCanContinue)
    {
        // WaitForSeconds counts scaled time. FinishRestart runs right after the fade-out starts,
        // not when it ends.
        yield return new WaitForSeconds(1.5f);
        _uiBlocker.TweenOut(() => {
            _uiBlocker.gameObject.SetActive(false);
        });
        FinishRestart(pCanContinue);
    }

    /// <summary>
    /// A failed video falls back to the in-house ad, which increments the seen-ads count a second
    /// time.
    /// </summary>
    void HandleLongVideoFail()
    {
        AdProvider.instance.OnVideoAdClosed -= HandleLongVideoClosed;
        AdProvider.instance.OnExtAdFailed -= HandleLongVideoFail;
        Debug.LogWarning("Failed to show long video ad. Showing midavik ad");
        OpenProduct(CommunicationProduct.MidavikAd);
    }
    void HandleShortVideoFail()
    {
        AdProvider.instance.OnVideoAdClosed -= HandleShortVideoClosed;
        AdProvider.instance.OnExtAdFailed -= HandleShortVideoFail;
        Debug.LogWarning("Failed to show short video ad. Showing midavik ad");
        OpenProduct(CommunicationProduct.MidavikAd);
    }

    void HandleShortVideoClosed()
    {
        AdProvider.instance.OnVideoAdClosed -= HandleShortVideoClosed;
        AdProvider.instance.OnExtAdFailed -= HandleShortVideoFail;
        FinishRestart(true);
    }
    void HandleLongVideoClosed()
    {
        AdProvider.instance.OnVideoAdClosed -= HandleLongVideoClosed;
        AdProvider.instance.OnExtAdFailed -= HandleLongVideoFail;
        FinishRestart(true);
    }

    /// <summary>
    /// Play continues unless the payment model is still Free after the popup closes.
    /// </summary>
    void HandlePremiumPopupClosed()
    {
        _premiumPopup.OnClosed -= HandlePremiumPopupClosed;
        bool canContinue = true;
        PaymentModel model = _gameData.ApplicationData.GetPaymentModel();
        if(model == PaymentModel.Free)
        {
            canContinue = false;
        }
        FinishRestart(canContinue);
    }

    /// <summary>
    /// When play cannot continue, the max level becomes min(maxCompleted, MaxFreeLevel). For
    /// example, max completed 8 with MaxFreeLevel 5 gives 5, while max completed 3 stays 3.
    /// </summary>
    void FinishRestart(bool pCanContinue)
    {
        if (!pCanContinue)
        {
            int maxCompleted = _gameData.LevelData.GetMaxCompletedLevel();
            int max = Mathf.Min(maxCompleted, _adsConfig.MaxFreeLevel);
            _gameData.LevelData.SetMaxLevel(max);
        }
        if(OnRestartCalculationComplete != null)
        {
            OnRestartCalculationComplete();
        }
    }
}
