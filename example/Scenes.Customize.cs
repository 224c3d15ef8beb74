// The Customize scene, and the customize, loot and gift states with their objects.
using Assets.Content.States.GameState;
using UnityEngine;

public static partial class Scenes
{
    private static void RegisterCustomize()
    {
        Register("CustomizeUI", pRoot => Add<CustomizeUI>(pRoot));
    }

    private static CustomizeState BuildCustomizeState(Transform pRoot) => Add<CustomizeState>(pRoot);
    private static CoinLootState BuildLootState(Transform pRoot) => Add<CoinLootState>(pRoot);
    private static GiftState BuildGiftState(Transform pRoot) => Add<GiftState>(pRoot);
}
