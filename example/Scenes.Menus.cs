// The title, settings and server message scenes, and the privacy consent popup.
using System.IO;
using System.Linq;
using System.Text.Json;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    private static void RegisterMenus()
    {
        Register("SplashUI", BuildSplash);
        Register("SettingsUI", BuildSettings);
    }

    private static void BuildSplash(Transform pRoot)
    {
        SplashUI splash = Add<SplashUI>(pRoot);
        Transform container = Add<RectTransform>(splash.transform, "container");
        Button[] buttons = { Add<Button>(container, "startButton"), Add<Button>(container, "customizeButton"), Add<Button>(container, "logoButton") };
        Button gift = Add<Button>(container, "giftButton");
        Set(splash, "_container", container, "_startButton", buttons[0], "_customizeButton", buttons[1], "_logoButton", buttons[2],
            "_menuTweeners", buttons.Select(b => b.gameObject.AddComponent<MenuTweener>()),
            "_giftButton", gift, "_giftButtonMenuTweener", gift.gameObject.AddComponent<MenuTweener>(),
            "_giftButtonText", Set(Add<Text>(gift.transform, "giftButtonText"), "_text", "0"));

        ServerMessageUI message = Add<ServerMessageUI>(pRoot);
        Transform messageContainer = Add<RectTransform>(message.transform, "container");
        MenuTweener popup = Add<MenuTweener>(messageContainer, "popup");
        Add<ImageFromServer>(popup.transform, "image");
        Set(message, "_container", messageContainer, "_popupUITweener", popup, "_backgroundTweener", Add<MenuTweener>(messageContainer, "background"),
            "_acceptButton", Add<Button>(popup.transform, "acceptButton"), "_closeButton", Add<Button>(popup.transform, "closeButton"));
    }

    private static void BuildSettings(Transform pRoot)
    {
        SettingsUI settings = Add<SettingsUI>(pRoot);
        Transform container = Add<RectTransform>(settings.transform, "container");
        MenuTweener menu = Add<MenuTweener>(container, "menu");
        Transform content = Add<RectTransform>(menu.transform, "settingsContent");
        Localized(content, "settingsTitle", "settings.title");

        LanguageSelectUI languages = Add<LanguageSelectUI>(menu.transform, "languageSelect");
        Localized(languages.transform, "languageTitle", "settings.language");
        Set(languages, "_buttons", LanguageNames().Select(pLanguage => LanguageButton(languages.transform, pLanguage.Name, pLanguage.Code)).ToList());

        PrivacySettingsUI privacy = Add<PrivacySettingsUI>(menu.transform, "privacySettings");
        Localized(privacy.transform, "privacyTitle", "settings.privacy");

        Set(settings, "_container", container, "_menuTweener", menu, "_backgroundTweener", Add<MenuTweener>(container, "background"),
            "_uiBlockerPrefab", GameObject.CreatePrefab("uiBlocker").transform,
            "_privacySettingsUI", privacy, "_languageSelectUI", languages, "_settingsContent", content.gameObject,
            "_closeButton", Add<Button>(content, "closeButton"), "_languageButton", Add<Button>(content, "languageButton"),
            "_privacySettingsButton", Add<Button>(content, "privacySettingsButton"), "_restorePurchasesButton", Add<Button>(content, "restorePurchasesButton"),
            "_musicToggle", LabelledToggle(content, "musicToggle", "settings.music", true), "_sfxToggle", LabelledToggle(content, "sfxToggle", "settings.sound", true),
            "_analyticsToggle", LabelledToggle(privacy.transform, "analyticsToggle", "settings.analytics", false),
            "_adTargetingToggle", LabelledToggle(privacy.transform, "adTargetingToggle", "settings.adtargeting", false));
    }

    // The languages of the I2 source's data file, as (Name, Code).
    private static (string Name, string Code)[] LanguageNames()
    {
        using JsonDocument document = JsonDocument.Parse(File.ReadAllText(Path.Combine(AssetPaths.Root, "Data", "I2Languages.json")));
        return document.RootElement.GetProperty("Languages").EnumerateArray()
            .Select(pLanguage => (pLanguage.GetProperty("Name").GetString(), pLanguage.GetProperty("Code").GetString())).ToArray();
    }

    private static LanguageButton LanguageButton(Transform pParent, string pName, string pCode)
    {
        LanguageButton button = Add<LanguageButton>(pParent, pName);
        return Set(button, "_languageCode", pCode, "_button", button.GetComponent<Button>(), "_buttonBackgroundImage", button.gameObject.AddComponent<Image>());
    }

    private static Toggle LabelledToggle(Transform pParent, string pName, string pTerm, bool pOn)
    {
        Toggle toggle = Set(Add<Toggle>(pParent, pName), "_isOn", pOn);
        Localized(toggle.transform, pName.Replace("Toggle", "Label"), pTerm);
        return toggle;
    }

    private static Text Localized(Transform pParent, string pName, string pTerm)
    {
        Text text = Add<Text>(pParent, pName);
        text.gameObject.AddComponent<Localize>().mTerm = pTerm;
        return text;
    }

    private static GameObject PrivacyPopupPrefab()
    {
        GameObject popup = GameObject.CreatePrefab("PrivacySettingsPopup");
        popup.AddComponent<RectTransform>();
        popup.AddComponent<PrivacySettingsPopup>();
        Localized(popup.transform, "privacyPopupText", "privacy.popup.text");
        return popup;
    }
}
