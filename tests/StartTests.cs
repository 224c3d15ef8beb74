/*
 * Checks what the first boot stores and shows, and what a later boot on the same PlayerPrefs keeps
 * or grants. Unlocked looks up an item by type and id and asks AssetsData whether it is unlocked.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    private static bool Unlocked(GameData pData, CustomizationType pType, int pId) => pData.AssetsData.IsItemUnlocked(pData.AssetsData.GetItem(pType, pId));

    [Fact]
    public void FirstStartStoresTheDefaultSetAndShowsTheTitleScreen()
    {
        ApplicationStateManager app = TestGame.Start();
        Assert.True(Object.FindObjectOfType<SplashUI>().IsActive);
        Assert.Contains("startButton", Program.Show());
        // The default set uses helmet 1; helmet 2 starts unlocked, while premium helmet 67 does
        // not.
        Assert.Equal(1, app.GameData.SetData.GetActiveSet().HelmetId);
        Assert.True(Unlocked(app.GameData, CustomizationType.Helmet, 2));
        Assert.False(Unlocked(app.GameData, CustomizationType.Helmet, 67));
    }

    [Fact]
    public void LaterStartKeepsThePlayersSetAndAPremiumPlayerGetsHelmet67AndMouth47()
    {
        GameData data = TestGame.Start().GameData;
        data.SetData.UpdateActiveSet(data.AssetsData.GetItem(CustomizationType.Helmet, 2));
        data.ApplicationData.SetPaymentModel(PaymentModel.Premium);
        // Only the engine loop is reset, so PlayerPrefs survive and the next Boot acts as a second
        // run.
        EngineLoop.Reset();

        data = TestGame.Boot().GameData;
        Assert.Equal(2, data.SetData.GetActiveSet().HelmetId);
        Assert.True(Unlocked(data, CustomizationType.Helmet, 67) && Unlocked(data, CustomizationType.Mouth, 47));
    }
}
