// The Customize scene, and the customize, loot and gift states with their objects.
using System.Linq;
using Assets.Content.States.GameState;
using Cinemachine;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;

public static partial class Scenes
{
    private static void RegisterCustomize() => Register("CustomizeUI", BuildCustomizeUI);

    /// <summary>
    /// Lays out the customize screen under one container, which the UI gets as _container. The
    /// category views stack in the left panel's scrollContent. The category tabs and play button
    /// sit in the right panel. The photo, random, save and rate buttons sit in bottomButtons.
    /// </summary>
    private static void BuildCustomizeUI(Transform pRoot)
    {
        CustomizeUI ui = Add<CustomizeUI>(pRoot);
        Transform container = Add<Transform>(ui.transform, "container");
        MenuTweener leftPanel = Add<MenuTweener>(container, "leftPanel");
        MenuTweener rightPanel = Add<MenuTweener>(container, "rightPanel");
        Transform content = Add<Transform>(leftPanel.transform, "scrollContent");

        // _allContent and _content are the same allContent transform, so the back button and
        // anything put under either land in one place. The ColorEntry pool hangs off the picker
        // itself.
        ColorPickerView colorPicker = Add<ColorPickerView>(content, "ColorPicker");
        Transform colorContent = Add<Transform>(colorPicker.transform, "allContent");
        Set(colorPicker, "_allContent", colorContent, "_content", colorContent, "_backButton", Add<Button>(colorContent, "colorBackButton"),
            "_pool", Pool(colorPicker.transform, Prefab<ColorViewEntry>("ColorEntry").gameObject));
        // One ItemEntry prefab serves both item views, but each ItemView call makes its own pool
        // of it under its own view.
        GameObject itemEntry = Prefab<ItemViewEntry>("ItemEntry").gameObject;
        // The tab names become RadioButtons in the order given, so helmetsTab is child 0 of the
        // helmet view's tabs group.
        HelmetCategoryView helmets = ItemView<HelmetCategoryView>(content, "HelmetView", itemEntry, colorPicker, "helmetsTab", "attachmentsTab");
        FaceCategoryView faces = ItemView<FaceCategoryView>(content, "FaceView", itemEntry, colorPicker, "skinTab", "eyesTab", "noseTab", "mouthTab");
        // Each SkinEntry carries a faceModel with a head renderer, so every pooled entry has a
        // head to colour. The pool is built under the face view.
        FaceColorEntry skinEntry = Prefab<FaceColorEntry>("SkinEntry");
        Set(faces, "_faceColorPool", Pool(faces.transform, Set(skinEntry, "_faceModel", Head(Add<RectTransform>(skinEntry.transform, "faceModel"))).gameObject));

        SetsCatecoryView sets = Add<SetsCatecoryView>(content, "SetsView");
        ScrollRect setScroll = Add<ScrollRect>(sets.transform, "scrollRect");
        // _editButton below is child 0 of setTabs, which is editTab because Radio adds buttons in
        // the order given.
        RadioButtonGroup setTabs = Radio(sets.transform, "setTabs", "editTab", "selectTab");
        SetViewEntry setEntry = Prefab<SetViewEntry>("SetEntry");
        // The set entry's visual prefab gets the same item nodes and catalogs as any
        // SelletecVisual, hung on its own transform.
        Set(setEntry, "_visualPrefab", Visual(Prefab<SelletecVisual>("SetVisual")));
        // Entries and placeholders come from two separate pools under the sets view. The
        // placeholder prefab is a bare object with no component added.
        Set(sets, "_pool", Pool(sets.transform, setEntry.gameObject), "_emptySetPlaceHolderPool", Pool(sets.transform, GameObject.CreatePrefab("SetPlaceholder")),
            "_scrollRect", setScroll, "_scrollAreaContent", Add<Transform>(setScroll.transform, "content"), "_radioButtonGroup", setTabs,
            "_defaultSubCategory", 1, "_editButton", setTabs.transform.GetChild(0).gameObject, "_nrPlaceholders", 2,
            "_premiumInfoButton", Add<Button>(sets.transform, "unlockSavesInfoButton"), "_premiumButton", Add<Button>(sets.transform, "unlockSavesButton"));

        GiftCategoryView gift = Add<GiftCategoryView>(content, "GiftView");
        Transform giftContent = Add<Transform>(gift.transform, "giftContent");
        // The gift text and open button are children of giftContent, so they sit inside the object
        // the view holds as _content.
        Set(gift, "_content", giftContent.gameObject, "_bodyText", Add<Text>(giftContent, "giftText"), "_giftButton", Add<Button>(giftContent, "openGiftButton"));

        RadioButtonGroup categories = Radio(rightPanel.transform, "categoryTabs", "helmetTab", "faceTab", "setsTab", "giftTab");
        // Child 3 of categoryTabs is giftTab, so the gift count object sits on the gift tab.
        Transform giftAmount = Add<Transform>(categories.transform.GetChild(3), "giftAmount");
        MenuTweener buttons = Add<MenuTweener>(container, "bottomButtons");
        // _buttonTweeners is a one-element array holding bottomButtons. Each OwnButton call points
        // its widget at the Button on the widget's own object.
        Set(ui, "_container", container, "_scrollContent", content, "_leftPanelTweener", leftPanel, "_rightPanelTweener", rightPanel,
            "_helmetCategoryView", helmets, "_faceCategoryView", faces, "_setCategoryView", sets, "_giftCategoryView", gift, "_colorPickerView", colorPicker,
            "_categoryRadioButtonGroup", categories, "_playButton", Add<Button>(rightPanel.transform, "playButton"),
            "_giftAmountGO", giftAmount.gameObject, "_giftAmountText", Add<Text>(giftAmount, "giftAmountText"),
            "_buttonTweeners", new[] { buttons }, "_fullscreenIconToggleButton", Add<IconToggleButton>(buttons.transform, "fullscreenButton"),
            "_photoButton", OwnButton(Add<PhotoButton>(buttons.transform, "photoButton")), "_randomButton", OwnButton(Add<RandomSetButton>(buttons.transform, "randomButton")),
            "_saveButton", OwnButton(Add<SaveSetButton>(buttons.transform, "saveButton")), "_rateButton", OwnButton(Add<RateButton>(buttons.transform, "rateButton")));
    }

