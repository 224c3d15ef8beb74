/*
 * Tests the restart gate, the shop and rating for each payment model. Boot writes the model,
 * packages and max level into fresh PlayerPrefs before booting. Restart sets the completion flag
 * and hooks RestartManager's callback before requesting, so results can be checked as soon as it
 * returns. InHouseAd keeps restarting until a wanted in-house ad is drawn. ClickAd presses that
 * ad's buttons directly.
 */
using System;
using System.Collections.Generic;
using PaperPlaneTools;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// The restart gate (J14), the shop and purchases (J17) and rating (J18).
public class ShopTests
{
    /// <summary>
    /// A free player past this level has the max completed level lowered to it.
    /// </summary>
    private const int MAX_FREE_LEVEL = 2;
    /// <summary>
    /// Set to true only by RestartManager's completion callback, and reset by each Restart.
    /// </summary>
    private bool _finished;

    // Boots a player of pModel with max_level pMaxLevel and pPackages bought.
    private static GameData Boot(PaymentModel pModel, int pMaxLevel, params Packages[] pPackages)
    {
        TestGame.Reset();
        new ApplicationData().SetPaymentModel(pModel);
        // Packages are stored before boot, so the booted game reads them.
        foreach (Packages package in pPackages) new ApplicationData().SetPurchasedPackage(package);
        new LevelData().SetMaxLevel(pMaxLevel);
        return TestGame.Boot().GameData;
    }

    private void Restart(int pLevel)
    {
        _finished = false;
        RestartManager restart = Find<RestartManager>();
        // The callback is hooked before the request because paid or early players finish within
        // RequestRestart itself.
        restart.OnRestartCalculationComplete = () => _finished = true;
        restart.RequestRestart(pLevel);
    }

    // Restarts an Ads player at the second ad (always in-house) until the ad drawn has OK action pAction.
    private MidavikAd InHouseAd(MidavikAdCloseType pAction)
    {
        // Gives up after 50 draws and then returns null. seen_ads is set back to 1 before every
        // restart, so each draw is the second ad; a non-matching ad is closed before the next try.
        for (int i = 0; i < 50; i++)
        {
            PlayerPrefs.SetInt("seen_ads", 1);
            Restart(5);
            EngineLoop.Step();
            if (Find<MidavikAd>().OkButtonAction == pAction) return Find<MidavikAd>();
            ClickAd("closeButton");
        }
        return null;
    }

    // The in-house ad's own button, pressed at once, before the ad's panels have come in.
    private static void ClickAd(string pButton)
    {
        // onClick is invoked directly, so the press lands before the ad's panels have animated in.
        Find<MidavikAd>().transform.Find(pButton).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        EngineLoop.Step();
    }

    private static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    [Fact]
    public void J14_AdsPlayerPastFreeLevelsWatchesAVideoFromCustomizePlayThenPlays()
    {
        GameData data = Boot(PaymentModel.Ads, 5);
        ApplicationState state = ApplicationState.Splash;
        Find<ApplicationStateManager>().OnSetState += pState => state = pState;
        TestGame.Run("click customizeButton", "wait 2", "click playButton", "wait 1");
        // While the video plays, the state stays Customize; it moves to Gameplay only after the ad
        // ends, and the ad is counted once.
        Assert.True(Tapdaq.AdManager.AdShowing);
        Assert.NotNull(Find<VideoAdBackground>());
        Assert.Equal(ApplicationState.Customize, state);
        TestGame.Run("wait 3");
        Assert.Equal(ApplicationState.Gameplay, state);
        Assert.Null(Find<VideoAdBackground>());
        Assert.Equal(1, data.ApplicationData.GetNumberOfSeenAds());
        Assert.Equal(5, data.LevelData.GetMaxCompletedLevel());
    }

    [Fact]
    public void J18_RateButtonAsksForTheRateDialogAndHidesOnceRated()
    {
        Boot(PaymentModel.Free, 0);
        TestGame.Run("click customizeButton", "wait 2", "click rateButton");
        // Rating is recorded at the click, but the button hides only after the app goes to the
        // background and comes back.
        Assert.True(RateBox.Instance.Statistics.DialogIsRated);
        Assert.Contains("rateButton", Program.Show());
        TestGame.Run("background", "foreground");
        Assert.DoesNotContain("rateButton", Program.Show());
    }

