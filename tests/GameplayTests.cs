/*
 * Tests game sessions in two ways. Scene tests boot the app with PlayerPrefs set for progress,
 * advance it with TestGame commands, and read the loop state through GameplayState's private
 * _loopMan field. Rig tests build a bare GameEngine and GameData and drive Level and LevelManager
 * directly. They feed collisions through Struck, which instantiates a block, applies the collision
 * to it and raises the engine's OnCollision. Hit places a block beside the running character in
 * the nearest row and reports the collision type the engine raises on the next frame. BeatTheBoss
 * is shared with GameUITests.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// A game session (J6, J7) as the start program joins it, and the rules it rests on.
public class GameplayTests
{
    private static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

    /// <summary>
    /// Throws if no GameplayState exists or the private field is renamed, since GetField then
    /// returns null.
    /// </summary>
    internal static GameLoopManager Loop() => (GameLoopManager)typeof(GameplayState).GetField("_loopMan", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Find<GameplayState>());

    // A returning player (tutorial done) starting a session at pLevel.
    private static void StartAtLevel(int pLevel)
    {
        TestGame.Reset();
        // Writes the keys directly; the later asserts read these same tut_complete and max_level
        // keys.
        PlayerPrefs.SetInt("tut_complete", 1);
        PlayerPrefs.SetInt("max_level", pLevel);
        TestGame.Boot();
        TestGame.Run("click startButton");
    }

    [Fact]
    public void FirstSessionRunsTheTutorialThenCompletesLevelZeroWearingTheActiveSet()
    {
        TestGame.Start();
        TestGame.Run("click startButton", "wait 8");
        Assert.Equal(GameLoopState.Gameplay, Loop().CurrentState);
        Assert.Equal(0, PlayerPrefs.GetInt("tut_complete"));
        // Five taps on the speed button complete the tutorial: the flag reads 0 before and 1
        // after.
        for (int i = 0; i < 5; i++) TestGame.Run("tap speedButton");
        Assert.Equal(1, PlayerPrefs.GetInt("tut_complete"));
        TestGame.Run("wait 10");
        Assert.Equal(1, PlayerPrefs.GetInt("max_level"));
        Assert.True(PlayerPrefs.GetInt("coins") > 0);
        Transform helmet = Find<SelletecMain>().transform.Find("model/helmetParent");
        Assert.Equal(1, helmet.childCount);
        int helmetId = Find<ApplicationStateManager>().GameData.SetData.GetActiveSet().HelmetId;
        // The model's only helmet child is named starting with the active set's helmet asset name,
        // which allows a suffix such as "(Clone)".
        Assert.StartsWith(DataAssets.Load<CharacterCustomizationItems>("AllHelmets").GetEntry(helmetId).name, helmet.GetChild(0).name);
    }

    [Fact]
    public void SpeedBoostJumpsAndEasesBackAndAPickedUpPowerupGrowsTheCharacterUntilItEnds()
    {
        StartAtLevel(0);
        TestGame.Run("wait 6");
        GameEngine engine = Find<GameEngine>();
        float speed = engine.CurrentSpeed.y;
        TestGame.Run("tap speedButton");
        // The boost raises forward speed by more than 5, and four seconds later it has eased back
        // to within 1 of the starting speed.
        Assert.True(engine.CurrentSpeed.y > speed + 5);
        TestGame.Run("wait 4");
        Assert.True(engine.CurrentSpeed.y < speed + 1);

        SelletecMain selletec = Find<SelletecMain>();
        Assert.Equal(PowerupType.Big, selletec.Powerup.InventoryPowerup.PowerupType);
        Transform model = selletec.transform.Find("model/helmetParent").parent;
        TestGame.Run("tap powerupButton", "wait 1");
        // Big doubles the model scale and the collision radius, from 0.5 to 1; both return once
        // the powerup has ended within 5 s.
        Assert.Equal(1f, selletec.Size.CollisionRadius);
        Assert.Equal(Vector3.one * 2, model.localScale);
        TestGame.Run("wait 5");
        Assert.Null(selletec.Powerup.ActivePowerup);
        Assert.Equal(0.5f, selletec.Size.CollisionRadius);
        Assert.Equal(Vector3.one, model.localScale);
    }

    [Fact]
    public void ASecondSlushBlockOrPowerupKeepsItsEffectForItsWholeDuration()
    {
        StartAtLevel(0);
        TestGame.Run("wait 6");
        GameEngine engine = Find<GameEngine>();
        BlockModifier modifier = Find<BlockModifier>();
        // Two slush hits 2 s apart: 4 s after the first the y modifier still reads 0.2, and 6 s
        // after it is back to one, so the effect runs its full length from the second hit.
        Struck(engine, "w", CollisionType.PassThrough);
        TestGame.Run("wait 2");
        Struck(engine, "w", CollisionType.PassThrough);
        TestGame.Run("wait 2");
        Assert.Equal(0.2f, modifier.SpeedModifier.y, 3);
        TestGame.Run("wait 2");
        Assert.Equal(Vector2.one, modifier.SpeedModifier);

        SelletecPowerup powerup = Find<SelletecMain>().Powerup;
        TestGame.Run("tap powerupButton", "wait 3");
        // A powerup block struck while a powerup is active, followed by a trigger, leaves an
        // active powerup 3 s later and a single effect object.
        Struck(engine, "p", CollisionType.PassThrough);
        powerup.TriggerPowerup();
        TestGame.Run("wait 3");
        Assert.NotNull(powerup.ActivePowerup);
        Assert.Single(Object.FindObjectsOfType<PowerupEffect>());
    }

    // An objective met while the HUD's entries come in one by one, and the level left while the large view waits.
    [Fact]
    public void ObjectivesMetOrLeftWhileTheyAppearLeaveTheOthersOnTheHud()
    {
        StartAtLevel(1);
        ObjectiveEntryUI[] entries = new ObjectiveEntryUI[0];
        // Steps frame by frame, at most 900 frames, until two HUD entries are active.
        for (int i = 0; i < 900 && entries.Length < 2; i++)
        {
            EngineLoop.Step();
            entries = Object.FindObjectsOfType<ObjectiveEntryUI>().Where(e => e.gameObject.activeInHierarchy).ToArray();
        }
        // Hiding the first entry while the others appear must leave the second entry's image at
        // full scale.
        entries[0].Hide(true);
        TestGame.Run("wait 1");
        Assert.Equal(Vector3.one, entries[1].GetComponentInChildren<UnityEngine.UI.Image>().transform.localScale);

        ObjectivesAnimator animator = Find<ObjectivesAnimator>();
        // Showing the large view and hiding it at once must log no exception over the next 3 s.
        animator.Show(DataAssets.Load<LevelConfigScriptableObject>("LevelConfig").Levels[1].Objectives);
        animator.Hide(true);
        Assert.DoesNotContain("Exception", TestGame.ConsoleOf("wait 3"));
    }

    // The last level is the boss level (J10): side hits once the boss's intro is over, then the slow motion and the next gate.
    internal static void BeatTheBoss()
    {
        BossManager bosses = Find<BossManager>();
        for (int i = 0; i < 300 && (bosses.CurrentBoss == null || !bosses.CurrentBoss.gameObject.activeSelf); i++) TestGame.Run("wait 0.1");
        TestGame.Run("wait 7");
        // Stops early once CurrentBoss turns null; at most 20 side hits are dealt.
        for (int i = 0; i < 20 && bosses.CurrentBoss != null; i++) bosses.CurrentBoss.HandleCollision(CollisionType.Side);
        TestGame.Run("wait 10");
    }

    // A block of pLetter put into the stream beside the running character: pAhead along its heading, pFront towards the rows;
    // pOffTheWall: just as it has bounced off a wall.
    private static CollisionType Hit(string pLetter, float pAhead, float pFront, bool pOffTheWall = false)
    {
        StartAtLevel(0);
        TestGame.Run("wait 6");
        SelletecMain selletec = Find<SelletecMain>();
        SelletecMovement movement = selletec.Movement;
        // With pOffTheWall, steps up to 600 frames until the character is still within 0.4 of the
        // wall it is moving away from, that is, just after a bounce.
        for (int i = 0; i < 600 && pOffTheWall && !(movement.PlayerDirection == 1 ? movement.IsCloseToLeftWall(0.4f) : movement.IsCloseToRightWall(0.4f)); i++) EngineLoop.Step();
        // The block joins the row nearest to the character in z and is added to that row's Blocks,
        // so the engine checks it.
        Row row = Find<LevelBuilder>().BlockBuilder.ActiveRows.OrderBy(r => Mathf.Abs(r.transform.position.z - selletec.transform.position.z)).First();
        Block block = Find<BlockPool>().GetBlock(pLetter);
        block.transform.SetParent(row.transform);
        // pAhead is multiplied by the heading: with heading -1 and pAhead 1.2 the block sits at x
        // -1.2 from the character, still in front of it, while a negative pAhead puts it behind.
        block.transform.position = selletec.transform.position + new Vector3(pAhead * selletec.Movement.PlayerDirection, 0, pFront);
        row.Blocks.Add(block);
        CollisionType type = CollisionType.None;
        // Only collisions with this block are kept; None remains if the engine reports nothing in
        // the single step.
        Find<GameEngine>().OnCollision += (pBlock, pType) => { if (pBlock == block) type = pType; };
        EngineLoop.Step();
        return type;
    }

    [Fact]
    public void TheEngineTellsTheCollisionTypeFromTheBlockTypeAndDirection()
    {
        // Crates (b) and ice (i) beside the character ahead give Side, but ahead in z or behind
        // give DeathFront. An x block kills either way, g passes through, and right after a bounce
        // an m block squeezes while a crate still gives Side.
        Assert.Equal(CollisionType.Side, Hit("b", 1.2f, 0));
        Assert.Equal(CollisionType.DeathFront, Hit("b", 0, 1.2f));
        Assert.Equal(CollisionType.DeathFront, Hit("b", -1.2f, 0));
        Assert.Equal(CollisionType.Side, Hit("i", 1.2f, 0));
        Assert.Equal(CollisionType.DeathFront, Hit("i", 0, 1.2f));
        Assert.Equal(CollisionType.DeathSide, Hit("x", 1.2f, 0));
        Assert.Equal(CollisionType.DeathFront, Hit("x", 0, 1.2f));
        Assert.Equal(CollisionType.PassThrough, Hit("g", 0, 1.2f));
        Assert.Equal(CollisionType.DeathSqueeze, Hit("m", 1.4f, 0, true));
        Assert.Equal(CollisionType.Side, Hit("b", 1.4f, 0, true));
    }

    private static (GameEngine, GameData) Rig()
    {
        TestGame.Reset();
        // A bare engine object with no scene, plus fresh GameData, for tests that drive Level and
        // LevelManager directly.
        return (new GameObject("engine").AddComponent<GameEngine>(), new GameData(DataAssets.Load<AllCustomizationItems>("AllCustomizationItems")));
    }

    private static Block Struck(GameEngine pEngine, string pLetter, CollisionType pType)
    {
        Block block = Object.Instantiate(DataAssets.Load<Block>("Blocks/" + pLetter));
        Scenes.Fill(block.gameObject);
        // The block takes the collision first, then OnCollision is raised the way the engine
        // would; the null check makes it a no-op when nobody listens.
        block.HandleCollisionType(pType);
        pEngine.OnCollision?.Invoke(block, pType);
        return block;
    }

    [Fact]
    public void MeetingEveryObjectiveCompletesTheLevelAndADeathFailsIt()
    {
        var (engine, data) = Rig();
        // Level 1 needs two crates and one ice.
        var config = new LevelConfig { Level = 1, Objectives = new List<Objective> { new Objective { BlockObjectiveType = BlockObjectiveType.Crate, Amount = 2 }, new Objective { BlockObjectiveType = BlockObjectiveType.Ice, Amount = 1 } } };
        var level = new Level(config, data, engine);
        int completed = 0, failed = 0;
        level.OnLevelComplete += pLevel => completed++;
        level.OnLevelFailed += pLevel => failed++;
        level.InitLevel();
        Block crate = Struck(engine, "b", CollisionType.Side);
        // The same crate is hit and reported a second time; with that and one ice the level is
        // still not complete, it completes only after the m block, and a further crate does not
        // complete it again.
        crate.HandleCollisionType(CollisionType.Side);
        engine.OnCollision(crate, CollisionType.Side);
        Struck(engine, "i", CollisionType.Side);
        Assert.Equal(0, completed);
        Struck(engine, "m", CollisionType.Side);
        Assert.Equal(1, completed);
        Struck(engine, "b", CollisionType.Side);
        Assert.Equal(1, completed);

        level = new Level(config, data, engine);
        level.OnLevelFailed += pLevel => failed++;
        level.InitLevel();
        // A death collision on a fresh level fails it exactly once.
        Struck(engine, "x", CollisionType.DeathSide);
        Assert.Equal(1, failed);
    }

    [Theory]
    [InlineData(false, 1, false, false, -2)]
    [InlineData(true, 1, false, false, 1)]
    [InlineData(true, 2, true, false, 1)]
    [InlineData(true, 4, false, false, -1)]
    [InlineData(true, 0, false, true, 2)]
    public void TheSessionStartsAtTheTutorialTheSavedLevelLevelOneEndlessOrTheFreeCapOffline(bool pTutorialDone, int pMaxLevel, bool pFromBeginning, bool pOfflineAds, int pLevel)
    {
        var (engine, data) = Rig();
        data.LevelData.SetMaxLevel(pMaxLevel);
        if (pTutorialDone) data.LevelData.SetFirstTutorialComplete();
        data.LevelData.StartFromBeginning = pFromBeginning;
        if (pOfflineAds) data.ApplicationData.SetPaymentModel(PaymentModel.Ads);
        // OFFLINE is set for the whole process, so it is cleared right after StartNewSession,
        // before any assert can fail.
        System.Environment.SetEnvironmentVariable("OFFLINE", pOfflineAds ? "1" : null);
        var manager = new LevelManager(engine, data, DataAssets.Load<LevelConfigScriptableObject>("LevelConfig"), DataAssets.Load<AdsConfig>("AdsConfig"), new SelletecAnalytics(data));
        int loaded = -2;
        manager.OnLevelLoaded += pLevel => loaded = pLevel.Config.Level;
        manager.StartNewSession();
        System.Environment.SetEnvironmentVariable("OFFLINE", null);
        Assert.Equal(pLevel, loaded);
        // In every row the speed-boost tutorial flag is the inverse of tutorial completion.
        Assert.Equal(!pTutorialDone, manager.IsSpeedBoostTutorial);
    }
}
