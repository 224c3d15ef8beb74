/*
 * Connects the game's AdProvider interface to the Tapdaq SDK. init passes the stored targeted-ads
 * consent to AdManager, and OnEnable and OnDisable attach and detach the Tapdaq callbacks. A video
 * request only loads an ad; the AdAvailable callback then shows it at once. A banner request
 * stores a position that is used when the banner becomes available. On Android a timeout coroutine
 * reports failure if no display, error or close event arrives in time, and each of those events
 * stops it. Results reach listeners through the base class's OnAdLoaded, OnExtAdFailed and
 * OnVideoAdClosed delegates.
 */
using Tapdaq;
using UnityEngine;

public class AdProviderTapdaq : AdProvider
{
    /// <summary>
    /// Cleared by HideBannerAd, so a banner that finishes loading after the hide is not shown.
    /// </summary>
    bool enableShowBanner;
    /// <summary>
    /// Position saved by showBanner and read in HandleAdAvailable when the banner arrives.
    /// </summary>
    TDBannerPosition nextBannerPosition;
    /// <summary>
    /// Seconds the Android timeout waits; it applies to interstitial video requests as well as
    /// rewarded ones.
    /// </summary>
    [SerializeField] private float _rewardedVideoTimeout = 5f;
    private Coroutine _videoAdTimeoutRoutine;

    override protected void init() {			
        if (HasTargetedAdsConsent()) {
            AdManager.InitWithConsent(true);
        } else {
            AdManager.InitWithConsent(false);
        }			
    }
	
    /// <summary>
    /// Only a stored value of exactly 1 counts as consent; a missing key or any other number gives
    /// false.
    /// </summary>
    private bool HasTargetedAdsConsent()
    {
        if (PlayerPrefs.HasKey(ApplicationData.KEY_CDPR_TARGETEDADS_CONSENT))
        {
            if (PlayerPrefs.GetInt(ApplicationData.KEY_CDPR_TARGETEDADS_CONSENT) == 1)
            {
                return true;
            } else 
            {
                return false;
            }
        } else 
        {
            return false;
        }
    }

    override protected void OnEnable()
    {
        TDCallbacks.AdAvailable += HandleAdAvailable;
        TDCallbacks.AdNotAvailable += HandleAdNotAvailable;
        TDCallbacks.AdError += HandleTapdaqAdError;
        TDCallbacks.AdClosed += HandleTapdaqVideoAdClosed;
        TDCallbacks.AdDidDisplay += HandleAdDidDisplay;
        TDCallbacks.AdWillDisplay += HandleAdWillDisplay;
        TDCallbacks.TapdaqConfigLoaded += OnTapdaqConfigLoaded;
        TDCallbacks.TapdaqConfigFailedToLoad += OnTapdaqConfigFailToLoad;
    }

    override protected void OnDisable()
    {
        TDCallbacks.AdAvailable -= HandleAdAvailable;
        TDCallbacks.AdNotAvailable -= HandleAdNotAvailable;
        TDCallbacks.AdError -= HandleTapdaqAdError;
        TDCallbacks.AdClosed -= HandleTapdaqVideoAdClosed;
        TDCallbacks.AdDidDisplay -= HandleAdDidDisplay;
        TDCallbacks.AdWillDisplay -= HandleAdWillDisplay;
        TDCallbacks.TapdaqConfigLoaded -= OnTapdaqConfigLoaded;
        TDCallbacks.TapdaqConfigFailedToLoad -= OnTapdaqConfigFailToLoad;
    }

    override protected void ShowVideoAd() {
        Debug.Log("Showing video ad");
        AdManager.LoadVideo("default");
        if (Application.platform == RuntimePlatform.Android) {
            StopVideoAdTimeout();
            _videoAdTimeoutRoutine = StartCoroutine(VideoAdTimeoutRoutine());
        }
    }

    override protected void ShowRewardedVideoAd()
    {
        Debug.Log("Showing rewarded video ad");
        AdManager.LoadRewardedVideo("default");
        if (Application.platform == RuntimePlatform.Android) {
            StopVideoAdTimeout();
            _videoAdTimeoutRoutine = StartCoroutine(VideoAdTimeoutRoutine());
        }
    }

    /// <summary>
    /// Unless it is stopped first, listeners get OnExtAdFailed after _rewardedVideoTimeout seconds,
    /// e.g. 5 s after LoadRewardedVideo with the default value.
    /// </summary>
    private System.Collections.IEnumerator VideoAdTimeoutRoutine()
    {
        yield return new WaitForSeconds(_rewardedVideoTimeout);
        Debug.LogError("Timeout when waiting for rewarded video. Throwing fail event");
        if (OnExtAdFailed != null)
        {
            OnExtAdFailed();
        }
    }

    private void StopVideoAdTimeout()
    {
        if (_videoAdTimeoutRoutine != null)
        {
            StopCoroutine(_videoAdTimeoutRoutine);
            _videoAdTimeoutRoutine = null;
        }
    }

    public override void ShowBannerAdTop()
    {
        enableShowBanner = true;
        showBanner(TDBannerPosition.TOP);
    }

    public override void ShowBannerAdBottom()
    {
        enableShowBanner = true;
        showBanner(TDBannerPosition.BOTTOM);
    }

    void showBanner(TDBannerPosition bannerPosition) {
        nextBannerPosition = bannerPosition;
        AdManager.RequestBanner(TDMBannerSize.DEFAULT);
    }

    public override void HideBannerAd()
    {
        enableShowBanner = false;
        AdManager.HideBanner();
    }

    /// <summary>
    /// OnAdLoaded fires for every ad type, banners included. Interstitial and rewarded ads are
    /// shown as soon as they load, so a load request acts as a show request. A banner is shown only
    /// if HideBannerAd has not been called since it was requested.
    /// </summary>
    void HandleAdAvailable(TDAdEvent e)
    {
        if (OnAdLoaded != null)
        {
            OnAdLoaded();
        }
        TDAdType adType = e.GetTypeOfEvent();
        if (adType == TDAdType.TYPE_INTERSTITIAL)
        {
            AdManager.ShowVideo("default");
        }
        else if (adType == TDAdType.TYPE_REWARD)
        {
            AdManager.ShowRewardVideo("default");
        }
        else if( adType == TDAdType.TYPE_BANNER)
        {
            if (enableShowBanner && AdManager.IsBannerReady())
            {
                AdManager.ShowBanner(nextBannerPosition);
            }
        }    
    }

    /// <summary>
    /// Any display event counts as success and cancels the pending timeout.
    /// </summary>
    private void HandleAdWillDisplay(TDAdEvent pEvent)
    {
        StopVideoAdTimeout();
    }

    void HandleAdNotAvailable(TDAdEvent pEvent){
        StopVideoAdTimeout();
        if (OnExtAdFailed != null)
        {
            OnExtAdFailed();
        }
    }

    private void HandleAdDidDisplay(TDAdEvent pEvent)
    {
        StopVideoAdTimeout();
    }

    void HandleTapdaqAdError(TDAdEvent e){
        StopVideoAdTimeout();
        if (OnExtAdFailed != null)
        {
            OnExtAdFailed();
        }
    }

    void HandleTapdaqVideoAdClosed(TDAdEvent e){
        StopVideoAdTimeout();
        if (OnVideoAdClosed != null)
        {
            OnVideoAdClosed();
        }
    }

    void OnTapdaqConfigLoaded()
    {
        Debug.Log("Tapdaq Ready to use");
    }

    void OnTapdaqConfigFailToLoad(TDAdError error)
    {
        Debug.LogWarning("Tapdaq Config Error: " + error.message);
    }



}