    /// <summary>
    /// Builds an item category view with its own pool of pEntry, a scroll rect whose content is a
    /// child named content, the shared color picker, and a tabs group made from pTabs.
    /// </summary>
    private static T ItemView<T>(Transform pParent, string pName, GameObject pEntry, ColorPickerView pColors, params string[] pTabs) where T : ItemCategoryView
    {
        T view = Add<T>(pParent, pName);
        ScrollRect scroll = Add<ScrollRect>(view.transform, "scrollRect");
        return Set(view, "_pool", Pool(view.transform, pEntry), "_scrollRect", scroll, "_scrollAreaContent", Add<Transform>(scroll.transform, "content"),
            "_colorView", pColors, "_radioButtonGroup", Radio(view.transform, "tabs", pTabs));
    }

    private static RadioButtonGroup Radio(Transform pParent, string pName, params string[] pButtons)
    {
        RadioButtonGroup group = Add<RadioButtonGroup>(pParent, pName);
        // The list is in pButtons order, which is also the order of the group's children.
        return Set(group, "_buttons", pButtons.Select(b => Add<RadioButton>(group.transform, b)).ToList());
    }

    /// <summary>
    /// Makes a new prefab object and returns the added component; callers take .gameObject when a
    /// pool needs the object.
    /// </summary>
    private static T Prefab<T>(string pName) where T : Component => GameObject.CreatePrefab(pName).AddComponent<T>();

    private static SimpleObjectPool Pool(Transform pParent, GameObject pPrefab)
    {
        // The pool is named after the prefab, so ColorEntry gives ColorEntryPool, and it is made a
        // child of pParent.
        SimpleObjectPool pool = Add<SimpleObjectPool>(pParent, pPrefab.name + "Pool");
        pool.prefab = pPrefab;
        return pool;
    }

    // Widgets whose _button is the Button they require on their own object.
    private static T OwnButton<T>(T pWidget) where T : Component => Set(pWidget, "_button", pWidget.GetComponent<Button>());

    // The worn items' nodes under pModel (default: the visual's own object), the head, skin coloured, beside the eyes.
    private static SelletecVisual Visual(SelletecVisual pVisual, Transform pModel = null)
    {
        // Without pModel the nodes hang straight off the visual's own object, as for the set and
        // customize visuals; gameplay passes its model node instead.
        pModel = pModel ?? pVisual.transform;
        // Only eyesParent gets the head renderer. The helmet, nose and mouth parents are empty
        // transforms.
        return Set(pVisual, "_helmetParent", Add<Transform>(pModel, "helmetParent"), "_eyesParent", Head(Add<Transform>(pModel, "eyesParent")),
            "_noseParent", Add<Transform>(pModel, "noseParent"), "_mouthParent", Add<Transform>(pModel, "mouthParent"),
        "_allHelmets", Asset<CharacterCustomizationItems>("AllHelmets"), "_allHelmetAttachments", Asset<CharacterCustomizationItems>("AllHelmetAttachments"),
        "_allEyes", Asset<CharacterCustomizationItems>("AllEyes"), "_allNoses", Asset<CharacterCustomizationItems>("AllNoses"),
        "_allMouths", Asset<CharacterCustomizationItems>("AllMouths"), "_defaultSet", Asset<CharacterCustomizationItems>("DefaultSet"),
        "_itemColors", Asset<CharacterCustomizationColors>("ItemColors"), "_skinAndNose", Asset<CharacterCustomizationColors>("SkinAndNoseColors"));
    }

