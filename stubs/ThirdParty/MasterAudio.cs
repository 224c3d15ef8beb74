// Stand-in for Master Audio by Dark Tonic (not the real library): only what the game calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SoundGroupAttribute : Attribute { }

    // No audio is made: the class keeps which playlist would be playing, how loud, and the muted buses.
    public class MasterAudio : MonoBehaviour
    {
        private static readonly HashSet<string> _mutedBuses = new HashSet<string>();
        private static float _fadeTarget = 1, _fadeSpeed;

        // Stand-in only: read-back state for tests.
        public static IReadOnlyCollection<string> MutedBuses { get { return _mutedBuses; } }
        public static string CurrentPlaylist { get; private set; }
        public static bool PlaylistsPaused { get; private set; }
        public static bool PlaylistsMuted { get; private set; }
        public static float PlaylistVolume { get; private set; } = 1;

        /// <summary>
        /// Plays nothing in this stub, unlike Master Audio, which plays a variation from the named
        /// sound group.
        /// </summary>
        public static void PlaySound(string sType) { }

        /// <summary>
        /// Does nothing in this stub, whereas Master Audio stops every playing variation of the
        /// named sound group.
        /// </summary>
        public static void StopAllOfSound(string sType) { }

        public static void MuteBus(string busName) { _mutedBuses.Add(busName); }

        public static void UnmuteBus(string busName, bool stopPlaylistIfMuted = false) { _mutedBuses.Remove(busName); }

        public static void StartPlaylist(string playlistName)
        {
            CurrentPlaylist = playlistName;
            PlaylistsPaused = false;
        }

        public static void StopAllPlaylists()
        {
            CurrentPlaylist = null;
            PlaylistsPaused = false;
        }

        public static void PauseAllPlaylists() { PlaylistsPaused = true; }

        public static void UnpauseAllPlaylists() { PlaylistsPaused = false; }

        public static void MuteAllPlaylists() { PlaylistsMuted = true; }

        public static void UnmuteAllPlaylists() { PlaylistsMuted = false; }

        public static void FadeAllPlaylistsToVolume(float targetVolume, float fadeTime)
        {
            _fadeTarget = targetVolume;
            if (fadeTime <= 0) { PlaylistVolume = targetVolume; return; }
            _fadeSpeed = Mathf.Abs(targetVolume - PlaylistVolume) / fadeTime;
            EngineLoop.FrameUpdate -= Fade;
            EngineLoop.FrameUpdate += Fade;
        }

        private static void Fade()
        {
            float step = _fadeSpeed * Time.unscaledDeltaTime;
            PlaylistVolume = Mathf.Abs(_fadeTarget - PlaylistVolume) <= step ? _fadeTarget : PlaylistVolume + Math.Sign(_fadeTarget - PlaylistVolume) * step;
            if (PlaylistVolume == _fadeTarget) EngineLoop.FrameUpdate -= Fade;
        }
    }
}
