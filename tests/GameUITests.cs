/*
 * Drives the gameplay UI through the booted app. Play writes progress records (tutorial done,
 * level, banked coins and, optionally, the discarded popup) before boot, then starts a session and
 * waits 5 s. PlayToGameOver starts at level 0 and waits for the game over screen. Tests assert on
 * Time.timeScale, MasterAudio playlists, the loop state read through GameplayTests.Loop, screen
 * text from Program.Show and PlayerPrefs. The theories run once per closing input or coin amount,
 * so each path is checked separately.
 */
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The gameplay UI: pause (J9), outro popup and game over screen (J8), endless popup (J11),
// gold bar and loot button (J12), game over choices and the level guide (J13).
public class GameUITests
{
    private static LevelConfigScriptableObject Config => DataAssets.Load<LevelConfigScriptableObject>("LevelConfig");
    private static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

    // A player past the speed-boost tutorial at level pLevel with pCoins banked, a session started.
    private static ApplicationStateManager Play(int pLevel, int pCoins = 0, bool pDiscardedPopup = true)
    {
        TestGame.Reset();
        new LevelData().SetFirstTutorialComplete();
        new LevelData().SetMaxLevel(pLevel);
        // The banked amount decides the loot outcome: with 200 the loot button leads to the Loot
        // state, and with 0 it does not.
        new GoldData().AddCoinsToBank(pCoins);
        // Leaving the popup undiscarded makes the outro tutorial popup show after a death, which
        // J8 relies on.
        if (pDiscardedPopup) new ApplicationData().DiscardTutorial();
        ApplicationStateManager app = TestGame.Boot();
        TestGame.Run("click startButton", "wait 5");
        return app;
    }

    // Level 0 is met and the character dies on level 1 within this time.
    private static void PlayToGameOver(int pCoins = 0)
    {
        Play(0, pCoins);
        TestGame.Run("wait 25");
        Assert.True(Find<GameOverUI>().IsActive);
    }

    [Fact]
    public void J9_PauseButtonEscapeAndBackgroundPauseAndResumeResumes()
    {
        Play(0);
        // Each of three ways to pause is checked in turn and undone by its own means: Escape by
        // Escape, the button by resume, and background by foreground followed by resume.
        foreach (string pause in new[] { "click pauseButton", "key Escape", "background" })
        {
            Assert.DoesNotContain("resumeButton", Program.Show());
            TestGame.Run(pause, "wait 1");
            // Time stops and the pause menu comes up all the same.
            Assert.True(Time.timeScale == 0 && MasterAudio.PlaylistsPaused && GameplayTests.Loop().CurrentState == GameLoopState.Paused);
            string screen = Program.Show();
            Assert.Contains("resumeButton", screen);
            Assert.DoesNotContain("pauseButton", screen);
            if (pause == "background") TestGame.Run("foreground");
            TestGame.Run(pause == "key Escape" ? "key Escape" : "click resumeButton", "wait 1");
            Assert.True(Time.timeScale == 1 && !MasterAudio.PlaylistsPaused && GameplayTests.Loop().CurrentState == GameLoopState.Gameplay);
            Assert.DoesNotContain("resumeButton", Program.Show());
        }
        TestGame.Run("click pauseButton", "wait 1", "click optionsButton");
        Assert.True(Find<SettingsUI>().IsActive);
    }

    [Fact]
    public void J8_DeathLeadsToTheOutroPopupWhoseOkButtonEndsItOnceAndUnderstandForGood()
    {
        Play(0, 0, false);
        var states = new List<GameLoopState>();
        GameplayTests.Loop().OnChangedState += (pOld, pNew) => states.Add(pNew);
        int ends = 0;
        Find<OutroTutorialState>().OnStateComplete += () => ends++;
        TestGame.Run("wait 25");
        // The last two loop states must be Outro, then OutroTutorial.
        Assert.Equal(new[] { GameLoopState.Outro, GameLoopState.OutroTutorial }, states.GetRange(states.Count - 2, 2));
        Assert.True(Find<TutorialPopupUI>().IsActive);
        TestGame.Run("click okButton", "wait 5");
        // The closed popup must leave no escape handler registered.
        Assert.Equal(0, TestGame.EscapeHandlers<TutorialPopupUI>());
        Assert.Contains("currentLevelText=\"Level 1\"", Program.Show());
        GoldData gold = new GoldData();
        // Coins earned in the session go to the gold bar, not the bank.
        Assert.True(gold.GetBankCoins() == 0 && gold.GetGoldbarCoins() > 0);

        // After a restart the popup shows again, because OK did not discard it. Understand
        // discards it for good and completes the state a second time.
        TestGame.Run("click restartCurrentLvlButton", "wait 25");
        Assert.True(Find<TutorialPopupUI>().IsActive);
        TestGame.Run("click understandButton", "wait 5");
        Assert.Equal(2, ends);
        Assert.Equal(GameLoopState.GameOver, GameplayTests.Loop().CurrentState);
        Assert.True(new ApplicationData().HasDiscardedTutorial());
    }

