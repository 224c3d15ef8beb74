/*
 * Sets up and shows a store rating dialog through RateBox, with texts from I2 localization. The
 * constructor configures RateBox and subscribes to app pause events. Each time the app resumes, it
 * configures RateBox again, and if ShowRateDialogue was called before the app left, it raises
 * OnComplete once.
 */
using System;
using PaperPlaneTools;

public class SelletecRateManager
{
    public Action OnComplete;

    private SelletecAnalytics _analytics;

    private string _appStoreId = "YOUR_APP_STORE_ID";
    private string _playMarketAppBundleId = "com.example.app";
    private bool isRating = false;

    public SelletecRateManager(SelletecAnalytics pAnalytics)
    {
        _analytics = pAnalytics;
        Init();
        ApplicationEvents.instance.OnPaused += HandlePaused;
    }

    private void HandlePaused(bool pPaused)
    {
        // Acts only on resume: the dialog counts as finished once the app returns, so OnComplete
        // fires only if ShowRateDialogue set isRating, and the flag is cleared either way.
        if (!pPaused)
        {
            // Running Init again reads the localized texts anew and reapplies the conditions and
            // settings.
            Init();
            //When we come back to application and rate is set to complete
            if (OnComplete != null && isRating) OnComplete();
            isRating = false;
        }
    }

    private void Init()
    {
        var storeUrl = RateBox.GetStoreUrl(_appStoreId, _playMarketAppBundleId);
        RateBox.Instance.Init(storeUrl, new RateBoxConditions(), null, null);

        // Zero delays, counts and cooldown leave an internet connection as the only condition.
        RateBoxConditions conditions = new RateBoxConditions();
        conditions.DelayAfterInstallInSeconds = 0;
        conditions.DelayAfterLaunchInSeconds = 0;
        conditions.MinCustomEventsCount = 0;
        conditions.MinSessionCount = 0;
        conditions.RequireInternetConnection = true;
        conditions.PostponeCooldownInSeconds = 0;
        RateBox.Instance.Conditions = conditions;

        RateBoxTextSettings textSettings = new RateBoxTextSettings();
        textSettings.Title = I2.Loc.ScriptLocalization.Get("rate.header");
        textSettings.Message = I2.Loc.ScriptLocalization.Get("rate.body");
        textSettings.RateButtonTitle = I2.Loc.ScriptLocalization.Get("rate.button.ok");
        textSettings.PostponeButtonTitle = I2.Loc.ScriptLocalization.Get("rate.button.later");        
        RateBox.Instance.DefaultTextSettings = textSettings;

        var settings = new RateBoxSettings();
        settings.UseIOSReview = true;
        RateBox.Instance.Settings = settings;
    }

    public bool HasRated()
    {
        return RateBox.Instance.Statistics.DialogIsRated;
    }

    internal void ShowRateDialogue()
    {
        isRating = true;
        // The rated analytics event is sent when the dialog is shown, not when the player actually
        // rates.
        RateBox.Instance.ForceShow();
        _analytics.SendRatedEvent();
    }
}
