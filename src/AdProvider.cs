/*
 * Keeps one AdProvider alive across scene loads and passes ad requests to the abstract methods
 * that a concrete provider implements. Awake registers the first instance, destroys any later
 * duplicate and loads the optional background prefab. Start then calls init. The two public screen
 * methods spawn that background, if one was found, before asking the subclass to show its ad.
 */
using System;
using UnityEngine;

/* Abstract class to represent the various ad providers (Chartboost, AdMob, Unity, etc.)
 * All apps should extend this class and provide the necessary properties and methods
 * If a mobile app has multiple providers, it can contain multiple prefabs (one for each provider), that each derive from AdProvider.
 * To add a predefined video background ad screen, add a prefab "Ads/VideoAdBackground" to a Resources folder
*/
public abstract class AdProvider : MonoBehaviour
{
    public System.Action                        OnAdLoaded;
    public System.Action                        OnExtAdFailed;
    public System.Action                        OnVideoAdClosed;
    /// <summary>
    /// Stays null when no prefab exists at that Resources path, and then the screen methods show
    /// only the ad.
    /// </summary>
    private Transform videoAdBackgroundPrefab;

    protected abstract void init();

    public abstract void ShowBannerAdBottom();
    public abstract void ShowBannerAdTop();
    public abstract void HideBannerAd();
    protected abstract void ShowVideoAd();
    protected abstract void ShowRewardedVideoAd();

    /* Singleton instance (static) so that it is accessible from every scene */
    private static AdProvider _instance = null;
    /// <summary>
    /// Stays null until the first AdProvider's Awake runs.
    /// </summary>
    public static AdProvider instance { get { return _instance; } }

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
    }

    /* Shows a background (fill-in) screen and a video ad.
     * The background will appear immediately, then the ad will be shown when ready.
     * Background screens are great for filling in empty space during loading/setup times, or when you're waiting for an ad to get ready.
     */
    public void ShowVideoScreen()
    {
        if (videoAdBackgroundPrefab != null)
        {
            // A fresh copy is made on every call, and nothing here removes it.
            Instantiate(videoAdBackgroundPrefab);
        }
        ShowVideoAd();
    }

    /* shows both a background (fill-in) screen and a rewarded video ad */
    public void ShowRewardedVideoScreen()
    {
        if (videoAdBackgroundPrefab != null)
        {
            Instantiate(videoAdBackgroundPrefab);
        }
        ShowRewardedVideoAd();
    }

    /* Initialization */
    protected void Awake()
    {
        /* Singleton pattern */
        if (_instance != null)
        {
            Debug.LogError("There can only be one AdProvider. It will be kept through all scenes. Self-destructing.", this.gameObject);
            // The whole GameObject of the duplicate is destroyed, and the early return keeps it
            // from replacing the instance or loading the prefab.
            Destroy(this.gameObject);
            return;
        }
        else
        {
            _instance = this;
        }
        // Keeps this object, and so the instance, through scene changes.
        DontDestroyOnLoad(this.gameObject);

        this.videoAdBackgroundPrefab = Resources.Load<Transform>("Ads/VideoAdBackground");
    }

    /* Initialization */
    protected void Start()
    {
        // Runs after Awake, so init can rely on the instance and the prefab lookup already being
        // done.
        init();
    }
    public void testAd()
    {
    }
}
