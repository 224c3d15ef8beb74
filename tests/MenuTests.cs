/*
 * Drives the title screen's server messages, the privacy popup and Settings through TestGame.
 * Remote builds the remote settings JSON that TestGame.Start is given. Relaunch boots again on the
 * same PlayerPrefs, which shows what a later run keeps. Assertions read the live ServerMessageUI
 * and SettingsUI, a fresh ApplicationData, captured console output and the rendered screen.
 */
using System.Linq;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;
using Object = UnityEngine.Object;

// Title screen server messages (J3), the privacy consent popup (J4) and Settings (J5).
public class MenuTests
{
    /// <summary>
    /// Looked up on every access, so after Relaunch these find the new boot's instance rather than
    /// the old one.
    /// </summary>
    private static ServerMessageUI Message => Object.FindObjectOfType<ServerMessageUI>();
    private static SettingsUI Settings => Object.FindObjectOfType<SettingsUI>();

    /// <summary>
    /// Remote("information", 7) gives {"varMessageType":"information","varMessageId":7}; pExtra
    /// goes right after the id, so it has to start with a comma.
    /// </summary>
    private static string Remote(string pType, int pId, string pExtra = "") =>
        "{\"varMessageType\":\"" + pType + "\",\"varMessageId\":" + pId + pExtra + "}";

    // A later run of the app on the same PlayerPrefs.
    private static ApplicationStateManager Relaunch()
    {
        // Only the engine loop is reset, not TestGame.Reset, so the PlayerPrefs file and the
        // remote settings file stay; Reload rereads that same file, and Run(3) matches
        // TestGame.Boot's default.
        EngineLoop.Reset();
        RemoteSettings.Reload();
        Scenes.Boot();
        EngineLoop.Run(3);
        return Object.FindObjectOfType<ApplicationStateManager>();
    }

    [Fact]
    public void J3_InformationMessageShowsOnTheTitleAndClosesAsSeen()
    {
        TestGame.Start(3, Remote("information", 7));
        Assert.True(Message.IsActive);
        TestGame.Run("click acceptButton", "wait 1");
        Assert.False(Message.IsActive);
        // Closing the message must also remove its Escape handler.
        Assert.Equal(0, TestGame.EscapeHandlers<ServerMessageUI>());
        // A new ApplicationData reads what was stored, so this checks that id 7 was persisted as
        // seen.
        Assert.True(new ApplicationData().HasSeenMessage(7));
    }

    [Theory]
    [InlineData(false, false)]
    [InlineData(true, true)]
    public void ASeenMessageShowsAgainOnlyWithAlwaysShow(bool pAlwaysShow, bool pShownAgain)
    {
        // bool.ToString gives "True" or "False"; ToLower turns it into a JSON literal.
        TestGame.Start(3, Remote("information", 7, ",\"varMessageAlwaysShow\":" + pAlwaysShow.ToString().ToLower()));
        Relaunch();
        Assert.Equal(pShownAgain, Message.IsActive);
    }

    [Fact]
    public void UrlMessageActionOpensTheUrl()
    {
        TestGame.Start(3, Remote("url", 8, ",\"varMessageData\":\"https://example.com/news\""));
        Assert.Contains("Application.OpenURL: https://example.com/news", TestGame.ConsoleOf("click acceptButton"));
    }

    [Fact]
    public void GiftMessageQueuesItsItemAndTheActionOpensIt()
    {
        ApplicationStateManager manager = TestGame.Start(3, Remote("gift", 9, ",\"varMessageData\":\"Helmet;93\""));
        // The message data "Helmet;93" queues exactly one unopened gift, with id 93.
        Assert.Equal(93, manager.GameData.GiftData.GetAllUnopenedGifts().Single().Id);
        ApplicationState state = ApplicationState.Splash;
        // Subscribed after boot, so only the state set by the click is recorded; Splash is just
        // the starting value.
        manager.OnSetState += pState => state = pState;
        TestGame.Run("click acceptButton");
        Assert.Equal(ApplicationState.GiftLoot, state);
    }

    [Fact]
    public void RateMessageAsksForARatingOnlyUntilRated()
    {
        // Even with always-show set, once the player has rated, the relaunch shows no message.
        TestGame.Start(3, Remote("rate", 11, ",\"varMessageAlwaysShow\":true"));
        Assert.True(Message.IsActive);
        Assert.Contains("RateBox: ", TestGame.ConsoleOf("click acceptButton"));
        Relaunch();
        Assert.False(Message.IsActive);
    }

