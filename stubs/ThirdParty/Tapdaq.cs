// Stand-in for the Tapdaq SDK (not the real library): only what the game calls.
// An ad loads on request and is reported on a following frame; a shown ad closes after a few seconds of unscaled time.
// ADS_UNAVAILABLE=1 makes every load fail.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Tapdaq
{
    public enum TDAdType { TYPE_INTERSTITIAL, TYPE_REWARD, TYPE_BANNER }
    public enum TDBannerPosition { TOP, BOTTOM }
    public enum TDMBannerSize { DEFAULT }

    public class TDAdError
    {
        public string message;
        public TDAdError(string pMessage) { message = pMessage; }
    }

    public class TDAdEvent
    {
        private readonly TDAdType _type;
        public TDAdEvent(TDAdType pType) { _type = pType; }
        public TDAdType GetTypeOfEvent() { return _type; }
    }

    public static class TDCallbacks
    {
        public static event Action TapdaqConfigLoaded;
        public static event Action<TDAdError> TapdaqConfigFailedToLoad;
        public static event Action<TDAdEvent> AdAvailable;
        public static event Action<TDAdEvent> AdNotAvailable;
        public static event Action<TDAdEvent> AdError;
        public static event Action<TDAdEvent> AdWillDisplay;
        public static event Action<TDAdEvent> AdDidDisplay;
        public static event Action<TDAdEvent> AdClosed;

        internal static void RaiseConfigLoaded() { if (TapdaqConfigLoaded != null) TapdaqConfigLoaded(); }
        internal static void RaiseAvailable(TDAdEvent e) { if (AdAvailable != null) AdAvailable(e); }
        internal static void RaiseNotAvailable(TDAdEvent e) { if (AdNotAvailable != null) AdNotAvailable(e); }
        internal static void RaiseError(TDAdEvent e) { if (AdError != null) AdError(e); }
        internal static void RaiseWillDisplay(TDAdEvent e) { if (AdWillDisplay != null) AdWillDisplay(e); }
        internal static void RaiseDidDisplay(TDAdEvent e) { if (AdDidDisplay != null) AdDidDisplay(e); }
        internal static void RaiseClosed(TDAdEvent e) { if (AdClosed != null) AdClosed(e); }
    }

    public static class AdManager
    {
        private const float AD_SECONDS = 3f;
        private static readonly HashSet<TDAdType> _loaded = new HashSet<TDAdType>();
        private static readonly List<KeyValuePair<float, Action>> _pending = new List<KeyValuePair<float, Action>>();

        // Stand-in only: read-back state for tests.
        public static bool Initialized { get; private set; }
        public static bool ConsentGiven { get; private set; }
        public static bool BannerVisible { get; private set; }
        public static TDBannerPosition BannerPosition { get; private set; }
        public static bool AdShowing { get; private set; }

        private static bool Unavailable { get { return Environment.GetEnvironmentVariable("ADS_UNAVAILABLE") == "1"; } }

        // Runs pAction after pSeconds of unscaled time; 0 means on the next frame.
        private static void Later(float pSeconds, Action pAction)
        {
            _pending.Add(new KeyValuePair<float, Action>(pSeconds, pAction));
            EngineLoop.FrameUpdate -= Tick;
            EngineLoop.FrameUpdate += Tick;
        }

        private static void Tick()
        {
            var due = new List<Action>();
            for (int i = 0; i < _pending.Count; i++)
            {
                float left = _pending[i].Key - Time.unscaledDeltaTime;
                if (left <= 0) { due.Add(_pending[i].Value); _pending.RemoveAt(i--); }
                else _pending[i] = new KeyValuePair<float, Action>(left, _pending[i].Value);
            }
            foreach (var action in due) action();
        }

        public static void InitWithConsent(bool isConsentGiven)
        {
            ConsentGiven = isConsentGiven;
            Debug.Log("Tapdaq: init, consent " + isConsentGiven);
            if (Initialized) return;
            Initialized = true;
            Later(0, TDCallbacks.RaiseConfigLoaded);
        }

        private static void Load(TDAdType pType)
        {
            Later(0, () =>
            {
                if (!Initialized || Unavailable)
                {
                    _loaded.Remove(pType);
                    TDCallbacks.RaiseNotAvailable(new TDAdEvent(pType));
                    return;
                }
                _loaded.Add(pType);
                TDCallbacks.RaiseAvailable(new TDAdEvent(pType));
            });
        }

        private static void Show(TDAdType pType, string pTag)
        {
            if (!_loaded.Remove(pType) || AdShowing)
            {
                TDCallbacks.RaiseError(new TDAdEvent(pType));
                return;
            }
            AdShowing = true;
            Debug.Log("Tapdaq: showing " + pType + " ad '" + pTag + "'");
            TDCallbacks.RaiseWillDisplay(new TDAdEvent(pType));
            TDCallbacks.RaiseDidDisplay(new TDAdEvent(pType));
            Later(AD_SECONDS, () =>
            {
                AdShowing = false;
                Debug.Log("Tapdaq: closed " + pType + " ad '" + pTag + "'");
                TDCallbacks.RaiseClosed(new TDAdEvent(pType));
            });
        }

        /// <summary>
        /// The tag is ignored here, so one load per ad type serves every tag, unlike Tapdaq, which
        /// loads and tracks ads per placement tag.
        /// </summary>
        public static void LoadVideo(string tag) { Load(TDAdType.TYPE_INTERSTITIAL); }

        public static void LoadRewardedVideo(string tag) { Load(TDAdType.TYPE_REWARD); }

        public static void ShowVideo(string tag) { Show(TDAdType.TYPE_INTERSTITIAL, tag); }

        public static void ShowRewardVideo(string tag) { Show(TDAdType.TYPE_REWARD, tag); }

        public static void RequestBanner(TDMBannerSize size) { Load(TDAdType.TYPE_BANNER); }

        public static bool IsBannerReady() { return _loaded.Contains(TDAdType.TYPE_BANNER); }

        public static void ShowBanner(TDBannerPosition position)
        {
            if (!IsBannerReady()) return;
            BannerVisible = true;
            BannerPosition = position;
            Debug.Log("Tapdaq: banner shown at " + position);
        }

        public static void HideBanner()
        {
            if (BannerVisible) Debug.Log("Tapdaq: banner hidden");
            BannerVisible = false;
        }
    }
}
