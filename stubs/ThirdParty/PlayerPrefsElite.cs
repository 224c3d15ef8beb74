// Stand-in for PlayerPrefsElite (not the real library): only what the game calls. Stores through PlayerPrefs under the same keys:
// booleans as 1/0, arrays as one JSON string.
using System.Text.Json;
using UnityEngine;

public static class PlayerPrefsElite
{
    public static int GetInt(string key) { return PlayerPrefs.GetInt(key); }

    public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }

    public static bool GetBoolean(string key) { return PlayerPrefs.GetInt(key) == 1; }

    public static void SetBoolean(string key, bool value) { PlayerPrefs.SetInt(key, value ? 1 : 0); }

    public static string[] GetStringArray(string key) { return GetArray<string>(key); }

    public static void SetStringArray(string key, string[] value) { PlayerPrefs.SetString(key, JsonSerializer.Serialize(value ?? new string[0], new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping })); }

    public static int[] GetIntArray(string key) { return GetArray<int>(key); }

    public static void SetIntArray(string key, int[] value) { PlayerPrefs.SetString(key, JsonSerializer.Serialize(value ?? new int[0])); }

    public static void DeleteKey(string key) { PlayerPrefs.DeleteKey(key); }

    private static T[] GetArray<T>(string key)
    {
        string json = PlayerPrefs.GetString(key);
        return string.IsNullOrEmpty(json) ? new T[0] : JsonSerializer.Deserialize<T[]>(json);
    }
}
