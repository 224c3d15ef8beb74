// The title, settings and server message scenes, and the privacy consent popup.
using UnityEngine;

public static partial class Scenes
{
    private static void RegisterMenus()
    {
        Register("SplashUI", pRoot => { Add<SplashUI>(pRoot); Add<ServerMessageUI>(pRoot); });
        Register("SettingsUI", pRoot => Add<SettingsUI>(pRoot));
    }

    private static GameObject PrivacyPopupPrefab() => GameObject.CreatePrefab("PrivacySettingsPopup");
}
