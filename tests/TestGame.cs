using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game the way the start program does, on a fresh PlayerPrefs file per test.
public static class TestGame
{
    public static void Reset(string pRemoteSettingsJson = null)
    {
        EngineLoop.Reset();
        Time.timeScale = 1;
        UnityEngine.Random.InitState(1);
        PlayerPrefs.UseFile(Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid() + ".json"));
        string remote = null;
        if (pRemoteSettingsJson != null) File.WriteAllText(remote = Path.GetTempFileName(), pRemoteSettingsJson);
        Environment.SetEnvironmentVariable("REMOTE_SETTINGS_FILE", remote);
        RemoteSettings.Reload();
        // The store connection is static in SelletecIAP: a new app in the same process connects afresh.
        typeof(SelletecIAP).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    // Boots the app and runs pSeconds of frames; then drive it with Run("click startButton") etc.
    public static ApplicationStateManager Start(float pSeconds = 3, string pRemoteSettingsJson = null)
    {
        Reset(pRemoteSettingsJson);
        return Boot(pSeconds);
    }

    // Boots on the PlayerPrefs as they are (a second run, or a player set up after Reset).
    public static ApplicationStateManager Boot(float pSeconds = 3)
    {
        Scenes.Boot();
        EngineLoop.Run(pSeconds);
        return UnityEngine.Object.FindObjectOfType<ApplicationStateManager>();
    }

    // How many of pTarget's type's handlers Escape reaches now.
    public static int EscapeHandlers<T>() => ApplicationEvents.instance.OnEscapePressed?.GetInvocationList().Count(pHandler => pHandler.Target is T) ?? 0;

    // What the game prints while pCommands run.
    public static string ConsoleOf(params string[] pCommands)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try { Run(pCommands); } finally { Console.SetOut(console); }
        return output.ToString();
    }

    public static void Run(params string[] pCommands)
    {
        foreach (string command in pCommands) Program.Run(command);
    }
}
