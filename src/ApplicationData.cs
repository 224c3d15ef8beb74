using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ApplicationData
{
    public const string KEY_CDPR_ANALYTICS_CONSENT = "cdpr_analytics_consent";
    public const string KEY_CDPR_TARGETEDADS_CONSENT = "cdpr_targetedads_consent";
    public const string KEY_SEEN_CDPR_POPUP = "seen_cdpr_popup";
    public const string KEY_REGION_ISEUROPEAN = "region_iseuropean";

    const string KEY_PAYMENT_MODEL = "payment_model";
    const string KEY_PURCHASED_PACKAGES = "purchased_packages";
    const string KEY_MUSIC = "music";
    const string KEY_SFX = "sfx";
    const string KEY_SEEN_SERVER_MESSAGES = "seen_server_messages";
    const string KEY_SEEN_ADS = "seen_ads";
    const string KEY_PROMPTED_PUSH_NOTIFICATIONS = "prompted_push_notifications";
    const string KEY_DISCARDED_TUTORIAL = "discarded_tutorial";

    public PaymentModel GetPaymentModel()
    {
        return (PaymentModel)PlayerPrefsElite.GetInt(KEY_PAYMENT_MODEL);
    }

    public void SetPaymentModel(PaymentModel pPaymentModel)
    {
        PlayerPrefsElite.SetInt(KEY_PAYMENT_MODEL, (int)pPaymentModel);
    }

    public List<Packages> GetPurchasedPackages()
    {
        return PlayerPrefsElite.GetIntArray(KEY_PURCHASED_PACKAGES).Select(id => (Packages)id).ToList();
    }

    public void SetPurchasedPackage(Packages pPackage)
    {
        if (!GetPurchasedPackages().Contains(pPackage))
        {
            GameData.AddValueToIntArray(KEY_PURCHASED_PACKAGES, (int)pPackage);
        }
    }

    public bool GetMusic()
    {
        return GetBooleanOrTrue(KEY_MUSIC);
    }

    public void SetMusic(bool pOn)
    {
        PlayerPrefsElite.SetBoolean(KEY_MUSIC, pOn);
    }

    public bool GetSfx()
    {
        return GetBooleanOrTrue(KEY_SFX);
    }

    public void SetSfx(bool pOn)
    {
        PlayerPrefsElite.SetBoolean(KEY_SFX, pOn);
    }

    public bool GetAnalyticsDisclosed()
    {
        return PlayerPrefsElite.GetBoolean(KEY_CDPR_ANALYTICS_CONSENT);
    }

    public void SetAnalyticsStatus(bool pConsent)
    {
        PlayerPrefsElite.SetBoolean(KEY_CDPR_ANALYTICS_CONSENT, pConsent);
    }

    public bool GetAdsTargetingActive()
    {
        return PlayerPrefsElite.GetBoolean(KEY_CDPR_TARGETEDADS_CONSENT);
    }

    public void SetAdTargetingDisclosure(bool pConsent)
    {
        PlayerPrefsElite.SetBoolean(KEY_CDPR_TARGETEDADS_CONSENT, pConsent);
    }

    public void SetCDPRPopupSeen(bool pSeen)
    {
        PlayerPrefsElite.SetBoolean(KEY_SEEN_CDPR_POPUP, pSeen);
    }

    public bool HasSeenMessage(int pMessageId)
    {
        return PlayerPrefsElite.GetIntArray(KEY_SEEN_SERVER_MESSAGES).Contains(pMessageId);
    }

    public void StoreServerMessageID(int pMessageId)
    {
        if (!HasSeenMessage(pMessageId))
        {
            GameData.AddValueToIntArray(KEY_SEEN_SERVER_MESSAGES, pMessageId);
        }
    }

    public int GetNumberOfSeenAds()
    {
        return PlayerPrefsElite.GetInt(KEY_SEEN_ADS);
    }

    public void IncrementSeenAds()
    {
        PlayerPrefsElite.SetInt(KEY_SEEN_ADS, GetNumberOfSeenAds() + 1);
    }

    public bool HasBeenPromptedWithPushNotifications()
    {
        return PlayerPrefsElite.GetBoolean(KEY_PROMPTED_PUSH_NOTIFICATIONS);
    }

    public bool HasDiscardedTutorial()
    {
        return PlayerPrefsElite.GetBoolean(KEY_DISCARDED_TUTORIAL);
    }

    public void DiscardTutorial()
    {
        PlayerPrefsElite.SetBoolean(KEY_DISCARDED_TUTORIAL, true);
    }

    bool GetBooleanOrTrue(string pKey)
    {
        return !PlayerPrefs.HasKey(pKey) || PlayerPrefsElite.GetBoolean(pKey);
    }
}
