// The boot scene: the application's states and services, and the UI scenes SceneLoader loads.
using System.Collections.Generic;
using I2.Loc;
using Assets.Content.States.GameState;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// These names go to SceneLoader as its _uiScenes. GameUI, GameOverUI and CustomizeUI get their
    /// builders from RegisterGameUI and RegisterCustomize.
    /// </summary>
    public static readonly List<string> UIScenes = new List<string> { "SplashUI", "SettingsUI", "GameUI", "GameOverUI", "CustomizeUI", "IAPShopUI" };

    /// <summary>
    /// The UI builders are registered before Scene("Boot"), so they are already in place when the
    /// Boot scene is built.
    /// </summary>
    public static void Boot()
    {
        RegisterMenus();
        RegisterGameUI();
        RegisterShop();
        RegisterCustomize();
        Scene("Boot", BuildBoot);
    }

    private static void BuildBoot(Transform pRoot)
    {
        Add<ApplicationEvents>(pRoot);
        AdsConfig adsConfig = Asset<AdsConfig>("AdsConfig");
        // The one AdsConfig asset goes both to RestartManager and, through BuildGameplay, to the
        // gameplay state.
        Set(Add<RestartManager>(pRoot), "_adsConfig", adsConfig);
        Add<AdProviderTapdaq>(pRoot);

        SceneLoader sceneLoader = Set(Add<SceneLoader>(pRoot, "SceneLoader"),
            "_uiScenes", UIScenes, "_premiumPopupScene", "PremiumPopUpUI", "_freeInsalePopupScene", "FreeInsaleUI");
        // CDPRCheck shares the SceneLoader's object. Its Container is a separate RectTransform
        // under the root.
        CDPRCheck cdprCheck = sceneLoader.gameObject.AddComponent<CDPRCheck>();
        cdprCheck.PrivacySettingsPopupPrefab = PrivacyPopupPrefab();
        cdprCheck.Container = Add<RectTransform>(pRoot, "Container");

        // The tweener is a child named loadScreen under a LoadScreen object, and it is set to
        // start in.
        MenuTweener loadScreen = Set(Add<MenuTweener>(Add<Transform>(pRoot, "LoadScreen"), "loadScreen"), "_startIn", true);
        // The gameplay, loot, customize and gift states come from BuildGameplay, BuildLootState,
        // BuildCustomizeState and BuildGiftState. They are built as children of the same root
        // before being handed over. The starting state is Splash.
        Set(Add<ApplicationStateManager>(pRoot),
            "LSource", Add<LanguageSource>(pRoot),
            "_sceneLoader", sceneLoader,
            "_loadScreen", loadScreen,
            "_startingState", ApplicationState.Splash,
            "_splashState", Add<SplashState>(pRoot),
            "_gameplayState", BuildGameplay(pRoot, adsConfig),
            "_lootState", BuildLootState(pRoot),
            "_customizeState", BuildCustomizeState(pRoot),
            "_codeLootState", BuildGiftState(pRoot),
            "_allItems", Asset<AllCustomizationItems>("AllCustomizationItems"),
            "_defaultItems", Asset<CharacterCustomizationItems>("DefaultItems"),
            "_defaultSet", Asset<CharacterCustomizationItems>("DefaultSet"));
    }
}