    /// <summary>
    /// Premium, a paid package, a free player at the cap, and an Ads player asking for a level up
    /// to the cap all pass the gate.
    /// </summary>
    [Theory]
    [InlineData(PaymentModel.Premium, 5, 5)]
    [InlineData(PaymentModel.Free, 5, 5, Packages.DisableAds)]
    [InlineData(PaymentModel.Ads, 5, 5, Packages.Premium)]
    [InlineData(PaymentModel.Free, MAX_FREE_LEVEL, 5)]
    [InlineData(PaymentModel.Ads, 5, MAX_FREE_LEVEL)]
    public void PaidOrEarlyPlayersPlayOnAtOnce(PaymentModel pModel, int pMaxLevel, int pRequested, params Packages[] pPackages)
    {
        GameData data = Boot(pModel, pMaxLevel, pPackages);
        Restart(pRequested);
        // These players finish at once, keep their max level and see no ad.
        Assert.True(_finished);
        Assert.Equal(pMaxLevel, data.LevelData.GetMaxCompletedLevel());
        Assert.Equal(0, data.ApplicationData.GetNumberOfSeenAds());
    }

    [Fact]
    public void FreePlayerPastFreeLevelsIsCappedOrMeetsInsale()
    {
        GameData data = Boot(PaymentModel.Free, 5);
        // With seed 1 the insale's chance for level 1 draws no, so the player is capped to
        // MAX_FREE_LEVEL.
        UnityEngine.Random.InitState(1); // the insale's chance for level 1 draws no
        Restart(1);
        Assert.True(_finished);
        Assert.Equal(MAX_FREE_LEVEL, data.LevelData.GetMaxCompletedLevel());

        // The max level is put back to 5 so the next restarts are past the free levels again.
        data.LevelData.SetMaxLevel(5);
        Restart(5);
        Assert.True(Find<FreeInsaleUI>().IsActive);
        TestGame.Run("wait 1", "click FreeInsaleUI/container/panel/premiumButton", "wait 1");
        Assert.True(_finished);
        Assert.False(Find<FreeInsaleUI>().IsActive);
        // An unpaid premium press closes the insale and lets play go on, but changes no model or
        // package.
        Assert.Equal(PaymentModel.Free, data.ApplicationData.GetPaymentModel());
        Assert.Empty(data.ApplicationData.GetPurchasedPackages());

        Restart(5);
        TestGame.Run("wait 1", "click FreeInsaleUI/container/panel/enableAdsButton", "wait 1");
        // Choosing ads switches the model to Ads and plays a video; when it ends, the restart
        // finishes and level 5 is kept.
        Assert.Equal(PaymentModel.Ads, data.ApplicationData.GetPaymentModel());
        Assert.True(Tapdaq.AdManager.AdShowing);
        TestGame.Run("wait 3");
        Assert.True(_finished);
        Assert.Equal(5, data.LevelData.GetMaxCompletedLevel());
    }

    [Fact]
    public void WithoutAdsOrConnectionAdsPlayerGetsInHouseOrOfflineAd()
    {
        Boot(PaymentModel.Ads, 5);
        // With video ads unavailable, an in-house ad is drawn and no video background is shown;
        // the variable is cleared even if the restart throws.
        Environment.SetEnvironmentVariable("ADS_UNAVAILABLE", "1");
        try
        {
            Restart(5);
            EngineLoop.Run(1);
        }
        finally { Environment.SetEnvironmentVariable("ADS_UNAVAILABLE", null); }
        Assert.Null(Find<VideoAdBackground>());
        ClickAd("closeButton");
        Assert.True(_finished);

        // Offline, the ad shown is the no-connection in-house ad.
        Environment.SetEnvironmentVariable("OFFLINE", "1");
        try { Restart(5); }
        finally { Environment.SetEnvironmentVariable("OFFLINE", null); }
        EngineLoop.Step();
        Assert.Equal("NoConnectionMidavikAd(Clone)", Find<MidavikAd>().name);
        ClickAd("okButton");
        Assert.True(_finished);
    }

