public enum GameLoopState
{
    NotGameLoop, PreLevel, Intro, IntroTutorial, Gameplay, Paused, Outro, OutroTutorial, GameOver
}
