// Stand-in for UnityEngine (not the real engine): only what the game calls. Components hold their values; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f, orthographicSize = 5f, nearClipPlane = 0.3f, farClipPlane = 1000f;
        public Rect rect = new Rect(0, 0, 1, 1);
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        Matrix4x4? _projection;
        /// <summary>
        /// aspect is always computed from rect and the fixed Screen size and has no setter here,
        /// while Unity's Camera.aspect can also be assigned.
        /// </summary>
        public float aspect => rect.width * Screen.width / (rect.height * Screen.height);
        public Matrix4x4 projectionMatrix
        {
            get => _projection ?? Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
            set => _projection = value;
        }
        public Matrix4x4 worldToCameraMatrix { get; set; } = Matrix4x4.identity;
        public void ResetProjectionMatrix() => _projection = null;
        public void ResetWorldToCameraMatrix() => worldToCameraMatrix = Matrix4x4.identity;
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, float> _globals = new Dictionary<string, float>();
        /// <summary>
        /// Any name gives a new Shader here, so a lookup never fails; Unity's Shader.Find returns
        /// null when no shader of that name exists.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
        /// <summary>
        /// Values set here are only stored, and nothing in this stub reads _globals back, whereas
        /// Unity hands global shader values to the shaders that use them.
        /// </summary>
        public static void SetGlobalFloat(string name, float value) => _globals[name] = value;
        public static void SetGlobalInt(string name, int value) => _globals[name] = value;
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        public Shader shader;
        public Material() { }
        public Material(Shader shader) { this.shader = shader; name = shader?.name; }
        public Material(Material source) { shader = source.shader; name = source.name; foreach (var kv in source._colors) _colors[kv.Key] = kv.Value; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetColor(string name, Color value) => _colors[name] = value;
        public Color GetColor(string name) => _colors.TryGetValue(name, out Color c) ? c : Color.white;
        /// <summary>
        /// Nothing in this stub writes _ints, so GetInt gives 0 for every name, unlike Unity, where
        /// it returns the value stored on the material.
        /// </summary>
        public int GetInt(string name) => _ints.TryGetValue(name, out int i) ? i : 0;
        readonly Dictionary<string, int> _ints = new Dictionary<string, int>();
    }

    public static class GL { public static bool invertCulling; }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];
        bool _instanced;
        // As in Unity, reading material(s) gives this renderer its own copies.
        public Material[] materials
        {
            get
            {
                if (sharedMaterials.Length == 0) sharedMaterials = new[] { new Material(Shader.Find("Standard")) { name = "Default-Material" } };
                if (!_instanced) { sharedMaterials = sharedMaterials.Select(m => m == null ? null : new Material(m)).ToArray(); _instanced = true; }
                return sharedMaterials;
            }
            set { sharedMaterials = value ?? new Material[0]; _instanced = true; }
        }
        public Material material { get => materials[0]; set => materials = new[] { value }; }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] _positions = new Vector3[0];
        public int positionCount { get => _positions.Length; set => Array.Resize(ref _positions, Math.Max(0, value)); }
        public void SetPosition(int index, Vector3 position) => _positions[index] = position;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        public float speed = 1f;
        public IEnumerable<string> BoolsOn => _bools.Where(b => b.Value).Select(b => b.Key); // stand-in only
        public void SetBool(string name, bool value) => _bools[name] = value;
        public bool GetBool(string name) => _bools.TryGetValue(name, out bool b) && b;
        public void SetTrigger(string name) { } // no state machine here consumes triggers
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        // Like Unity's modules: a handle whose setters write into the particle system.
        public struct VelocityOverLifetimeModule
        {
            readonly ParticleSystem _ps;
            internal VelocityOverLifetimeModule(ParticleSystem ps) { _ps = ps; }
            public MinMaxCurve x { get => _ps._velocity.x; set => _ps._velocity.x = value.constant; }
            public MinMaxCurve y { get => _ps._velocity.y; set => _ps._velocity.y = value.constant; }
            public MinMaxCurve z { get => _ps._velocity.z; set => _ps._velocity.z = value.constant; }
        }

        [SerializeField] Vector3 _velocity;
        public bool isPlaying { get; private set; }
        public bool isEmitting { get; private set; }
        public bool HasParticles { get; private set; } // stand-in only: emitted particles not yet cleared
        public VelocityOverLifetimeModule velocityOverLifetime => new VelocityOverLifetimeModule(this);

        IEnumerable<ParticleSystem> Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true).Append(this).Distinct() : new[] { this };
        public void Play(bool withChildren = true) { foreach (var p in Systems(withChildren)) p.isPlaying = p.isEmitting = p.HasParticles = true; }
        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (var p in Systems(withChildren))
            {
                p.isPlaying = p.isEmitting = false;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) p.HasParticles = false;
            }
        }
        public void Clear(bool withChildren = true) { foreach (var p in Systems(withChildren)) p.HasParticles = false; }
    }

    public class Sprite : Object { }
    public class Texture : Object { }
    public class RenderTexture : Texture { }

    public class TextAsset : Object
    {
        readonly string _text;
        public TextAsset() : this("") { }
        public TextAsset(string text) { _text = text ?? ""; }
        public string text => _text;
        public override string ToString() => _text;
    }
}

namespace UnityEngine.Playables
{
    public enum PlayState { Paused, Playing }

    // Plays its timeline over frames of game time and stops at the end (nothing is animated).
    public class PlayableDirector : Behaviour
    {
        [SerializeField] double _duration = 1.0;
        public double duration { get => _duration; set => _duration = value; } // setter: stand-in only
        public double time { get; set; }
        public PlayState state { get; private set; }
        public event Action<PlayableDirector> played, stopped;
        public void Play()
        {
            time = 0;
            if (state != PlayState.Playing) EngineLoop.FrameUpdate += Advance;
            state = PlayState.Playing;
            played?.Invoke(this);
        }
        public void Stop()
        {
            if (state != PlayState.Playing) return;
            EngineLoop.FrameUpdate -= Advance;
            state = PlayState.Paused; time = 0;
            stopped?.Invoke(this);
        }
        void Advance()
        {
            if (this == null) { EngineLoop.FrameUpdate -= Advance; return; }
            time += Time.deltaTime;
            if (time >= _duration) Stop();
        }
    }
}
