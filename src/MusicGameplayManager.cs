/*
 * Drives MasterAudio playlists from game-loop and level events. Nothing happens until Init hooks
 * level load, unload and new-session events and game state changes. The loaded level is tracked so
 * its boss and failure events can be hooked and later unhooked. A boss start fades into the boss's
 * own playlist, and a boss completion fades back to the MusicGameplay playlist.
 */
using DarkTonic.MasterAudio;
using System.Collections;
using UnityEngine;

public class MusicGameplayManager : MonoBehaviour
{
    private LevelManager _levelMan;
    private bool _musicAllowed;
    private Level _currentLevel;
    private GameLoopManager _loopMan;

    /// <summary>
    /// Each call adds the handlers again, so a second call makes every event run its handler twice.
    /// </summary>
    internal void Init(GameLoopManager pLoopMan, LevelManager pLevelManager)
    {
        _levelMan = pLevelManager;
        _loopMan = pLoopMan;

        _levelMan.OnLevelLoaded += HandleLevelLoaded;
        _levelMan.OnLevelUnloaded += HandleLevelUnloaded;
        _levelMan.OnNewSession += HandleNewSession;

        _loopMan.OnChangedState += HandleStateChange;
    }

    private void HandleStateChange(GameLoopState pFromState, GameLoopState pToState)
    {
        // The two checks are independent: entering Paused pauses the playlists, leaving Paused
        // resumes them, and other changes do nothing.
        if (pToState == GameLoopState.Paused)
        {
            MasterAudio.PauseAllPlaylists();
        }

        if (pFromState == GameLoopState.Paused)
        {
            MasterAudio.UnpauseAllPlaylists();
        }
    }

    private void HandleNewSession()
    {
        MasterAudio.StartPlaylist("MusicGameplay");
    }

    private void HandleLevelUnloaded(Level pLevel)
    {
        // Works on the stored level rather than pLevel; if the level already failed, its handlers
        // are gone and removing them again has no effect.
        _currentLevel.OnBossStarted -= HandleBossStarted;
        _currentLevel.OnBossComplete -= HandleBossComplete;
        _currentLevel.OnLevelFailed -= HandleLevelFailed;
    }

    private void HandleLevelLoaded(Level pLevel)
    {
        _currentLevel = pLevel;
        _currentLevel.OnBossStarted += HandleBossStarted;
        _currentLevel.OnBossComplete += HandleBossComplete;
        _currentLevel.OnLevelFailed += HandleLevelFailed;
    }

    private void HandleLevelFailed(Level pLevel)
    {
        // Unhooking at failure stops later boss events from changing the music before the
        // playlists are paused.
        _currentLevel.OnBossStarted -= HandleBossStarted;
        _currentLevel.OnBossComplete -= HandleBossComplete;
        _currentLevel.OnLevelFailed -= HandleLevelFailed;
        MasterAudio.PauseAllPlaylists();
    }

    private void HandleBossComplete(BossConfig pBossConf)
    {
        StartCoroutine(BossCompleteRoutine(pBossConf));
    }

    private IEnumerator BossCompleteRoutine(BossConfig pBossConf)
    {
        // Timeline: wait 2 s, fade to silence over 2 s, then stop, restart MusicGameplay and fade
        // back up over 1 s.
        yield return new WaitForSeconds(2);
        MasterAudio.FadeAllPlaylistsToVolume(0, 2);
        yield return new WaitForSeconds(2);
        MasterAudio.StopAllPlaylists();
        MasterAudio.StartPlaylist("MusicGameplay");
        MasterAudio.FadeAllPlaylistsToVolume(1, 1);
    }

    private void HandleBossStarted(BossConfig pBossConf, BossMain pBossMain)
    {
        // Bosses with no Music value keep the current playlist playing.
        if (!string.IsNullOrEmpty(pBossConf.Music))
        {
            StartCoroutine(DelayedBossMusicStart(pBossConf));
        }
    }

    private IEnumerator DelayedBossMusicStart(BossConfig pBossConf)
    {
        MasterAudio.FadeAllPlaylistsToVolume(0, 2);
        // The 2.5 s wait lets the 2 s fade finish before the stop; the fade back up starts just
        // before the boss playlist does.
        yield return new WaitForSeconds(2.5f);
        MasterAudio.StopAllPlaylists();
        MasterAudio.FadeAllPlaylistsToVolume(1, 2);
        MasterAudio.StartPlaylist(pBossConf.Music);
    }
}
