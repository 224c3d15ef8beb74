// The gameplay objects of the boot scene: engine, builders, the character, coins, boss and loop states.
using UnityEngine;

public static partial class Scenes
{
    private static GameplayState BuildGameplay(Transform pRoot, AdsConfig pAdsConfig) => Add<GameplayState>(pRoot);
}
