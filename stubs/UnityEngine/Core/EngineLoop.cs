// Stand-in for UnityEngine (not the real engine): only what the game calls. Frame loop, Time, coroutines, scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    // Stand-in only: does the engine's part, one frame of 1/60 s per Step.
    public static class EngineLoop
    {
        internal static readonly List<GameObject> Objects = new();
        internal static readonly List<Behaviour> Behaviours = new();
        internal static readonly List<Behaviour> StartQueue = new();
        internal static readonly List<Coroutine> Routines = new();
        internal static readonly List<(Object obj, double at)> Doomed = new();
        internal static long Tick;
        static readonly Dictionary<(Type, string), MethodInfo> _messages = new();

        public static event Action FrameUpdate;

        public static void Step()
        {
            Time.Advance();
            SceneManager.LoadPending();
            RunStarts();
            float dt = Time.deltaTime;
            while (Time.TakeFixedStep())
            {
                Time.deltaTime = Time.Frame;
                Broadcast("FixedUpdate");
                Resume(0);
            }
            Time.deltaTime = dt;
            RunStarts();
            Broadcast("Update");
            Resume(1);
            if (FrameUpdate != null)
                foreach (Action handler in FrameUpdate.GetInvocationList())
                    try { handler(); } catch (Exception e) { Log(e); }
            Broadcast("LateUpdate");
            Resume(2);
            // Delayed destroys are done after end-of-frame coroutines resume, so those still see
            // this frame's destroyed objects; Unity destroys before rendering and resumes
            // WaitForEndOfFrame after it. At most 16 passes run, later ones picking up entries
            // added while destroying.
            for (int pass = 0; pass < 16; pass++)
            {
                var due = Doomed.Where(d => d.at <= Time._time).ToList();
                if (due.Count == 0) break;
                Doomed.RemoveAll(d => d.at <= Time._time);
                foreach (var d in due) Object.DestroyNow(d.obj);
            }
            Input.EndFrame();
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Ceiling(seconds * 60 - 1e-4); i > 0; i--) Step();
        }

        // For tests: every scene object goes at once (prefabs stay), time and scene state start over.
        public static void Reset()
        {
            foreach (var go in Objects.ToArray()) if (go.transform._parent is null && !go._outside) Object.DestroyNow(go);
            Doomed.Clear();
            StartQueue.Clear();
            foreach (var c in Routines.ToArray()) c.Finish();
            Time.Reset();
            SceneManager.Reset();
        }

        public static void SendApplicationPause(bool paused)
        {
            foreach (var b in Behaviours.ToArray()) if (b._enabledSent) b.Send("OnApplicationPause", paused);
        }

        public static void SendMouseDown(GameObject target)
        {
            if (target == null || !target._live) return;
            foreach (var c in target._components.ToArray()) if (c is Behaviour b && b._enabledSent) b.Send("OnMouseDown");
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 100 && StartQueue.Count > 0; pass++)
            {
                var queue = StartQueue.ToArray();
                StartQueue.Clear();
                foreach (var b in queue)
                {
                    b._startQueued = false;
                    if (b._started || !b._enabledSent || b._destroyed) continue;
                    b._started = true;
                    if (b.Send("Start") is IEnumerator routine && b._go._live) ((MonoBehaviour)b).StartCoroutine(routine);
                }
            }
        }

        static void Broadcast(string message)
        {
            foreach (var b in Behaviours.ToArray()) if (b._enabledSent && b._started) b.Send(message);
        }

        static void Resume(int phase)
        {
            Tick++;
            foreach (var c in Routines.ToArray()) if (!c._done && c.Ready(phase)) c.Run();
        }

        // Unity messages are found by name on the component's type or its bases, private or public.
        internal static object Call(Behaviour target, string name, object arg)
        {
            var type = target.GetType();
            if (!_messages.TryGetValue((type, name), out var method))
            {
                var signature = arg == null ? Type.EmptyTypes : new[] { arg.GetType() };
                for (var t = type; method == null && t != null && t != typeof(Behaviour); t = t.BaseType)
                    method = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, signature, null);
                _messages[(type, name)] = method;
            }
            if (method == null) return null;
            try { return method.Invoke(target, arg == null ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Log(e.InnerException); return null; }
        }

        internal static void Log(Exception e) => Debug.LogException(e);
    }

    public static class Time
    {
        /// <summary>
        /// One constant serves as frame length and fixed timestep, so at timeScale 1 each Step runs
        /// exactly one FixedUpdate and at 0.5 one every second Step; Unity's default fixed timestep
        /// is 0.02 s, apart from the frame rate, and this stub has no fixedDeltaTime.
        /// </summary>
        internal const float Frame = 1f / 60;
        internal static double _time, _real, _sinceLoad, _fixed;

        public static float timeScale { get; set; } = 1;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup => (float)_real;
        public static float timeSinceLevelLoad => (float)_sinceLoad;
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = Frame;
            deltaTime = Frame * Math.Max(0, timeScale);
            _time += deltaTime;
            // Real time here is 1/60 per Step, not wall-clock time as in Unity, so
            // realtimeSinceStartup, unscaledDeltaTime and WaitForSecondsRealtime move only when
            // Step runs.
            _real += Frame;
            _sinceLoad += deltaTime;
            _fixed += deltaTime;
        }

        internal static bool TakeFixedStep()
        {
            if (_fixed < Frame * 0.999) return false;
            _fixed -= Frame;
            return true;
        }

        internal static void Reset()
        {
            _time = _real = _sinceLoad = _fixed = 0;
            deltaTime = unscaledDeltaTime = 0;
            timeScale = 1;
            frameCount = 0;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;
        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }

    public class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float _seconds;
        public WaitForSecondsRealtime(float time) { _seconds = time; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour _owner;
        readonly Stack<IEnumerator> _stack = new();
        internal bool _done;
        object _wait;
        int _frame;
        long _tick;
        double _until;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { _owner = owner; _stack.Push(routine); }

        // phase 0: after a fixed step, 1: after Update, 2: end of frame.
        internal bool Ready(int phase) => _wait switch
        {
            WaitForFixedUpdate => phase == 0 && _tick < EngineLoop.Tick,
            WaitForEndOfFrame => phase == 2 && _tick < EngineLoop.Tick,
            Coroutine other => false,
            AsyncOperation op => phase == 1 && op.isDone,
            WaitForSeconds => phase == 1 && _frame < Time.frameCount && Time._time >= _until - 1e-6,
            WaitForSecondsRealtime => phase == 1 && _frame < Time.frameCount && Time._real >= _until - 1e-6,
            _ => phase == 1 && _frame < Time.frameCount,
        };

        // Runs the routine (and the routines it yields) up to its next wait.
        internal void Run()
        {
            while (!_done)
            {
                var e = _stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { EngineLoop.Log(ex); Finish(); return; }
                if (_done) return;
                if (!more)
                {
                    _stack.Pop();
                    if (_stack.Count == 0) { Finish(); return; }
                    continue;
                }
                var y = e.Current;
                if (y is IEnumerator nested) { _stack.Push(nested); continue; }
                if (y is Coroutine c && c._done) continue;
                _wait = y;
                _frame = Time.frameCount;
                _tick = EngineLoop.Tick;
                if (y is WaitForSeconds ws) _until = Time._time + ws._seconds;
                if (y is WaitForSecondsRealtime wr) _until = Time._real + wr._seconds;
                return;
            }
        }

        internal void Finish()
        {
            if (_done) return;
            _done = true;
            _stack.Clear();
            EngineLoop.Routines.Remove(this);
            foreach (var w in EngineLoop.Routines.ToArray()) if (ReferenceEquals(w._wait, this) && !w._done) w.Run();
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        Action<AsyncOperation> _completed;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed
        {
            add { if (isDone) value(this); else _completed += value; }
            remove { _completed -= value; }
        }

        // For stand-ins that finish an operation (scene loads, web requests).
        internal void Complete()
        {
            isDone = true;
            progress = 1;
            _completed?.Invoke(this);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly List<(string name, Action build)> _scenes = new();
        static readonly List<(int index, LoadSceneMode mode, AsyncOperation op)> _pending = new();
        static Scene _active;

        // Stand-in only: the builder that makes the scene's objects; its build index is its place in registration order.
        public static void RegisterScene(string name, Action build)
        {
            int i = _scenes.FindIndex(s => s.name == name);
            if (i >= 0) _scenes[i] = (name, build); else _scenes.Add((name, build));
        }

        /// <summary>
        /// Until a Single load has run, this returns the default Scene, build index 0 and null
        /// name; in Unity a scene is always active once the player runs.
        /// </summary>
        public static Scene GetActiveScene() => _active;
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Queue(_scenes.FindIndex(s => s.name == sceneName), mode, sceneName);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => Queue(sceneBuildIndex, mode, "#" + sceneBuildIndex);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Queue(_scenes.FindIndex(s => s.name == sceneName), mode, sceneName);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => Queue(sceneBuildIndex, mode, "#" + sceneBuildIndex);

        static AsyncOperation Queue(int index, LoadSceneMode mode, string label)
        {
            if (index < 0 || index >= _scenes.Count)
            {
                Debug.LogError("Scene '" + label + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            var op = new AsyncOperation { progress = 0.9f };
            _pending.Add((index, mode, op));
            return op;
        }

        // Called at the start of a frame: loads what was asked for in an earlier frame.
        internal static void LoadPending()
        {
            foreach (var p in _pending.ToArray())
            {
                if (!p.op.allowSceneActivation) continue;
                _pending.Remove(p);
                if (p.mode == LoadSceneMode.Single)
                {
                    foreach (var go in EngineLoop.Objects.ToArray())
                        if (go.transform._parent is null && !go._outside && !go._ddol) Object.DestroyNow(go);
                    _active = new Scene { buildIndex = p.index, name = _scenes[p.index].name };
                    Time._sinceLoad = 0;
                }
                _scenes[p.index].build();
                p.op.Complete();
            }
        }

        internal static void Reset()
        {
            _pending.Clear();
            _active = default;
        }
    }
}
