// Stand-in for UnityEngine (not the real engine): only what the game calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        public static event Action<string> Logged;
        static void Write(string line) { Console.WriteLine(line); Logged?.Invoke(line); }
        public static void Log(object message) => Write(message?.ToString() ?? "Null");
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Write("Warning: " + message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Write("Error: " + message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception e) => Write("Exception: " + e);
    }

    public enum KeyCode { None = 0, Space = 32, Escape = 27, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276 }

    public static class Input
    {
        // A key pressed between frames is down for the whole next frame; EngineLoop calls EndFrame after each frame.
        static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool anyKey => _down.Count > 0;
        public static bool GetKeyDown(KeyCode key) => _down.Contains(key);
        public static void PressKey(KeyCode key) => _down.Add(key);
        internal static void EndFrame() => _down.Clear();
    }
}
