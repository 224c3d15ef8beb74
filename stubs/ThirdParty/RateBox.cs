// Stand-in for PaperPlaneTools RateBox (not the real library): only what the game calls.
// There is no dialog to tap: ForceShow prints it and takes the answer from RateBox.AnswerRate.
using UnityEngine;

namespace PaperPlaneTools
{
    public class RateBoxConditions
    {
        public int DelayAfterInstallInSeconds;
        public int DelayAfterLaunchInSeconds;
        public int MinCustomEventsCount;
        public int MinSessionCount;
        public bool RequireInternetConnection;
        public int PostponeCooldownInSeconds;
    }

    public class RateBoxTextSettings
    {
        public string Title = "Rate";
        public string Message = "";
        public string RateButtonTitle = "Rate";
        public string PostponeButtonTitle = "Later";
    }

    public class RateBoxSettings
    {
        public bool UseIOSReview;
    }

    // Kept in PlayerPrefs, so a rating lasts between runs.
    public class RateBoxStatistics
    {
        private const string KEY_RATED = "RateBox.DialogIsRated";
        public bool DialogIsRated
        {
            get { return PlayerPrefs.GetInt(KEY_RATED) == 1; }
            internal set { PlayerPrefs.SetInt(KEY_RATED, value ? 1 : 0); }
        }
    }

    public class RateBox
    {
        private static RateBox _instance;
        public static RateBox Instance { get { return _instance ?? (_instance = new RateBox()); } }

        // Stand-in only: the answer the player gives the dialog (true = rate, false = later).
        public static bool AnswerRate = true;

        private string _storeUrl;
        public RateBoxConditions Conditions { get; set; } = new RateBoxConditions();
        public RateBoxTextSettings DefaultTextSettings { get; set; } = new RateBoxTextSettings();
        public RateBoxSettings Settings { get; set; } = new RateBoxSettings();
        public RateBoxStatistics Statistics { get; } = new RateBoxStatistics();

        public static string GetStoreUrl(string appStoreAppId, string playMarketAppBundleId)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer) return "itms-apps://itunes.apple.com/app/id" + appStoreAppId;
            return "market://details?id=" + playMarketAppBundleId;
        }

        public void Init(string rateUrl, RateBoxConditions conditions, RateBoxTextSettings textSettings, RateBoxSettings settings)
        {
            _storeUrl = rateUrl;
            Conditions = conditions ?? new RateBoxConditions();
            DefaultTextSettings = textSettings ?? new RateBoxTextSettings();
            Settings = settings ?? new RateBoxSettings();
        }

        // Shows the dialog whatever the conditions say.
        public void ForceShow()
        {
            var text = DefaultTextSettings;
            if (Settings.UseIOSReview && Application.platform == RuntimePlatform.IPhonePlayer)
                Debug.Log("RateBox: iOS review prompt");
            else
                Debug.Log("RateBox: " + text.Title + " | " + text.Message + " [" + text.RateButtonTitle + "] [" + text.PostponeButtonTitle + "]");
            // The answer is known during this call. A "later" answer returns at once, leaves
            // DialogIsRated as it was and opens nothing. The library waits for a tap on a native
            // dialog and gets the answer after ForceShow has returned.
            if (!AnswerRate) { Debug.Log("RateBox: " + text.PostponeButtonTitle); return; }
            Statistics.DialogIsRated = true;
            Debug.Log("RateBox: " + text.RateButtonTitle);
            Application.OpenURL(_storeUrl);
        }
    }
}
