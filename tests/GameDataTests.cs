/*
 * Tests the save-data layer without scenes. Each test resets stored data and builds a fresh
 * GameData from the item asset, so values written through one instance and read back by a new one
 * show persistence. The tests check a new player's defaults, package and payment persistence, sets
 * stored as copies, colour indices kept per type, and AssetsData's handling of a null entry in an
 * item list.
 */
using UnityEngine;
using Xunit;

public class GameDataTests
{
    private static GameData NewGameData()
    {
        // Reset clears stored data, so the new GameData reads a new player's defaults.
        TestGame.Reset();
        return new GameData(DataAssets.Load<AllCustomizationItems>("AllCustomizationItems"));
    }

    /// <summary>
    /// Only helmet and eyes are set; the other ids keep their defaults.
    /// </summary>
    private static CharacterCustomizationSet Set(int pHelmetId) => new CharacterCustomizationSet { HelmetId = pHelmetId, EyesId = 1 };

    [Fact]
    public void NewPlayerIsFreeWithSoundOnNoPackagesNoSetsAndKeepsPackagesOnce()
    {
        GameData data = NewGameData();
        Assert.Equal(PaymentModel.Free, data.ApplicationData.GetPaymentModel());
        Assert.True(data.ApplicationData.GetMusic() && data.ApplicationData.GetSfx());
        Assert.Empty(data.ApplicationData.GetPurchasedPackages());
        Assert.Null(data.SetData.GetActiveSet());

        data.ApplicationData.SetPurchasedPackage(Packages.DisableAds);
        // Adding the same package twice must store it only once, as the reload shows.
        data.ApplicationData.SetPurchasedPackage(Packages.DisableAds);
        data.ApplicationData.SetPaymentModel(PaymentModel.Ads);
        // A second GameData reads what the first one wrote, which proves the values were
        // persisted.
        GameData reloaded = new GameData(DataAssets.Load<AllCustomizationItems>("AllCustomizationItems"));
        Assert.Equal(new[] { Packages.DisableAds }, reloaded.ApplicationData.GetPurchasedPackages());
        Assert.Equal(PaymentModel.Ads, reloaded.ApplicationData.GetPaymentModel());
    }

    // Customize's save button stops at a saved set; the set data itself refuses a set it holds.
    [Fact]
    public void ASetThatIsStoredIsNotStoredTwice()
    {
        GameData data = NewGameData();
        data.ApplicationData.SetPurchasedPackage(Packages.UnlockSave);
        Assert.True(data.SetData.StoreSet(Set(1)));
        Assert.False(data.SetData.StoreSet(Set(1)));
        Assert.Single(data.SetData.GetSets());
    }

    [Fact]
    public void AnEmptySlotInAnItemListIsReportedAndSkipped()
    {
        var items = new CharacterCustomizationItems { Entries = new System.Collections.Generic.List<CharacterCustomizationItem> { null, DataAssets.Load<CharacterCustomizationItem>("Items/Helmet1") } };
        // The null first entry must neither throw nor replace the list: AllHelmets is the same
        // instance that was passed in.
        Assert.Same(items, new AssetsData(items, items, items, items, items, null, null).AllHelmets);
    }

    [Fact]
    public void StoredAndActiveSetsAreCopiesAndColoursAreKeptPerType()
    {
        GameData data = NewGameData();
        CharacterCustomizationSet set = Set(1);
        data.SetData.StoreSet(set);
        // Changing the caller's set after storing it leaves the stored copy at helmet 1.
        set.HelmetId = 9;
        Assert.Equal(1, data.SetData.GetSets()[0].HelmetId);

        data.SetData.SetActiveSet(0);
        Assert.True(data.SetData.IsActiveCharacterSaved());
        // Setting colours on the active set makes it differ from the saved one, so
        // IsActiveCharacterSaved turns false while the stored set keeps colour 0.
        data.SetData.SetColorIndexOnType(2, CustomizationType.Helmet);
        data.SetData.SetColorIndexOnType(3, CustomizationType.Mouth);
        Assert.Equal(2, data.SetData.GetActiveColorIndexForItemType(CustomizationType.Helmet));
        Assert.Equal(3, data.SetData.GetActiveColorIndexForItemType(CustomizationType.Mouth));
        // A type with no colour set reads 0.
        Assert.Equal(0, data.SetData.GetActiveColorIndexForItemType(CustomizationType.Eyes));
        Assert.False(data.SetData.IsActiveCharacterSaved());
        Assert.Equal(0, data.SetData.GetSets()[0].HelmetColorIndex);
        Assert.False(data.SetData.IsActiveSet(null));
    }
}
