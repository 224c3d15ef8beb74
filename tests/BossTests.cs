/*
 * Drives the boss level end to end through TestGame's scripted commands, then reads the results
 * back from live scene objects, events and PlayerPrefs. PlayToBoss is the shared setup: it resets
 * state, seeds Unity's Random, writes progress records, boots, and polls until BossManager exposes
 * an active boss. The two J10 tests step the game in 0.1 s waits while recording events and
 * fields. The AI test instead places the objects by hand and samples GetAction many times. Private
 * fields are read and written by reflection, so renaming _bottomPart, _currentMove or
 * _playerDirection makes these tests fail at runtime.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The boss level (J10) as the start program joins it, and the rules it rests on.
public class BossTests
{
    /// <summary>
    /// FindObjectOfType returns null when no active object of the type exists, so callers that
    /// dereference the result assume the scene holds one.
    /// </summary>
    private static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

    private static BossConfig Config() => DataAssets.Load<BossConfig>("Boss/Boss1");

    // A player past the tutorial reaching the boss level (3): its gem objective is met, then the gate starts the boss.
    // The fight is random: with seed 4 the character wins it, with seed 9 the boss's first charge hits it from the front.
    private static BossMain PlayToBoss(int pSeed)
    {
        TestGame.Reset();
        // Seeding after Reset and before Boot makes every draw of the session follow pSeed, which
        // is what makes the fight's outcome repeatable.
        Random.InitState(pSeed);
        new LevelData().SetFirstTutorialComplete();
        new LevelData().SetMaxLevel(3);
        new ApplicationData().DiscardTutorial();
        TestGame.Boot();
        TestGame.Run("click startButton");
        BossManager manager = Find<BossManager>();
        // Polls in 0.1 s steps, at most 300 of them (30 s of game time). If no active boss
        // appears, the null or inactive boss is returned and the caller's asserts fail.
        for (int i = 0; i < 300 && (manager.CurrentBoss == null || !manager.CurrentBoss.gameObject.activeSelf); i++) TestGame.Run("wait 0.1");
        return manager.CurrentBoss;
    }

    [Fact]
    public void J10_TheGateStartsTheBossWhoActsSummonsAndLosesPartsToSideHitsThenDiesAndUnlocksItsItem()
    {
        BossMain boss = PlayToBoss(4);
        Assert.True(boss.gameObject.activeSelf);
        Animator head = boss.Body.Head.GetComponentInChildren<Animator>();
        int summons = 0;
        // Starts with the initial count and gains an entry each time PartsLeft changes, so the
        // list can be checked to fall by exactly one per change.
        var parts = new List<int> { boss.Body.PartsLeft };
        var exploded = new List<string>();
        // The name of the private bottom part is captured before each change, so an explosion is
        // recorded under the part that was at the bottom when it happened.
        FieldInfo bottomPart = typeof(BossBody).GetField("_bottomPart", BindingFlags.NonPublic | BindingFlags.Instance);
        string bottom = ((BossPart)bottomPart.GetValue(boss.Body)).name;
        var moves = new HashSet<float>();
        boss.Summoner.OnSummonBlocks += (pBlocks, pDuration) => summons++;
        bool dead = false;
        boss.OnDeath += () => dead = true;
        // Up to 1800 steps of 0.1 s, which is 180 s of game time, stopping early once OnDeath
        // fires.
        for (int i = 0; i < 1800 && !dead; i++)
        {
            TestGame.Run("wait 0.1");
            // Rounding x to whole units lets the set count the distinct positions visited; more
            // than one entry shows the boss moved.
            moves.Add(System.MathF.Round(boss.Movement.transform.localPosition.x));
            if (parts.Last() != boss.Body.PartsLeft)
            {
                parts.Add(boss.Body.PartsLeft);
                exploded.Add(bottom);
            }
            // Refreshed after the change check, so the next loss is attributed to the previous
            // bottom part; the name stops updating once the field holds no part.
            if (bottomPart.GetValue(boss.Body) is BossPart part) bottom = part.name;
        }
        Assert.True(dead);
        // Together with the three exploded names, this requires a start of 3 parts: Range(0, 4)
        // reversed is 3, 2, 1, 0, each count seen once and in order.
        Assert.Equal(Enumerable.Range(0, parts[0] + 1).Reverse(), parts);
        Assert.Equal(new[] { "Part0", "Part1", "Part2" }, exploded);
        Assert.True(summons > 0 && moves.Count > 1);
        Assert.True(head.GetBool("Dead"));
        Assert.Contains(3, PlayerPrefsElite.GetIntArray("helmet_id"));
        // The max level and the award text are checked only after further game time, 2 s and then
        // 8 s more.
        TestGame.Run("wait 2");
        Assert.Equal(4, PlayerPrefs.GetInt("max_level"));
        TestGame.Run("wait 8");
        Assert.Contains("awardText=\"New helmet unlocked!\"", Program.Show());
    }

    [Fact]
    public void J10_AFrontHitFailsTheLevelAndTheBossKeepsTaunting()
    {
        BossMain boss = PlayToBoss(9);
        var hits = new List<CollisionType>();
        Find<GameEngine>().OnBossCollision += hits.Add;
        // Waits at most 30 s of game time for the first boss collision; the assert then requires
        // it to be the only one and a front death.
        for (int i = 0; i < 300 && hits.Count == 0; i++) TestGame.Run("wait 0.1");
        Assert.Equal(new[] { CollisionType.DeathFront }, hits);
        Assert.Equal(GameLoopState.Outro, GameplayTests.Loop().CurrentState);
        var taunts = new HashSet<float>();
        for (int i = 0; i < 40; i++)
        {
            TestGame.Run("wait 0.25");
            // Only x positions sampled while the boss is beyond z 15.9 count, so the set measures
            // its sideways movement at the far position after the failure.
            if (boss.Movement.transform.position.z > 15.9f) taunts.Add(System.MathF.Round(boss.Movement.transform.position.x));
        }
        Assert.True(taunts.Count > 1);
        // The boss still has parts, so the failure did not destroy it.
        Assert.True(boss.Body.PartsLeft > 0);
    }

    [Fact]
    public void TheAIReturnsOffTheBaselineAndOtherwiseAttacksOnlyWhenTheCharacterRunsAtIt()
    {
        BossMain boss = PlayToBoss(4);
        BossAI ai = boss.GetComponent<BossAI>();
        SelletecMain selletec = Find<SelletecMain>();
        BossConfig config = Config();
        FieldInfo move = typeof(BossMovement).GetField("_currentMove", BindingFlags.NonPublic | BindingFlags.Instance);
        FieldInfo direction = typeof(SelletecMovement).GetField("_playerDirection", BindingFlags.NonPublic | BindingFlags.Instance);
        // Cancels any running LeanTween on the boss so the placed position holds, sets both
        // positions and the character's private heading, then samples 200 actions. The test relies
        // on GetAction accepting a null argument.
        List<BossActionConfig> Draw(float pBossX, float pSelletecX, float pDirection)
        {
            LeanTween.cancel(boss.Movement.gameObject);
            boss.Movement.transform.localPosition = new Vector3(pBossX, 0, 8);
            selletec.transform.localPosition = new Vector3(pSelletecX, 0, 0);
            direction.SetValue(selletec.Movement, pDirection);
            return Enumerable.Range(0, 200).Select(i => ai.GetAction(null)).ToList();
        }
        // On the baseline, both attack draws have the character running at the boss: boss at x 2
        // with the character at 12 heading -1, and the mirror image.
        move.SetValue(boss.Movement, BossMove.BaseLine);
        List<BossActionConfig> attacks = Draw(2, 12, -1f).Concat(Draw(12, 2, 1f)).ToList();
        Assert.All(attacks, a => Assert.Contains(a, config.AttackActions.Select(w => w.Action)));
        // 220 to 340 out of 400 draws bounds the share of the first weighted attack between 55%
        // and 85%.
        Assert.InRange(attacks.Count(a => a == config.AttackActions[0].Action), 220, 340);
        // Here the character either runs away (at x 12, heading +1) or stands at the boss's own x
        // heading -1, and only general actions may be drawn.
        List<BossActionConfig> general = Draw(2, 12, 1f).Concat(Draw(2, 2, -1f)).ToList();
        Assert.All(general, a => Assert.Contains(a, config.Actions.Select(w => w.Action)));
        // 180 to 300 out of 400 is a share of 45% to 75% for the first general action.
        Assert.InRange(general.Count(a => a == config.Actions[0].Action), 180, 300);
        // With the current move set to Selletec, every draw is the return action, even though the
        // character runs at the boss.
        move.SetValue(boss.Movement, BossMove.Selletec);
        Assert.All(Draw(2, 12, -1f), a => Assert.Same(config.ReturnAction, a));
    }
}