    [Theory]
    [InlineData("click endlessModeButton")]
    [InlineData("key Escape")]
    public void J11_EndlessPopupStopsTimeUntilClosed(string pClose)
    {
        Play(3);
        // Beating the boss at level 3 raises max_level to 4 and opens the endless popup with time
        // stopped.
        GameplayTests.BeatTheBoss();
        Assert.NotNull(Find<EndlessModePopup>());
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(4, PlayerPrefs.GetInt("max_level"));
        TestGame.Run(pClose, "wait 1");
        Assert.Null(Find<EndlessModePopup>());
        // Either close sets timeScale back to 1, with the PauseUI active.
        Assert.True(Time.timeScale == 1 && Find<PauseUI>().IsActive);
        TestGame.Run("wait 4");
        // After 4 s the active rows hold blocks other than gates, so the block stream has resumed.
        Assert.Contains(Find<LevelBuilder>().BlockBuilder.ActiveRows.SelectMany(pRow => pRow.Blocks), pBlock => pBlock.BlockType != BlockType.Gate);
    }

    [Theory]
    [InlineData(200, ApplicationState.Loot)]
    [InlineData(0, ApplicationState.Gameplay)]
    public void J12_AFullGoldbarEnablesTheLootButtonAndALootRaisesTheGoldLevel(int pCoins, ApplicationState pStateAfterLoot)
    {
        PlayToGameOver(pCoins);
        ApplicationState state = ApplicationState.Gameplay;
        Find<ApplicationStateManager>().OnSetState += pState => state = pState;
        TestGame.Run("wait 4", "click lootButton", "wait 1");
        Assert.Equal(pStateAfterLoot, state);
        // With coins, the loot raises the gold level from 1 to 2 and three loot boxes are stored;
        // without coins the level stays 1 and none are stored.
        Assert.Equal(pStateAfterLoot == ApplicationState.Loot ? 2 : 1, new GoldData().GetGoldLevel());
        Assert.Equal(pStateAfterLoot == ApplicationState.Loot ? 3 : 0, Find<ApplicationStateManager>().GameData.AssetsData.GetCurrentLootBoxes().Count);
    }

    [Theory]
    [InlineData("click levelGuide/panel/closeButton")]
    [InlineData("key Escape")]
    public void J13_LevelGuideListsLevelsAndBossesAndCloses(string pClose)
    {
        PlayToGameOver();
        TestGame.Run("click levelListButton", "wait 1");
        LevelConfigScriptableObject config = Config;
        // One guide entry per non-zero level, plus one per level that has a boss.
        Assert.Equal(config.Levels.Count(l => l.Level != 0) + config.Levels.Count(l => l.Boss != null), Object.FindObjectsOfType<LevelGuideEntry>().Length);
        // The text shows level 1 over the level count minus one, joined by the fraction slash
        // character.
        Assert.Contains("levelText=\"1⁄" + (config.Levels.Count - 1) + "\"", Program.Show());
        TestGame.Run(pClose, "wait 1");
        Assert.Empty(Object.FindObjectsOfType<LevelGuideEntry>());
    }

    [Fact]
    public void J13_GameOverButtonsRestartOpenTheShopAndCustomize()
    {
        PlayToGameOver();
        TestGame.Run("click premiumButton", "wait 1");
        Assert.True(Find<IAPShopUI>().IsActive);
        // Escape closes the shop; restart then hides game over and shows the game input.
        TestGame.Run("key Escape", "click restartCurrentLvlButton", "wait 2");
        Assert.True(!Find<GameOverUI>().IsActive && Find<GameInputUI>().IsActive);
        // The next death brings game over back, and Customize opens from there.
        TestGame.Run("wait 25", "click customizeButton", "wait 2");
        Assert.True(Find<CustomizeUI>().IsActive);
    }
}
