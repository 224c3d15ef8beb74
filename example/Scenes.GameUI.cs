// The gameplay UI scenes: HUD, input, pause, messages, boss, tutorials and game over.
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    private static void RegisterGameUI()
    {
        Register("GameUI", BuildGameUI);
        Register("GameOverUI", BuildGameOverUI);
    }

    /// <summary>
    /// Each UI class gets its own canvas and container from UICanvas. The one Blocks asset and the
    /// objectives animator are shared between the messages and data canvases.
    /// </summary>
    private static void BuildGameUI(Transform pRoot)
    {
        Blocks blocks = Asset<Blocks>("Blocks");

        // container is an out variable reused by each UICanvas call below, so each block uses the
        // container of the canvas just made.
        PauseUI pause = UICanvas<PauseUI>(pRoot, out Transform container);
        Transform notPaused = Add<RectTransform>(container, "notPausedContainer");
        // Both pause tweeners are set with _unscaledTime, unlike the other tweeners built here.
        MenuTweener pausedMenu = Set(Add<MenuTweener>(container, "pausedMenu"), "_unscaledTime", true);
        // FillUnder runs after Set, so only the fields still null get widgets, placed under this
        // canvas's container.
        FillUnder(Set(pause, "_notPausedContainer", notPaused, "_pauseButton", Add<Button>(notPaused, "pauseButton"), "_pausedMenuTweener", pausedMenu,
            "_pausedBackgroundMenuTweener", Set(Add<MenuTweener>(container, "pausedBackground"), "_unscaledTime", true),
            "_resumeButton", Add<Button>(pausedMenu.transform, "resumeButton"), "_optionsButton", Add<Button>(pausedMenu.transform, "optionsButton")), container);

        GameInputUI input = UICanvas<GameInputUI>(pRoot, out container);
        BetterButton speedButton = Add<BetterButton>(container, "speedButton");
        PowerupButton powerupButton = Add<PowerupButton>(container, "powerupButton");
        // _button takes the BetterButton already on the power-up object. The locked colour is
        // opaque mid grey, 0.5 on each channel.
        Set(powerupButton, "_button", powerupButton.GetComponent<BetterButton>(), "_lockedColor", new Color(0.5f, 0.5f, 0.5f, 1f), "_scaleUpEaseType", LeanTweenType.easeOutBack);
        // The bounce component sits on the speed button's own object, points its button field at
        // that object and scales by 1.2 on every axis.
        Set(input, "_speedButton", speedButton, "_powerupButton", powerupButton,
            "_tutPointer", Set(Add<TutorialPointer>(container, "tutorialPointer"), "_offset", 50f, "_speed", 0.6f),
            "_speedButtonBounce", Set(speedButton.gameObject.AddComponent<SpeedButtonBounce>(), "button", speedButton.gameObject, "_bounceScale", Vector3.one * 1.2f));

        GameMessagesUI messages = UICanvas<GameMessagesUI>(pRoot, out container);
        MenuTweener popup = Add<MenuTweener>(container, "popupTweener");
        // The animator's pool prefab is the GameOverObjective asset, and the same animator is
        // handed to GameDataUI below.
        ObjectivesAnimator objectivesAnimator = Set(Add<ObjectivesAnimator>(container, "objectivesAnimator"), "_pool", AssetPool(container, "GameOverObjective"), "_blocks", blocks);
        Set(messages, "_popupTweener", popup, "_popupText", Add<Text>(popup.transform, "popupText"), "_endlessPopupPrefab", Asset<EndlessModePopup>("EndlessModePopup"),
            "_letterBoxTweeners", new[] { Add<MenuTweener>(container, "letterBoxTop"), Add<MenuTweener>(container, "letterBoxBottom") });

        GameDataUI data = UICanvas<GameDataUI>(pRoot, out container);
        FillUnder(Set(data, "_pool", AssetPool(container, "ObjectiveEntryUI"), "_blocks", blocks, "_objectivesAnimator", objectivesAnimator, "_coinAnimationDuration", 1f), container);

        BossUI boss = UICanvas<BossUI>(pRoot, out container);
        Transform award = Add<RectTransform>(container, "awardItemContainer");
        Add<Text>(award, "awardText").text = "New helmet unlocked!";
        // FillUnder is given award as the parent, so BossUI's remaining widgets go inside the
        // award container rather than beside it.
        FillUnder(Set(boss, "_vignetteImage", Add<Image>(container, "vignetteImage"), "_awardItemContainer", award.gameObject), award);

        TutorialPopupUI tutorialPopup = UICanvas<TutorialPopupUI>(pRoot, out container);
        MenuTweener tutorialTweener = Add<MenuTweener>(container, "tutPopUITweener");
        // The remaining popup widgets go under the tweener, so OnScreen counts the tweener's
        // offset for them too.
        FillUnder(Set(tutorialPopup, "_tutPopUITweener", tutorialTweener), tutorialTweener.transform);

        IntroTutorialUI introTutorial = UICanvas<IntroTutorialUI>(pRoot, out container);
        // IntroTutorialUI gets only its hand button and is not passed through FillUnder.
        Set(introTutorial, "_animatedHandButton", Add<BetterButton>(container, "animatedHandButton"));
    }

    private static void BuildGameOverUI(Transform pRoot)
    {
        // The game-over widgets are split across the premium tweener, the button panel, the
        // goldbar panel and the level guide. Leftover fields are filled under the button panel.
        GameOverUI gameOver = UICanvas<GameOverUI>(pRoot, out Transform container);
        MenuTweener premium = Add<MenuTweener>(container, "premiumTweener");
        MenuTweener buttons = Add<MenuTweener>(container, "buttonPanel");
        Button restartCurrent = Add<Button>(buttons.transform, "restartCurrentLvlButton");

        GoldbarPanel goldbar = Add<GoldbarPanel>(container, "goldbarPanel");
        Transform loot = Add<RectTransform>(goldbar.transform, "lootAvailableContainer"), noLoot = Add<RectTransform>(goldbar.transform, "noLootContainer");
        // The goldbar panel's tweener is on the panel's own object. The loot and no-loot
        // containers are its children, handed over as GameObjects.
        Set(goldbar, "_menuTweener", goldbar.gameObject.AddComponent<MenuTweener>(), "_lootAvailableContainer", loot.gameObject, "_lootButton", Add<LootboxButton>(loot, "lootButton"), "_noLootContainer", noLoot.gameObject,
            "_noLootTypeWriter", Add<UITextTypeWriter>(noLoot, "noLootText"), "_goldbarLootConfig", Asset<GoldbarLootConfig>("GoldbarLootConfig"), "_maxMoveDuration", 2f);

        LevelGuideUI guide = Add<LevelGuideUI>(container, "levelGuide");
        MenuTweener guidePanel = Add<MenuTweener>(guide.transform, "panel");
        ScrollRect scroll = Add<ScrollRect>(guidePanel.transform, "scrollRect");
        // The scroll rect's content is set directly as a property, not through Set.
        scroll.content = Add<RectTransform>(scroll.transform, "content");
        // Leftover level-guide fields go under the guide's panel.
        FillUnder(Set(guide, "_panelTweener", guidePanel, "_backgroundTweener", Add<MenuTweener>(guide.transform, "background"), "_scrollRect", scroll,
            "_entryPrefab", Asset<LevelGuideEntry>("LevelGuideEntry")), guidePanel.transform);

        FillUnder(Set(gameOver, "_levelConfig", Asset<LevelConfigScriptableObject>("LevelConfig"), "_premiumTweener", premium, "_premiumButton", Add<Button>(premium.transform, "premiumButton"),
            "_buttonPanelMenuTweener", buttons, "_restartCurrentLvlButton", restartCurrent, "_currentLevelText", Add<Text>(restartCurrent.transform, "currentLevelText"),
            "_goldbarPanel", goldbar, "_levelGuideUI", guide), buttons.transform);
    }

    // A canvas with its container: widgets go under the container so that Hide hides them.
    private static T UICanvas<T>(Transform pRoot, out Transform pContainer) where T : CanvasUI
    {
        // The container is also stored in CanvasUI's _container field, which FillUnder then leaves
        // alone.
        T canvas = Add<T>(pRoot);
        pContainer = Add<RectTransform>(canvas.transform, "container");
        return Set(canvas, "_container", pContainer);
    }

    // Fills pTarget's empty widget fields with children of pParent (the auto-fill would put them beside the container).
    private static T FillUnder<T>(T pTarget, Transform pParent) where T : Component
    {
        // Fills only fields that are not declared by CanvasUI, are still null and are of a widget
        // type. For each, Default makes a value under pParent. Fields already set are never
        // overwritten.
        foreach (FieldInfo field in SerializedFields(pTarget.GetType()))
            if (field.DeclaringType != typeof(CanvasUI) && field.GetValue(pTarget) == null && IsWidget(field.FieldType))
                field.SetValue(pTarget, Default(field, pParent));
        return pTarget;
    }

    /// <summary>
    /// Works like Pool, but the prefab is a loaded asset and the pool is named from the asset name,
    /// such as ObjectiveEntryUIPool.
    /// </summary>
    private static SimpleObjectPool AssetPool(Transform pParent, string pPrefab) => Set(Add<SimpleObjectPool>(pParent, pPrefab + "Pool"), "prefab", Asset<GameObject>(pPrefab));
}