    [Fact]
    public void InHouseAdOkOpensTheShopAndClosingItPlaysOn()
    {
        GameData data = Boot(PaymentModel.Ads, 5);
        InHouseAd(MidavikAdCloseType.OpenPremium);
        ClickAd("okButton");
        Assert.True(Find<IAPShopUI>().IsActive);
        // The restart waits while the shop is open and finishes only when the shop closes.
        Assert.False(_finished);
        TestGame.Run("wait 1", "click IAPShopUI/panel/closeButton", "wait 1");
        Assert.True(_finished);
        Assert.False(Find<IAPShopUI>().IsActive);
        Assert.Equal(5, data.LevelData.GetMaxCompletedLevel());
    }

    [Fact]
    public void RateAdAsksForTheRateDialogAndPlaysOnBackInTheApp()
    {
        Boot(PaymentModel.Ads, 5);
        InHouseAd(MidavikAdCloseType.RateApp);
        ClickAd("okButton");
        Assert.True(RateBox.Instance.Statistics.DialogIsRated);
        Assert.False(_finished);
        TestGame.Run("background", "foreground");
        // The rate ad's restart finishes only when the app comes back to the foreground.
        Assert.True(_finished);

        var log = new List<string>();
        Action<string> listener = log.Add;
        // Logs are captured while later ads are drawn, to check that once the player has rated,
        // RateApp ads are excluded.
        Debug.Logged += listener;
        try { InHouseAd(MidavikAdCloseType.Close); }
        finally { Debug.Logged -= listener; }
        Assert.Contains("Excluding ad with action RateApp", log);
    }

    [Fact]
    public void J17_ShopShowsPricesAndUnpaidPurchasesFailGrantingNothing()
    {
        GameData data = Boot(PaymentModel.Free, 0);
        IAPShopUI shop = Find<IAPShopUI>();
        // Each button shows its own product's price from the store's catalog, each time the shop opens.
        foreach ((string button, string price) in new[] { ("premiumButton", "$4.99"), ("disableAdsButton", "$2.99"), ("rareItemsButton", "$1.99") })
        {
            shop.Show();
            EngineLoop.Run(1);
            Assert.Contains(button.Replace("Button", "Label") + "=\"" + price + "\"", Program.Show());
            TestGame.Run("click IAPShopUI/panel/" + button, "wait 1");
            Assert.False(shop.IsActive);
        }
        Assert.Equal(PaymentModel.Free, data.ApplicationData.GetPaymentModel());
        Assert.Empty(data.ApplicationData.GetPurchasedPackages());
        // Helmet 67 is the premium reward, so it stays locked.
        Assert.DoesNotContain(67, data.AssetsData.GetUnlockedHelmetIDs());
    }

    [Fact]
    public void PaidPurchasesSetPremiumAndAddPackages()
    {
        GameData data = Boot(PaymentModel.Free, 0);
        IAPShopUI shop = Find<IAPShopUI>();
        // Every purchase is approved for this test, and the approver is cleared in finally.
        UnityPurchasing.PurchaseApprover = pProduct => true;
        try
        {
            shop.Show();
            EngineLoop.Run(1);
            TestGame.Run("click IAPShopUI/panel/disableAdsButton", "wait 1");
            shop.Show();
            EngineLoop.Run(1);
            TestGame.Run("click IAPShopUI/panel/rareItemsButton", "wait 1");
            // The rare items button grants UnlockSave; packages are listed in purchase order and
            // leave the model at Free.
            Assert.Equal(new[] { Packages.DisableAds, Packages.UnlockSave }, data.ApplicationData.GetPurchasedPackages());
            Assert.Equal(PaymentModel.Free, data.ApplicationData.GetPaymentModel());
            shop.Show();
            EngineLoop.Run(1);
            TestGame.Run("click IAPShopUI/panel/premiumButton", "wait 1");
        }
        finally { UnityPurchasing.PurchaseApprover = null; }
        Assert.Equal(PaymentModel.Premium, data.ApplicationData.GetPaymentModel());
        Assert.Contains(Packages.Premium, data.ApplicationData.GetPurchasedPackages());
        // Buying premium switches the model and unlocks helmet 67 and mouth 47.
        Assert.Contains(67, data.AssetsData.GetUnlockedHelmetIDs());
        Assert.Contains(47, data.AssetsData.GetUnlockedMouthIDs());
    }
}
