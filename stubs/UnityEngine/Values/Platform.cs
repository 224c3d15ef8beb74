// Stand-in for UnityEngine (not the real engine): only what the game calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static bool IsQuitting { get; set; }
        /// <summary>
        /// The value comes from the UNITY_PLATFORM environment variable: unset or unparsable values
        /// give Android, "iOS" or "iPhone" give IPhonePlayer, other enum names parse
        /// case-insensitively; Unity reports the platform the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("UNITY_PLATFORM");
                if (string.IsNullOrEmpty(p)) return RuntimePlatform.Android;
                if (p.Equals("iOS", StringComparison.OrdinalIgnoreCase) || p.Equals("iPhone", StringComparison.OrdinalIgnoreCase)) return RuntimePlatform.IPhonePlayer;
                return Enum.TryParse(p, true, out RuntimePlatform r) ? r : RuntimePlatform.Android;
            }
        }
        /// <summary>
        /// Unity reports the device's real network state; here it is NotReachable only when OFFLINE
        /// is "1", and reachable over the local network otherwise.
        /// </summary>
        public static NetworkReachability internetReachability =>
            Environment.GetEnvironmentVariable("OFFLINE") == "1" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool isEditor => false;
        public static string version => "1.0";
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// A folder under the system temp directory, created on every read, stands in for Unity's
        /// per-application data folder.
        /// </summary>
        public static string persistentDataPath
        {
            get { string d = Path.Combine(Path.GetTempPath(), "unity-standin", "persistent"); Directory.CreateDirectory(d); return d; }
        }
        public static void OpenURL(string url) => Console.WriteLine("Application.OpenURL: " + url);
        /// <summary>
        /// Prints and sets IsQuitting, but the process keeps running, unlike Unity's Quit, which
        /// ends the player.
        /// </summary>
        public static void Quit() { Console.WriteLine("Application.Quit"); IsQuitting = true; }
    }

    public static class SystemInfo
    {
        public static string deviceModel => Application.platform == RuntimePlatform.IPhonePlayer ? "iPhone10,3" : "Generic Android Phone";
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed size, whereas Unity reports the current screen resolution.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public static class AssetPaths
    {
        static string _root;
        public static string Root
        {
            get => _root ??= Environment.GetEnvironmentVariable("GAME_ASSETS_DIR") is string e && e.Length > 0 ? e
                : Find(Directory.GetCurrentDirectory()) ?? Find(AppContext.BaseDirectory) ?? Find(Here()) ?? Path.Combine(Directory.GetCurrentDirectory(), "src", "Assets");
            set => _root = value;
        }
        static string Here([System.Runtime.CompilerServices.CallerFilePath] string file = "") => Path.GetDirectoryName(file);
        static string Find(string dir)
        {
            for (var d = new DirectoryInfo(dir); d != null; d = d.Parent)
            {
                string p = Path.Combine(d.FullName, "src", "Assets");
                if (Directory.Exists(p)) return p;
            }
            return null;
        }
    }

    public static class PlayerPrefs
    {
        static string _path;
        static JsonObject _ints, _strings;
        static void Ensure()
        {
            if (_ints != null) return;
            _path ??= Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") is string e && e.Length > 0 ? e
                : Path.Combine(Path.GetTempPath(), "unity-standin", "playerprefs.json");
            JsonObject root = null;
            try { if (File.Exists(_path)) root = JsonNode.Parse(File.ReadAllText(_path)) as JsonObject; }
            catch (JsonException) { Console.WriteLine("PlayerPrefs: unreadable file " + _path + ", starting empty"); }
            _ints = root?["ints"] as JsonObject ?? new JsonObject();
            _strings = root?["strings"] as JsonObject ?? new JsonObject();
        }
        static void Write()
        {
            string dir = Path.GetDirectoryName(Path.GetFullPath(_path));
            Directory.CreateDirectory(dir);
            var root = new JsonObject { ["ints"] = _ints.DeepClone(), ["strings"] = _strings.DeepClone() };
            File.WriteAllText(_path, root.ToJsonString(new JsonSerializerOptions { WriteIndented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
        }
        static void Set(JsonObject table, string key, JsonNode value)
        {
            Ensure(); _ints.Remove(key); _strings.Remove(key);
            // Every set rewrites the whole file at once; Unity's PlayerPrefs reach disk on Save or
            // when the application quits.
            table[key] = value; Write();
        }
        public static void UseFile(string path) { _path = path; _ints = null; Ensure(); }
        public static void SetInt(string key, int value) { Set(_ints, key, value); }
        public static void SetString(string key, string value) { Set(_strings, key, value ?? ""); }
        public static int GetInt(string key, int defaultValue = 0) { Ensure(); return _ints[key] is JsonNode n ? n.GetValue<int>() : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { Ensure(); return _strings[key] is JsonNode n ? n.GetValue<string>() : defaultValue; }
        public static bool HasKey(string key) { Ensure(); return _ints.ContainsKey(key) || _strings.ContainsKey(key); }
        public static void DeleteKey(string key) { Ensure(); if (_ints.Remove(key) | _strings.Remove(key)) Write(); }
    }

    public static class ScreenCapture
    {
        const string BlankPng = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==";
        public static void CaptureScreenshot(string filename)
        {
            string path = Path.IsPathRooted(filename) ? filename : Path.Combine(Application.persistentDataPath, filename);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // Writes the fixed BlankPng bytes rather than the rendered frame that Unity would
            // capture.
            File.WriteAllBytes(path, Convert.FromBase64String(BlankPng));
            Console.WriteLine("ScreenCapture: " + path);
        }
    }

    public static class RemoteSettings
    {
        public delegate void UpdatedEventHandler();
        static UpdatedEventHandler _updated;
        static JsonObject _keys;
        static bool _raised, _hooked;
        // Raised once, on the first frame after the first subscription (as if the fetch answered then).
        public static event UpdatedEventHandler Updated
        {
            add { _updated += value; if (!_raised && !_hooked) { _hooked = true; EngineLoop.FrameUpdate += RaiseOnce; } }
            remove { _updated -= value; }
        }
        static void RaiseOnce() { EngineLoop.FrameUpdate -= RaiseOnce; _hooked = false; _raised = true; _keys = null; _updated?.Invoke(); }
        // Stand-in only: forget subscribers and keys, re-read REMOTE_SETTINGS_FILE, allow Updated to be raised again.
        public static void Reload() { if (_hooked) EngineLoop.FrameUpdate -= RaiseOnce; _hooked = _raised = false; _updated = null; _keys = null; }
        static JsonObject Keys
        {
            get
            {
                if (_keys != null) return _keys;
                string f = Environment.GetEnvironmentVariable("REMOTE_SETTINGS_FILE");
                _keys = !string.IsNullOrEmpty(f) && File.Exists(f) ? JsonNode.Parse(File.ReadAllText(f)) as JsonObject ?? new JsonObject() : new JsonObject();
                return _keys;
            }
        }
        static JsonValue Get(string key) => Keys[key] as JsonValue;
        public static bool HasKey(string key) => Keys.ContainsKey(key);
        public static int GetCount() => Keys.Count;
        public static int GetInt(string key, int defaultValue = 0) =>
            Get(key) is JsonValue v ? (v.TryGetValue(out double d) ? (int)d : int.TryParse(v.ToString(), out int i) ? i : defaultValue) : defaultValue;
        public static bool GetBool(string key, bool defaultValue = false) =>
            Get(key) is JsonValue v ? (v.TryGetValue(out bool b) ? b : v.TryGetValue(out double d) ? d != 0 : bool.TryParse(v.ToString(), out b) ? b : defaultValue) : defaultValue;
        public static string GetString(string key, string defaultValue = "") =>
            Get(key) is JsonValue v ? (v.TryGetValue(out string s) ? s : v.ToJsonString()) : defaultValue;
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

    public static class Analytics
    {
        public static bool enabled { get; set; } = true;
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            if (!enabled) return AnalyticsResult.AnalyticsDisabled;
            string data = eventData == null ? "" : " {" + string.Join(", ", eventData.Select(kv => kv.Key + "=" + kv.Value)) + "}";
            // Only prints the event and returns Ok; Unity sends it to its analytics service.
            Console.WriteLine("Analytics.CustomEvent: " + customEventName + data);
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; }
        public byte[] data { get; internal set; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    // The network is closed here: every request completes at once with a connection error.
    public class UnityWebRequest : IDisposable
    {
        public string url { get; set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError => false;
        public bool isDone { get; private set; }
        public DownloadHandler downloadHandler { get; set; } = new DownloadHandler();
        public UnityWebRequest(string url) { this.url = url; }
        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri);
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            isNetworkError = true; isDone = true; error = "Cannot connect to destination host";
            return new UnityWebRequestAsyncOperation { webRequest = this, isDone = true, progress = 1f };
        }
        public void Dispose() { }
    }
}
