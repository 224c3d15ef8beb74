public enum MidavikAdCloseType
{
    Close, OpenPremium, OpenPushNotifications, RateApp
}
