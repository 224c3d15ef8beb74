/*
 * Exercises the customization, gift and loot box flows through the booted scenes. Start seeds save
 * data, optionally with due loot boxes, before Scenes.Boot, runs three engine frames, then tracks
 * the application state by subscribing to OnSetState. Because a transition may already have
 * happened by then, it starts from a guessed state. Helpers find live objects by name or type,
 * press a Button by invoking its onClick and stepping one frame, and read the item ids a view
 * lists. Tests check GameData, rendered material colours and screen text after each scripted step.
 * The loot config test changes the shared asset and restores its PremiumChance in a finally block.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// J15 Customize, J16 open a gift, J12 loot boxes, and the rules they rest on.
public class CustomizeTests
{
    private ApplicationStateManager _manager;
    /// <summary>
    /// Starts from Start's guess and then follows every OnSetState, so the tests compare against
    /// the latest state that was set.
    /// </summary>
    private ApplicationState _state;

    private GameData Data => _manager.GameData;

    private void Start(params CharacterCustomizationItem[] pDueLootBoxes)
    {
        TestGame.Reset();
        // Due loot boxes are written into persistent data before boot so the app finds them at
        // startup; an empty list is written when none are given.
        new GameData(Scenes.Asset<AllCustomizationItems>("AllCustomizationItems")).AssetsData.SetCurrentLootBoxes(pDueLootBoxes.ToList());
        Scenes.Boot();
        // Three frames let the scene objects start before the state manager is looked up.
        EngineLoop.Run(3);
        _manager = Object.FindObjectOfType<ApplicationStateManager>();
        // The guessed starting state: Loot when boxes are due, otherwise Splash.
        _state = pDueLootBoxes.Length > 0 ? ApplicationState.Loot : ApplicationState.Splash;
        _manager.OnSetState += pState => _state = pState;
    }

    private static CharacterCustomizationItem Item(string pName) => Scenes.Asset<CharacterCustomizationItem>("Items/" + pName);

    /// <summary>
    /// Matches by object name only and returns null when none is found, which the tests use to
    /// assert that a view is gone.
    /// </summary>
    private static Transform Live(string pName) => Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.name == pName);

    // The entries a category view lists, in order: item ids, -1 for a locked entry.
    private static int[] Listed(string pView) => Live(pView).GetComponentsInChildren<ItemViewEntry>()
        .Select(e => e.CurrentItem == null ? -1 : e.CurrentItem.Id).ToArray();

    /// <summary>
    /// The highlighted entry is recognised by an x scale below 0.99. SingleOrDefault throws if two
    /// entries are shrunk and returns null if none is.
    /// </summary>
    private static ItemViewEntry Highlighted() => Object.FindObjectsOfType<ItemViewEntry>().SingleOrDefault(e => e.transform.localScale.x < 0.99f);

    private static void Click<T>(System.Func<T, bool> pPick) where T : Component
    {
        // Invokes the first matching component's child Button directly, with no input involved,
        // then steps one frame so the click takes effect.
        Object.FindObjectsOfType<T>().First(pPick).GetComponentInChildren<UnityEngine.UI.Button>().onClick.Invoke();
        EngineLoop.Step();
    }

    /// <summary>
    /// The order must follow the CustomizationType values 0 to 4, because
    /// ARandomSetTakesUnlockedItemsOnly casts each index to that type.
    /// </summary>
    private static int[] SetIds(CharacterCustomizationSet pSet) => new[] { pSet.HelmetId, pSet.HelmetAttachmentId, pSet.EyesId, pSet.NoseId, pSet.MouthId };

    [Fact]
    public void CustomizeChangesTheActiveSetSavesSetsSharesAPhotoAndPlays()
    {
        Start();
        TestGame.Run("click customizeButton", "wait 1");
        Click<ItemViewEntry>(e => e.CurrentItem != null && e.CurrentItem.Id == 2);
        TestGame.Run("click colorWheel");
        Click<ColorViewEntry>(e => e.ColorIndex == 2);
        TestGame.Run("click faceTab");
        // The visible face colour entries, sorted by index, must show exactly the
        // SkinAndNoseColors palette in order.
        Assert.Equal(Scenes.Asset<CharacterCustomizationColors>("SkinAndNoseColors").Colors, Object.FindObjectsOfType<FaceColorEntry>().Where(e => e.gameObject.activeInHierarchy)
            .OrderBy(e => e.ColorIndex).Select(e => e.GetComponentInChildren<MeshRenderer>().materials[0].GetColor("_DiffuseColor")));
        Click<FaceColorEntry>(e => e.ColorIndex == 1);
        Assert.Equal(ApplicationState.Customize, _state);
        CharacterCustomizationSet active = Data.SetData.GetActiveSet();
        // Helmet 2, helmet colour 2 and face colour 1, matching the three clicks above.
        Assert.Equal(new[] { 2, 2, 1 }, new[] { active.HelmetId, active.HelmetColorIndex, active.FaceColorIndex });
        Transform visual = Live("CustomizeSelletec").Find("visual");
        Assert.Equal("Helmet2(Clone)", visual.Find("helmetParent").GetComponentInChildren<CharacterCustomizationItem>().name);
        Assert.Equal(Scenes.Asset<CharacterCustomizationColors>("ItemColors").Colors[2], visual.Find("helmetParent").GetComponentInChildren<MeshRenderer>().materials[0].GetColor("_DiffuseColor"));
        Assert.Equal(Scenes.Asset<CharacterCustomizationColors>("SkinAndNoseColors").Colors[1], visual.Find("eyesParent/Selletec_Head").GetComponent<MeshRenderer>().materials[0].GetColor("_DiffuseColor"));

        // Saving, picking helmet 1 and saving again leaves a single stored set holding the later
        // pick.
        TestGame.Run("click saveButton", "click helmetTab");
        Click<ItemViewEntry>(e => e.CurrentItem != null && e.CurrentItem.Id == 1);
        TestGame.Run("click saveButton", "wait 1");
        Assert.Equal(1, Assert.Single(Data.SetData.GetSets()).HelmetId);
        string[] bottomButtons = { "fullscreenButton", "photoButton", "randomButton", "saveButton", "rateButton" };
        TestGame.Run("click unlockSavesButton", "wait 1");
        // While the shop is open, none of the bottom buttons appear on screen; closing it brings
        // every one of them back.
        Assert.Empty(bottomButtons.Where(Program.Show().Contains));
        TestGame.Run("click IAPShopUI/panel/closeButton", "wait 1");
        Assert.All(bottomButtons, b => Assert.Contains(b, Program.Show()));

        TestGame.Run("click fullscreenButton", "wait 1");
        // Fullscreen replaces the item scroll with the fullscreen camera, and Escape restores both
        // the camera panel and the scroll.
        Assert.True(Live("cameraFullscreen") != null && Live("scrollContent") == null);
        TestGame.Run("key Escape", "wait 1");
        Assert.True(Live("cameraPanel") != null && Live("scrollContent") != null);

        string shot = Path.Combine(Application.persistentDataPath, "screenshot.png");
        // Deleting the file first means the later existence check proves that this photo wrote it.
        File.Delete(shot);
        TestGame.Run("click photoButton", "wait 1");
        // The bottom buttons are hidden while the photo is taken; two seconds later the file
        // exists and the scroll content is back.
        Assert.Empty(bottomButtons.Where(Program.Show().Contains));
        TestGame.Run("wait 2");
        Assert.True(File.Exists(shot));
        Assert.True(Live("scrollContent") != null);

        TestGame.Run("click playButton", "wait 3");
        Assert.Equal(ApplicationState.Gameplay, _state);
    }

    [Fact]
    public void UnlockSaveKeepsSeveralSetsToSelectAndDelete()
    {
        Start();
        // With UnlockSave bought, saving keeps more than one set: the stored sets end up as helmet
        // 1, then helmet 2.
        Data.ApplicationData.SetPurchasedPackage(Packages.UnlockSave);
        TestGame.Run("click customizeButton", "wait 1");
        Click<ItemViewEntry>(e => e.CurrentItem != null && e.CurrentItem.Id == 2);
        TestGame.Run("click saveButton", "wait 1");
        Assert.Equal(new[] { 1, 2 }, Data.SetData.GetSets().Select(pSet => pSet.HelmetId));
        // Clicking filled slot 0 makes that set the active one.
        Click<SetViewEntry>(e => e.SetIndex == 0 && e.CurrentSet != null);
        Assert.Equal(1, Data.SetData.GetActiveSet().HelmetId);
        TestGame.Run("click editTab");
        // The delete button under slot 1 is pressed directly in the edit tab, leaving only the
        // first set.
        Object.FindObjectsOfType<SetViewEntry>().First(e => e.SetIndex == 1).transform.Find("deleteButton").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        Assert.Equal(1, Assert.Single(Data.SetData.GetSets()).HelmetId);
    }

    [Fact]
    public void TheLogoClickedTwiceQueuesHelmet93AndOpensItAsAGift()
    {
        Start();
        // Two logo clicks queue the gift. Tapping the gift box and waiting out its 4.2 s opening
        // lands in Customize with the item unlocked and highlighted.
        TestGame.Run("click logoButton", "click logoButton", "wait 2", "tap GiftBox", "wait 4.2");
        Assert.Equal(ApplicationState.Customize, _state);
        Assert.Contains(93, Data.AssetsData.GetUnlockedHelmetIDs());
        Assert.Empty(Data.GiftData.GetAllUnopenedGifts());
        Assert.Equal(93, Highlighted().CurrentItem.Id);

        // A gift queued through GiftData and opened from the gift tab is unlocked and highlighted
        // the same way.
        Data.GiftData.AddGiftToQueue(CustomizationType.Eyes, 2);
        TestGame.Run("wait 2", "click giftTab", "wait 1", "click openGiftButton", "wait 2", "tap GiftBox", "wait 4.2");
        Assert.Equal(ApplicationState.Customize, _state);
        Assert.Same(Item("Eyes2"), Highlighted().CurrentItem);
        Assert.True(Data.AssetsData.IsItemUnlocked(Item("Eyes2")));
    }

    // A colour index the palette does not hold, as an older set may keep, when the player picks a helmet.
    [Fact]
    public void AnAttachmentColourOutsideThePaletteTakesTheFirstColour()
    {
        Start();
        Data.SetData.UpdateActiveSet(Item("HelmetAttachment1"));
        Data.SetData.SetColorIndexOnType(9, CustomizationType.HelmetAttachment);
        TestGame.Run("click customizeButton", "wait 1");
        Click<ItemViewEntry>(e => e.CurrentItem != null && e.CurrentItem.Id == 2);
        // The attachment is found by its clone path under the new helmet's locator; its colour
        // must be entry 0 of ItemColors.
        Transform attachment = Live("CustomizeSelletec").Find("visual/helmetParent/Helmet2(Clone)/Attachment_Locator/HelmetAttachment1(Clone)");
        Assert.Equal(Scenes.Asset<CharacterCustomizationColors>("ItemColors").Colors[0], attachment.GetComponentInChildren<MeshRenderer>().materials[0].GetColor("_DiffuseColor"));
    }

    [Fact]
    public void DueLootBoxesReopenAtStartAndATappedBoxUnlocksItsItem()
    {
        Start(Item("Helmet3"), Item("HelmetAttachment2"), Item("Eyes2"));
        // Tapping one of the three boxes should unlock exactly one of the three due items, the one
        // highlighted afterwards, and leave no boxes due.
        TestGame.Run("tap LeftBox", "wait 4.2");
        Assert.Equal(ApplicationState.Customize, _state);
        CharacterCustomizationItem item = Highlighted().CurrentItem;
        Assert.Single(new[] { "Helmet3", "HelmetAttachment2", "Eyes2" }.Select(Item), Data.AssetsData.IsItemUnlocked);
        Assert.True(Data.AssetsData.IsItemUnlocked(item));
        Assert.False(Data.AssetsData.HasDueLootBoxes());
    }

    [Fact]
    public void APremiumBoxOpensTheShopForAnUnpaidPlayer()
    {
        // These boxes include Helmet67, the item LootConfig yields at full premium chance. Tapping
        // the centre box without a purchase keeps the Loot state, opens the shop and leaves the
        // boxes due.
        Start(Item("Helmet67"), Item("Mouth47"), Item("Eyes3"));
        TestGame.Run("tap CenterBox", "wait 1");
        Assert.Equal(ApplicationState.Loot, _state);
        Assert.True(Object.FindObjectOfType<IAPShopUI>().IsActive);
        Assert.True(Data.AssetsData.HasDueLootBoxes());
    }

    [Fact]
    public void CategoriesListUnlockedItemsFirstNewestFirstAndTheEmptyItemFirstOfAll()
    {
        Start();
        Data.AssetsData.UnlockHelmet(3);
        TestGame.Run("click customizeButton", "wait 1");
        // Helmet 3 was unlocked last and so comes first, then 2 and 1, then three locked entries
        // shown as -1.
        Assert.Equal(new[] { 3, 2, 1, -1, -1, -1 }, Listed("HelmetView"));
        TestGame.Run("click attachmentsTab");
        // The same HelmetView lists attachments after the tab switch: the empty item, id 0, leads,
        // then unlocked 1, then one locked entry.
        Assert.Equal(new[] { 0, 1, -1 }, Listed("HelmetView"));
    }

    [Fact]
    public void ARandomSetTakesUnlockedItemsOnly()
    {
        Start();
        TestGame.Run("click customizeButton", "wait 1");
        // Keys combine type and id because ids repeat across types.
        var unlocked = Data.AssetsData.GetUnlockedItems().Select(i => i.Type + ":" + i.Id).ToHashSet();
        var seen = new HashSet<int>();
        for (int i = 0; i < 30; i++)
        {
            TestGame.Run("click randomButton");
            CharacterCustomizationSet set = Data.SetData.GetActiveSet();
            int[] ids = SetIds(set);
            for (int t = 0; t < ids.Length; t++) Assert.Contains((CustomizationType)t + ":" + ids[t], unlocked);
            seen.Add(set.HelmetId);
        }
        // Over 30 random picks, exactly two distinct helmet ids appear.
        Assert.Equal(2, seen.Count);
    }

    [Fact]
    public void GiftsAreQueuedAndTheLatestIsPoppedFirst()
    {
        Start();
        Data.GiftData.AddGiftToQueue(CustomizationType.Helmet, 3);
        Data.GiftData.AddGiftToQueue(CustomizationType.Eyes, 2);
        Assert.Equal(2, Data.GiftData.GetAllUnopenedGifts().Count);
        // Pops go newest first, Eyes2 before Helmet3, and return null once the queue is empty.
        Assert.Same(Item("Eyes2"), Data.GiftData.PopLatestUnopenedGift());
        Assert.Same(Item("Helmet3"), Data.GiftData.PopLatestUnopenedGift());
        Assert.Null(Data.GiftData.PopLatestUnopenedGift());
    }

    [Fact]
    public void LootConfigPicksSegmentPriceAndItemsByLevelChanceAndOwnership()
    {
        GoldbarLootConfig config = Scenes.Asset<GoldbarLootConfig>("GoldbarLootConfig");
        // The price by level is 100 at level 1, 150 at 2, and 200 at 3; level 9 still costs 200.
        Assert.Equal(new[] { 100, 150, 200, 200 }, new[] { 1, 2, 3, 9 }.Select(config.GetPrice));
        Assert.Same(config.Segments[1], config.GetSegment(2));
        var owned = new List<CharacterCustomizationItem> { Item("Helmet3"), Item("Nose2"), Item("Mouth47") };
        try
        {
            // PremiumChance is changed on the loaded asset itself, so the finally block sets it
            // back to 30 for later tests.
            config.Segments.ForEach(s => s.PremiumChance = 100);
            List<CharacterCustomizationItem> items = config.GetRandomItems(2, owned, 3);
            // With premium certain, the first of three items is Helmet67, and the other two are
            // distinct unowned items from the three normal candidates.
            Assert.Same(Item("Helmet67"), items[0]);
            Assert.Subset(new HashSet<CharacterCustomizationItem> { Item("HelmetAttachment2"), Item("Eyes2"), Item("Mouth2") }, items.Skip(1).ToHashSet());
            Assert.Equal(2, items.Skip(1).Distinct().Count());
            config.Segments.ForEach(s => s.PremiumChance = 0);
            // With no premium chance, the three items are exactly the three unowned normal
            // candidates, in any order.
            Assert.Equal(new[] { "Eyes2", "HelmetAttachment2", "Mouth2" }, config.GetRandomItems(2, owned, 3).Select(i => i.name).OrderBy(n => n));
        }
        finally { config.Segments.ForEach(s => s.PremiumChance = 30); }
    }
}
