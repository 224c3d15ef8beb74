// The start: builds what Unity's scenes would hold (Scenes.cs) and runs frames, taking the player's
// input from standard input, one command a line, until the input ends or the game quits.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Boot must run first so that FindObjectOfType can find the state manager, boss manager and
    /// engine. Both listeners are attached before the first Step, so any change that Step causes is
    /// printed. The loop ends when ReadLine returns null at the end of input, or when
    /// Application.IsQuitting is set after a command.
    /// </summary>
    public static void Main()
    {
        Scenes.Boot();
        FindObjectOfType<ApplicationStateManager>().OnSetState += pState => Console.WriteLine("State: " + pState);
        WatchBoss(FindObjectOfType<BossManager>(), FindObjectOfType<GameEngine>());
        EngineLoop.Step();
        string line;
        while (!Application.IsQuitting && (line = Console.ReadLine()) != null)
        {
            Run(line.Trim());
        }
    }

    private static T FindObjectOfType<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    // There is no renderer, so the boss (J10) is told as the screen would show it: its intro, its
    // head's animations, where it moves, summoned rows, hits, exploding parts and its death.
    private static void WatchBoss(BossManager pBosses, GameEngine pEngine)
    {
        // The FrameUpdate closure keeps this state between frames: the boss last announced, its
        // part count when last printed, and the animator bools that were on in the previous frame.
        BossMain boss = null;
        int parts = 0;
        var playing = new HashSet<string>();
        pEngine.OnBossCollision += pType => Console.WriteLine("Boss: collision " + pType);
        EngineLoop.FrameUpdate += () =>
        {
            BossMain current = pBosses.CurrentBoss;
            // A boss is announced and its events hooked once per instance. While the same instance
            // stays current nothing is added again, so its handlers are not doubled. A current
            // boss whose object is inactive is skipped until it becomes active.
            if (current != null && current != boss && current.gameObject.activeSelf)
            {
                boss = current;
                parts = boss.Body.PartsLeft;
                Console.WriteLine("Boss: intro, " + parts + " parts");
                Transform at = boss.Movement.transform;
                // at is read when the event fires, so the position printed is the one reached. The
                // "0" format rounds to a whole number, so 7.6 prints as 8.
                boss.Movement.OnReachedTarget += () => Console.WriteLine("Boss: moved to x " + at.position.x.ToString("0", CultureInfo.InvariantCulture) + " z " + at.position.z.ToString("0", CultureInfo.InvariantCulture));
                boss.Summoner.OnSummonBlocks += (pRows, pDuration) => Console.WriteLine("Boss: summons rows " + pRows.name);
                boss.OnDeath += () => Console.WriteLine("Boss: dies");
            }
            if (boss == null) return;
            // The assignment inside the message updates parts. A drop from 3 parts to 1 within one
            // frame prints a single line, "1 left".
            if (boss.Body.PartsLeft < parts) Console.WriteLine("Boss: a part explodes, " + (parts = boss.Body.PartsLeft) + " left");
            // Only bools that are newly on since the last frame are printed. With A on before and
            // A and B on now, only "Boss: B" is written. A bool that goes off and comes back on is
            // printed again.
            string[] now = boss.Body.Head.GetComponentInChildren<Animator>().BoolsOn.ToArray();
            foreach (string animation in now.Where(a => !playing.Contains(a))) Console.WriteLine("Boss: " + animation);
            playing = new HashSet<string>(now);
        };
    }

    public static void Run(string pCommand)
    {
        // Splits off the command word from the rest, so "click play Button 2" gives "click" and
        // "play Button 2". A blank line gives no parts and is ignored.
        string[] parts = pCommand.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) return;
        string arg = parts.Length > 1 ? parts[1].Trim() : "";
        // As Unity does, an exception in a handler is logged and the game goes on.
        try
        {
            // Every command except wait, show and an unknown word is followed by one
            // EngineLoop.Step below. That Step also runs when the command threw.
            switch (parts[0])
            {
                // The seconds are parsed with the invariant culture, so "0.5" works whatever the
                // system locale. wait returns before the Step below.
                case "wait": EngineLoop.Run(float.Parse(arg, CultureInfo.InvariantCulture)); return;
                case "click": Click(arg); break;
                case "tap": Tap(arg); break;
                // KeyCode names match regardless of case, so "key space" and "key Space" both
                // work. An unknown name throws and is logged.
                case "key": Input.PressKey(Enum.Parse<KeyCode>(arg, true)); break;
                case "background": EngineLoop.SendApplicationPause(true); break;
                case "foreground": EngineLoop.SendApplicationPause(false); break;
                case "show": Console.Write(Show()); return;
                default: Console.WriteLine("Unknown command: " + pCommand); return;
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        EngineLoop.Step();
    }

    /// <summary>
    /// Builds the slash path from the root down, for example "GameUI/container/pauseButton".
    /// </summary>
    private static string PathOf(Transform pTransform) => pTransform.parent == null ? pTransform.name : PathOf(pTransform.parent) + "/" + pTransform.name;

    /// <summary>
    /// The added slashes make the match end on whole names. "pauseButton" and
    /// "container/pauseButton" both match "GameUI/container/pauseButton", while "Button" does not.
    /// </summary>
    private static bool Named(Transform pTransform, string pName) => ("/" + PathOf(pTransform)).EndsWith("/" + pName);

    // What a tween moved off-screen is not on screen: the UI offsets above it put it past the screen's edge.
    private static bool OnScreen(Transform pTransform)
    {
        Vector2 offset = Vector2.zero;
        // Sums the anchoredPosition of the object and of every RectTransform above it; plain
        // Transforms add nothing. With offsets 0 and 2000 on a 1920-wide screen, x totals 2000, so
        // the object is off screen.
        for (Transform t = pTransform; t != null; t = t.parent) if (t is RectTransform rect) offset += rect.anchoredPosition;
        return Mathf.Abs(offset.x) < Screen.width && Mathf.Abs(offset.y) < Screen.height;
    }

    /// <summary>
    /// Returns the first on-screen transform whose path matches, in the order FindObjectsOfType
    /// gives them.
    /// </summary>
    private static GameObject Find(string pName) => UnityEngine.Object.FindObjectsOfType<Transform>()
        .Where(t => Named(t, pName) && OnScreen(t)).Select(t => t.gameObject).FirstOrDefault();

    // "click NAME N" clicks the N-th of several active buttons that match (pooled entries share a name).
    private static void Click(string pName)
    {
        string[] parts = pName.Split(' ');
        // "playButton 2" gives index 1 and name "playButton". "playButton 1" gives index 0 and
        // also drops the number. A name whose last word is not a number, such as "open gift", is
        // kept whole with index 0.
        int index = parts.Length > 1 && int.TryParse(parts[^1], out int n) ? n - 1 : 0;
        if (index > 0 || parts.Length > 1 && parts[^1] == "1") pName = string.Join(" ", parts[..^1]);
        // Skip counts only buttons that pass all three filters, so the index picks among the
        // active, matching, on-screen buttons.
        Button button = UnityEngine.Object.FindObjectsOfType<Button>()
            .Where(b => b.isActiveAndEnabled && Named(b.transform, pName) && OnScreen(b.transform)).Skip(index).FirstOrDefault();
        // A button that is found but not interactable is reported instead of clicked, so its
        // onClick listeners do not run.
        if (button == null) Console.WriteLine("No active button " + pName);
        else if (!button.interactable) Console.WriteLine("Button " + pName + " is not interactable");
        else button.onClick.Invoke();
    }

    private static void Tap(string pName)
    {
        GameObject target = Find(pName);
        if (target == null) { Console.WriteLine("No active object " + pName); return; }
        // When the object has pointer-down handlers, each is called with a fresh event. Only
        // objects with none get a mouse-down through EngineLoop.
        IPointerDownHandler[] handlers = target.GetComponents<IPointerDownHandler>();
        if (handlers.Length == 0) EngineLoop.SendMouseDown(target);
        foreach (IPointerDownHandler handler in handlers) handler.OnPointerDown(new PointerEventData(null));
    }

    public static string Show()
    {
        var output = new System.Text.StringBuilder();
        // Writes one line per root object that has any on-screen, non-empty Text or any on-screen
        // Button under it. Roots with neither are skipped.
        foreach (Transform canvas in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
        {
            // Texts are written as name="text", so an empty or off-screen text leaves no entry.
            string[] texts = canvas.GetComponentsInChildren<Text>().Where(t => !string.IsNullOrEmpty(t.text) && OnScreen(t.transform)).Select(t => t.name + "=\"" + t.text + "\"").ToArray();
            // A button whose parent is a pooled clone is named with that parent, such as
            // "ItemEntry(Clone)/button", so pooled entries that share a name can be told apart.
            string[] buttons = canvas.GetComponentsInChildren<Button>().Where(b => OnScreen(b.transform)).Select(b => b.transform.parent != null && b.transform.parent.name.EndsWith("(Clone)") ? b.transform.parent.name + "/" + b.name : b.name).ToArray();
            if (texts.Length == 0 && buttons.Length == 0) continue;
            output.AppendLine("[" + canvas.name + "] texts: " + string.Join(", ", texts) + " | buttons: " + string.Join(", ", buttons));
        }
        return output.ToString();
    }
}
