// The shop, premium and insale popup scenes.
using UnityEngine;

public static partial class Scenes
{
    private static void RegisterShop()
    {
        Register("IAPShopUI", pRoot => Add<IAPShopUI>(pRoot));
        Register("PremiumPopUpUI", pRoot => Add<PremiumPopUpUI>(pRoot));
        Register("FreeInsaleUI", pRoot => Add<FreeInsaleUI>(pRoot));
    }
}