    // The plainest head under pParent: a renderer named as a head, with the material a head colour goes to.
    private static T Head<T>(T pParent) where T : Transform
    {
        // The renderer holds exactly one shared material, loaded by the Custom/MatcapComp name.
        // Returning pParent lets the call wrap an Add, as in Head(Add<Transform>(...)).
        Set(Add<MeshRenderer>(pParent, "Selletec_Head"), "sharedMaterials", new[] { Asset<Material>("Custom/MatcapComp") });
        return pParent;
    }

    private static CustomizeState BuildCustomizeState(Transform pRoot)
    {
        // The customize character and the three virtual cameras all sit under one CustomizeCameras
        // object, which is also the state's _cameraContainer.
        CustomizeState state = Add<CustomizeState>(pRoot);
        Transform cameras = Add<Transform>(state.transform, "CustomizeCameras");
        SelletecCustomization selletec = Add<SelletecCustomization>(cameras, "CustomizeSelletec");
        // The visual is a child named visual, with its item nodes directly under it.
        Set(selletec, "_visual", Visual(Add<SelletecVisual>(selletec.transform, "visual")));
        return Set(state, "_cameraContainer", cameras.gameObject, "_selletecCustomization", selletec, "_cameraPanel", Add<CinemachineVirtualCamera>(cameras, "cameraPanel"),
            "_cameraFullscreen", Add<CinemachineVirtualCamera>(cameras, "cameraFullscreen"), "_cameraStart", Add<CinemachineVirtualCamera>(cameras, "cameraStart"));
    }

    // A timeline's activation track shows the boxes when the enter timeline plays.
    private static PlayableDirector Timeline(Component pOwner, string pName, double pDuration, params Component[] pShown)
    {
        // Each time the director plays, every object in pShown is set active. When pShown is
        // empty, as for explode timelines, playing activates nothing.
        PlayableDirector director = Set(Add<PlayableDirector>(pOwner.transform, pName), "_duration", pDuration);
        director.played += pDirector => { foreach (Component shown in pShown) shown.gameObject.SetActive(true); };
        return director;
    }

    private static CoinLootState BuildLootState(Transform pRoot)
    {
        CoinLootScene scene = Add<CoinLootScene>(pRoot);
        Transform container = Add<Transform>(scene.transform, "lootContainer");
        // The boxes are made in left, center, right order and assigned by index 0, 1 and 2 below.
        CoinLootBox[] boxes = new[] { "LeftBox", "CenterBox", "RightBox" }.Select(n => Add<CoinLootBox>(container, n)).ToArray();
        // Each box gets a one-element _premiumChains array holding its own chain child.
        foreach (CoinLootBox box in boxes) Set(box, "_premiumChains", new[] { Add<Transform>(box.transform, "chain").gameObject });
        // Only the enter timeline, with duration 1, shows the boxes. The explode timeline, with
        // duration 4, shows nothing.
        Set(scene, "_leftBox", boxes[0], "_centerBox", boxes[1], "_rightBox", boxes[2], "_container", container.gameObject,
            "_enterSceneTimeline", Timeline(scene, "enterSceneTimeline", 1, boxes), "_explodeTimeline", Timeline(scene, "explodeTimeline", 4),
            "_itemColors", Asset<CharacterCustomizationColors>("ItemColors"), "_skinAndNoseColors", Asset<CharacterCustomizationColors>("SkinAndNoseColors"));
        return Set(Add<CoinLootState>(pRoot), "_lootConfig", Asset<GoldbarLootConfig>("GoldbarLootConfig"), "_lootScene", scene);
    }

    private static GiftState BuildGiftState(Transform pRoot)
    {
        // Follows the loot state's layout, with a single GiftBox that the enter timeline shows.
        GiftScene scene = Add<GiftScene>(pRoot);
        Transform container = Add<Transform>(scene.transform, "giftContainer");
        GiftBox box = Add<GiftBox>(container, "GiftBox");
        Set(scene, "_container", container.gameObject, "_box", box, "_enterSceneTimeline", Timeline(scene, "enterSceneTimeline", 1, box),
            "_explodeTimeline", Timeline(scene, "explodeTimeline", 4),
            "_itemColors", Asset<CharacterCustomizationColors>("ItemColors"), "_skinAndNoseColors", Asset<CharacterCustomizationColors>("SkinAndNoseColors"));
        // GiftState's scene field is named _lootScene, the same name CoinLootState uses.
        return Set(Add<GiftState>(pRoot), "_lootScene", scene);
    }
}
