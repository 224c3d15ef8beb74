// The shop, premium and insale popup scenes.
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    private static void RegisterShop()
    {
        Register("IAPShopUI", BuildShop);
        Register("PremiumPopUpUI", BuildPremiumPopup);
        Register("FreeInsaleUI", BuildFreeInsale);
    }

    private static void BuildShop(Transform pRoot)
    {
        IAPShopUI shop = Add<IAPShopUI>(pRoot);
        // Hide snaps the panel and background out, so they sit beside the container that it hides.
        Transform container = Add<RectTransform>(shop.transform, "container");
        MenuTweener panel = Add<MenuTweener>(shop.transform, "panel");
        Set(shop, "_container", container, "_panelTweener", panel, "_backgroundTweener", Add<MenuTweener>(shop.transform, "background"),
            "_uiBlockerPrefab", GameObject.CreatePrefab("uiBlocker"), "_closeButton", Add<Button>(panel.transform, "closeButton"),
            "_disableAdsButton", PriceButton(panel.transform, "disableAdsButton", "iap.disableAds"),
            "_rareItemsButton", PriceButton(panel.transform, "rareItemsButton", "iap.rareItems"),
            "_premiumButton", PriceButton(panel.transform, "premiumButton", "iap.buyPremium"));
    }

    private static void BuildPremiumPopup(Transform pRoot)
    {
        PremiumPopUpUI popup = Add<PremiumPopUpUI>(pRoot);
        Transform container = Add<RectTransform>(popup.transform, "container");
        Add<ScrollSnapRect>(container, "packshots");
        MenuTweener panel = Add<MenuTweener>(container, "buttonPanel");
        Set(popup, "_container", container, "_buttonPanelMenuTweener", panel, "_uiBlockerPrefab", GameObject.CreatePrefab("uiBlocker").transform,
            "_notNowButton", Add<Button>(panel.transform, "notNowButton"), "_buyButton", PriceButton(panel.transform, "buyButton", "iap.buyPremium"));
    }

    private static void BuildFreeInsale(Transform pRoot)
    {
        FreeInsaleUI insale = Add<FreeInsaleUI>(pRoot);
        Transform container = Add<RectTransform>(insale.transform, "container");
        MenuTweener panel = Add<MenuTweener>(container, "panel");
        Set(insale, "_container", container, "_panelTweener", panel, "_backgroundTweener", Add<MenuTweener>(container, "background"),
            "_uiBlockerPrefab", GameObject.CreatePrefab("uiBlocker"), "_enableAdsButton", Add<Button>(panel.transform, "enableAdsButton"),
            "_disableAdsButton", PriceButton(panel.transform, "disableAdsButton", "iap.disableAds"),
            "_premiumButton", PriceButton(panel.transform, "premiumButton", "iap.buyPremium"));
    }

    // A button whose label child carries the localized term the popups set, or the store's price.
    private static Button PriceButton(Transform pParent, string pName, string pTerm)
    {
        Button button = Add<Button>(pParent, pName);
        Text label = Add<Text>(button.transform, pName.Replace("Button", "Label"));
        label.gameObject.AddComponent<Localize>().mTerm = pTerm;
        return button;
    }
}