    [Fact]
    public void HiddenGiftsAreQueuedUnlessOwnedAndNothingShowsNoMessage()
    {
        // Of the three entries, 93 and 47 are queued but Helmet 1 is not; the space after the
        // first comma does not stop 47 from being read.
        ApplicationStateManager manager = TestGame.Start(3, Remote("nothing", 10, ",\"varMessageHiddenGifts\":\"Helmet;93, Mouth;47,Helmet;1\""));
        Assert.Equal(new[] { 93, 47 }, manager.GameData.GiftData.GetAllUnopenedGifts().Select(pItem => pItem.Id));
        // The gift button's count matches the two queued gifts.
        Assert.Contains("giftButtonText=\"2\"", Program.Show());
        Assert.False(Message.IsActive);
        // A message of type "nothing" is not displayed, so it is not recorded as seen either.
        Assert.False(new ApplicationData().HasSeenMessage(10));
    }

    [Fact]
    public void J4_PrivacyPopupShowsOnceAndChangeSettingsOpensThePrivacyPage()
    {
        TestGame.Start();
        // The popup has to sit under CDPRCheck's container.
        Assert.Same(Object.FindObjectOfType<CDPRCheck>().Container, Object.FindObjectOfType<PrivacySettingsPopup>().transform.parent);
        TestGame.Run("click ChangeSettingsButton", "wait 1");
        string screen = Program.Show();
        Assert.DoesNotContain("ChangeSettingsButton", screen);
        Assert.Contains("privacyTitle=\"Privacy\"", screen);
        Assert.True(Settings.IsActive);
    }

    [Fact]
    public void ClosingThePrivacyPopupIsRememberedForLaterRuns()
    {
        TestGame.Start();
        Assert.Contains("ClosePopupButton", Program.Show());
        TestGame.Run("click ClosePopupButton", "wait 1");
        Assert.DoesNotContain("ClosePopupButton", Program.Show());
        Relaunch();
        Assert.DoesNotContain("ClosePopupButton", Program.Show());
    }

    [Fact]
    public void J5_SettingsFromPauseSetSoundConsentLanguageRestoreAndEscapeReturns()
    {
        TestGame.Start();
        // The privacy popup is closed first; then the game starts and is paused, with waits that
        // let each screen come in.
        TestGame.Run("click ClosePopupButton", "click startButton", "wait 6", "click pauseButton", "wait 1");
        // The count is taken before Settings opens, so the later check can show that Settings left
        // no handler behind.
        int escapeHandlers = TestGame.EscapeHandlers<SettingsUI>();
        TestGame.Run("click optionsButton", "wait 1");
        Assert.True(Settings.IsActive);
        // Music and SFX are unmuted first, so each toggle tap is known to mute.
        MasterAudio.UnmuteAllPlaylists();
        MasterAudio.UnmuteBus("SFX");
        try
        {
            TestGame.Run("tap musicToggle", "tap sfxToggle");
            Assert.True(MasterAudio.PlaylistsMuted);
            Assert.Contains("SFX", MasterAudio.MutedBuses);
            // Escape from the privacy page goes back to Settings instead of closing it.
            TestGame.Run("click privacySettingsButton", "tap analyticsToggle", "tap adTargetingToggle", "key Escape", "wait 1");
            Assert.True(Settings.IsActive);
            Assert.True(Analytics.enabled);
            Assert.True(Tapdaq.AdManager.ConsentGiven);
            TestGame.Run("click languageButton", "click Swedish", "click backButton");
            Assert.Contains("settingsTitle=\"Inställningar\"", Program.Show());
            Assert.Contains("Restore complete", TestGame.ConsoleOf("click restorePurchasesButton", "wait 1"));
            Assert.DoesNotContain(Settings.GetComponentsInChildren<Transform>(), pTransform => pTransform.name.StartsWith("uiBlocker"));
            TestGame.Run("key Escape", "wait 1");
            Assert.False(Settings.IsActive);
            Assert.Equal(escapeHandlers, TestGame.EscapeHandlers<SettingsUI>());
            // The pause screen is still open, so time stays stopped until the second Escape.
            Assert.Equal(0, Time.timeScale);
            TestGame.Run("key Escape");
            Assert.Equal(1, Time.timeScale);

            // The next run starts with the settings the player left.
            MasterAudio.UnmuteAllPlaylists();
            MasterAudio.UnmuteBus("SFX");
            Analytics.enabled = false;
            Tapdaq.AdManager.InitWithConsent(false);
            Relaunch();
            Assert.True(MasterAudio.PlaylistsMuted);
            Assert.Contains("SFX", MasterAudio.MutedBuses);
            Assert.True(Analytics.enabled);
            Assert.True(Tapdaq.AdManager.ConsentGiven);
        }
        finally
        {
            // The language code is static and outlives the test, so it is set back even if an
            // assertion fails.
            I2.Loc.LocalizationManager.CurrentLanguageCode = "en";
        }
    }
}
