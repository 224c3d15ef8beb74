// The gameplay objects of the boot scene: engine, builders, the character, coins, boss and loop states.
using System.Linq;
using UnityEngine;
using UnityEngine.Playables;

public static partial class Scenes
{
    /// <summary>
    /// Everything is built under the gameplay state's own object, which serves as the world. The
    /// state is then given the engine, builder, coin spawner, character, boss manager and loop
    /// states.
    /// </summary>
    private static GameplayState BuildGameplay(Transform pRoot, AdsConfig pAdsConfig)
    {
        GameplayState state = Add<GameplayState>(pRoot);
        Transform world = state.transform;
        GameplayConfig config = Asset<GameplayConfig>("GameplayConfig");

        // Rows come in at the builder, 84 ahead of the character, and leave behind it.
        LevelBuilder builder = Add<LevelBuilder>(world);
        builder.transform.localPosition = new Vector3(0, 0, 84);
        LevelMover mover = Add<LevelMover>(builder.transform);
        // The row pool and both builders are children of the builder, so they share its offset of
        // 84. The block pool sits on the world instead.
        SimpleObjectPool rowPool = Add<SimpleObjectPool>(builder.transform, "RowPool");
        rowPool.prefab = GameObject.CreatePrefab("Row");
        // Every row made from this prefab carries a Row with _visibleDistance -90.
        Set(rowPool.prefab.AddComponent<Row>(), "_visibleDistance", -90f);
        BlockPool blockPool = Set(Add<BlockPool>(world), "_blocks", Asset<Blocks>("Blocks"));
        // BlockBuilder takes the row and block pools from just above, with _startDistance -40.
        BlockBuilder blocks = Set(Add<BlockBuilder>(builder.transform), "_rowPool", rowPool, "_blockPool", blockPool, "_startDistance", -40);
        // The wall builder gets separate left and right prefab sets, side offsets of -2 and 16, a
        // wall length of 30 and three starting walls.
        WallBuilder walls = Set(Add<WallBuilder>(builder.transform), "_wallPrefabsLeft", Asset<Walls>("WallsLeft"), "_wallPrefabsRight", Asset<Walls>("WallsRight"),
            "_wallLength", 30f, "_leftWallSideOffset", -2f, "_rightWallSideOffset", 16f, "_startingWalls", 3);
        Set(builder, "_blockBuilder", blocks, "_wallBuilder", walls, "_levelMover", mover);

        // The character: all its parts on one object under the gameplay parent, its trail beside them, and
        // the model that the Big power-up scales and the movement turns, holding the worn items.
        Transform selletecParent = Add<Transform>(world, "selletecGameplayParent");
        SelletecMain selletec = Add<SelletecMain>(selletecParent, "Selletec");
        // The character sits at x 7 inside its parent.
        selletec.transform.localPosition = new Vector3(7, 0, 0);
        GameObject body = selletec.gameObject;
        Transform model = Add<Transform>(selletec.transform, "model");
        SelletecModifiers modifiers = body.AddComponent<SelletecModifiers>();
        // Movement turns and size scales the model child, not the body that holds the components.
        // The visual's item nodes are also under the model. The trail is a separate child named
        // trail, and the sound fields get plain names.
        Set(selletec, "_config", config, "_modifiers", modifiers, "_selletecVisual", Visual(body.AddComponent<SelletecVisual>(), model),
            "_movement", Set(body.AddComponent<SelletecMovement>(), "_rotationTransform", model), "_size", Set(body.AddComponent<SelletecSize>(), "_sizableTransform", model),
            "_powerup", Set(body.AddComponent<SelletecPowerup>(), "_allPowerups", Asset<AllPowerups>("AllPowerups")),
            "_effects", Set(body.AddComponent<SelletecEffects>(), "_selletecManualTrail", Set(Add<SelletecManualTrail>(selletec.transform, "trail"), "trailResolution", 8, "offset", 0.5f, "lagTime", 0.1f, "localDirectionToUse", SelletecManualTrail.LocalDirections.ZAxis)),
            "_selletecSounds", Set(body.AddComponent<SelletecSounds>(), "_hitWall", "hitWall", "_wrongTackle", "wrongTackle", "_gameOver", "gameOver",
                "_speedBoost", "speedBoost", "_objectiveComplete", "objectiveComplete", "_sideTackle", "sideTackle", "_sideTackleRegular", "sideTackleRegular"));

        // The bear carries the character in at the intro and off at the outro.
        Transform bear = Add<Transform>(world, "Bear");
        Transform hands = Add<Transform>(bear, "hands");
        Animator bearAnimator = bear.gameObject.AddComponent<Animator>();
        // The intro has a long timeline with duration 4 and a short one with 1.5.
        IntroState intro = Set(Add<IntroState>(world), "_selletecGameplayParent", selletecParent, "_selletecMain", selletec, "_theBear", bear,
            "_introTimeline", Director(world, "introTimeline", 4), "_miniIntroTimeline", Director(world, "miniIntroTimeline", 1.5),
            "_bearStart", "bearStart", "_bearLongIntro", "bearLongIntro");
        // The outro is given the bear's hands node and animator, along with both the character and
        // its parent.
        OutroState outro = Set(Add<OutroState>(world), "_bearHandsNode", hands, "_bearAnimator", bearAnimator, "_theBear", bear,
            "_selletecMain", selletec, "_selletecParent", selletecParent, "_gameOverSound", "gameOver", "_bearCatch", "bearCatch");
        // GameOverState loads the same GoldbarLootConfig asset name as the goldbar panel and the
        // loot state.
        GameOverState gameOver = Set(Add<GameOverState>(world), "_loopState", GameLoopState.GameOver, "_goldbarLootConfig", Asset<GoldbarLootConfig>("GoldbarLootConfig"));

        Transform effects = Add<Transform>(world, "LevelCompleteEffects");
        // Builds three rows of two particle systems each, with 0.2 between rows.
        LevelCompleteEffects complete = Set(effects.gameObject.AddComponent<LevelCompleteEffects>(), "_timeBetweenRow", 0.2f,
            "_firstRow", Particles(effects, "first", 2), "_secondRow", Particles(effects, "second", 2), "_thirdRow", Particles(effects, "third", 2));
        // A boss appears at its manager, up the track, for its intro, then runs to its baseline nearer the character.
        BossManager boss = Add<BossManager>(world);
        boss.transform.localPosition = new Vector3(0, 0, 16);
        // The manager's completion effect is two particle systems under the manager itself.
        Set(boss, "_bossCompleteParticles", Particles(boss.transform, "bossComplete", 2));

        // The engine and the character share one GameplayConfig asset. pAdsConfig is the instance
        // the boot scene also gave to RestartManager.
        return Set(state, "_engine", Set(Add<GameEngine>(world), "_config", config), "_builder", builder,
            "_coinSpawner", Set(Add<CoinSpawner>(world), "_coin1Prefab", Asset<AnimatedCoin>("Coin1"), "_coin5Prefab", Asset<AnimatedCoin>("Coin5"), "_coin10Prefab", Asset<AnimatedCoin>("Coin10")),
            "_selletecMain", selletec, "_levelConfig", Asset<LevelConfigScriptableObject>("LevelConfig"), "_levelCompleteEffects", complete,
            "_musicGameplayMan", Add<MusicGameplayManager>(world), "_blockModifier", Add<BlockModifier>(world), "_adsConfig", pAdsConfig, "_bossManager", boss,
            "_intro", intro, "_introTutorial", Add<IntroTutorialState>(world), "_outro", outro, "_outroTutorialState", Add<OutroTutorialState>(world), "_gameOverState", gameOver);
    }

    /// <summary>
    /// Same as Timeline, but nothing is activated when it plays.
    /// </summary>
    private static PlayableDirector Director(Transform pParent, string pName, double pDuration) => Set(Add<PlayableDirector>(pParent, pName), "_duration", pDuration);

    /// <summary>
    /// Names count from 0, so Particles(x, "first", 2) gives first0 and first1.
    /// </summary>
    private static ParticleSystem[] Particles(Transform pParent, string pName, int pCount) =>
        Enumerable.Range(0, pCount).Select(i => Add<ParticleSystem>(pParent, pName + i)).ToArray();
}
