public enum Packages
{
    Premium, DisableAds, UnlockSave
}
