// The gameplay UI scenes: HUD, input, pause, messages, boss, tutorials and game over.
using UnityEngine;

public static partial class Scenes
{
    private static void RegisterGameUI()
    {
        Register("GameUI", pRoot => { Add<PauseUI>(pRoot); Add<GameInputUI>(pRoot); Add<GameDataUI>(pRoot); Add<GameMessagesUI>(pRoot); Add<BossUI>(pRoot); Add<TutorialPopupUI>(pRoot); Add<IntroTutorialUI>(pRoot); });
        Register("GameOverUI", pRoot => Add<GameOverUI>(pRoot));
    }
}
