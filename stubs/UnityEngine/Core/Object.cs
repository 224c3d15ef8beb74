// Stand-in for UnityEngine (not the real engine): only what the game calls. Objects, components, Instantiate, Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        string _name;
        internal bool _destroyed;

        public string name
        {
            get => this is Component c ? c._go?._name : _name;
            set { if (this is Component c) { if (c._go is not null) c._go._name = value; } else _name = value; }
        }

        static bool Dead(Object o) => o is null || o._destroyed;
        public static bool operator ==(Object a, Object b) => a is null ? Dead(b) : b is null ? a._destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && _destroyed;
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, position, rotation);

        public static void Destroy(Object obj) => Destroy(obj, 0);
        public static void Destroy(Object obj, float t)
        {
            if (obj != null) EngineLoop.Doomed.Add((obj, t > 0 ? Time._time + t : double.MinValue));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?._go;
            // The flag lands on the top of the hierarchy even when target sits under a parent.
            // Unity applies DontDestroyOnLoad only to root objects, or components on them, and
            // logs a warning for the rest.
            if (go is not null) go.transform.root._go._ddol = true;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => FindAll(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindAll(typeof(T)).Cast<T>().ToArray();

        static IEnumerable<Object> FindAll(Type type)
        {
            foreach (var go in EngineLoop.Objects.ToArray())
            {
                if (!go.Live) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go._components.ToArray())
                    if (!c._destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        // Destroys at once: OnDisable for the active ones, then OnDestroy, for the object and all below it.
        internal static void DestroyNow(Object o)
        {
            if (Dead(o)) return;
            if (o is GameObject go)
            {
                if (go._dying) return;
                var tree = go.Tree(true).ToList();
                foreach (var g in tree) { g._dying = true; g._live = false; }
                foreach (var g in tree) foreach (var c in g._components.ToArray()) (c as Behaviour)?.Deactivate();
                foreach (var g in tree) foreach (var c in g._components.ToArray()) if (c is Behaviour b && b._awoken) b.Send("OnDestroy");
                go.transform._parent?._children.Remove(go.transform);
                foreach (var g in tree) { g._destroyed = true; foreach (var c in g._components) c._destroyed = true; }
                EngineLoop.Objects.RemoveAll(g => g._destroyed);
            }
            else if (o is Component c)
            {
                // Asking to destroy a Transform silently does nothing here. Unity also keeps the
                // Transform, but logs an error that destroying it is not allowed.
                if (c is Transform) return;
                if (c is Behaviour b) { b.Deactivate(); if (b._awoken) b.Send("OnDestroy"); }
                c._go?._components.Remove(c);
                c._destroyed = true;
            }
            else o._destroyed = true;
            EngineLoop.Behaviours.RemoveAll(b => b._destroyed);
        }

        // Instantiate: copies the hierarchy (or a plain asset), its serialized fields, and points inner references at the copies.
        static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?._go;
            if (srcGo is null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, null, 0);
                copy._name = original._name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var root = CloneTree(srcGo, map);
            foreach (var kv in map) if (kv.Key is not Transform && kv.Key is Component) CopyFields(kv.Key, kv.Value, map, 0);
            root._name = srcGo._name + "(Clone)";
            if (parent is not null) root.transform.SetParent(parent, false);
            else if (position.HasValue) { root.transform.position = position.Value; root.transform.rotation = rotation.Value; }
            root._outside = false;
            root.Refresh();
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src._name, true) { _activeSelf = src._activeSelf, layer = src.layer };
            if (src.transform is RectTransform) go.ReplaceTransform();
            go.transform.CopyFrom(src.transform);
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (var c in src._components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                if (copy is Behaviour b) b._enabled = ((Behaviour)c)._enabled;
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (var child in src.transform._children)
            {
                var cc = CloneTree(child._go, map);
                cc.transform._parent = go.transform;
                go.transform._children.Add(cc.transform);
                cc._outside = false;
            }
            return go;
        }

        static readonly Type[] Core = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform), typeof(ScriptableObject) };
        static readonly Dictionary<Type, FieldInfo[]> _fields = new();

        // Unity's rules for the game's types (public or [SerializeField]); the stand-ins' own state is copied whole.
        static FieldInfo[] SerializedFields(Type type)
        {
            if (_fields.TryGetValue(type, out var found)) return found;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                if (Array.IndexOf(Core, t) >= 0) continue;
                bool stub = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (stub || f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serializable(f.FieldType))
                        list.Add(f);
            }
            return _fields[type] = list.ToArray();
        }

        static bool Plain(Type t) => t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");

        static bool Serializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || Plain(t);
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in SerializedFields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map != null && map.TryGetValue(o, out var m) ? m : o;
                case string: return v;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                    return arr;
                case IList l:
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l) list.Add(CopyValue(x, map, depth));
                    return list;
            }
            var t = v.GetType();
            if (t.IsValueType || depth > 8) return v;
            var copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }
    }

    public enum PrimitiveType { Sphere }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new();
        internal bool _activeSelf = true, _live, _outside, _ddol, _dying;

        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool outside)
        {
            this.name = name;
            _outside = outside;
            Attach(new Transform());
            EngineLoop.Objects.Add(this);
            _live = Live;
        }

        // Stand-in only: an object kept outside the scene (not found, not updated) that Instantiate copies into it.
        public static GameObject CreatePrefab(string name) => new GameObject(name, true);

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            // The primitive gets only a MeshRenderer and a plain Collider. Unity's CreatePrimitive
            // also adds a MeshFilter holding the sphere mesh, and uses a SphereCollider rather
            // than a bare Collider.
            go.AddComponent<MeshRenderer>();
            go.AddComponent<Collider>();
            return go;
        }

        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        public int layer { get; set; }
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && (transform._parent is null || transform._parent._go.activeInHierarchy);
        internal bool Live => !_dying && !_destroyed && activeInHierarchy && !transform.root._go._outside;

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            _activeSelf = value;
            Refresh();
        }

        // Sends Awake/OnEnable or OnDisable down the hierarchy where being live in the scene changed.
        internal void Refresh()
        {
            bool live = Live;
            if (live == _live) return;
            _live = live;
            foreach (var c in _components.ToArray())
            {
                if (_live != live) return;
                if (c is Behaviour b && !b._destroyed) { if (live) b.Activate(); else b.Deactivate(); }
            }
            foreach (var child in transform._children.ToArray()) child._go.Refresh();
        }

        internal void Attach(Component c)
        {
            c._go = this;
            _components.Add(c);
            if (c is Transform t) transform = t;
        }

        internal void ReplaceTransform()
        {
            var old = transform;
            var rt = new RectTransform { _go = this, _parent = old._parent };
            rt.CopyFrom(old);
            if (old._parent is not null) old._parent._children[old._parent._children.IndexOf(old)] = rt;
            foreach (var ch in old._children) { ch._parent = rt; rt._children.Add(ch); }
            _components[0] = rt;
            transform = rt;
            old._destroyed = true;
        }

        internal IEnumerable<GameObject> Tree(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var ch in transform._children.ToArray())
                foreach (var g in ch._go.Tree(includeInactive)) yield return g;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && transform is not RectTransform) ReplaceTransform();
                return transform;
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (r.m_Type0 != null && !r.m_Type0.IsAbstract && GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is Behaviour b && _live) b.Activate();
            return c;
        }

        public Component GetComponent(Type type) => _components.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponent<T>() { foreach (var c in _components) if (c is T t) return t; return default; }
        public T[] GetComponents<T>() => _components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g._components).OfType<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g._components.ToArray()).OfType<T>().ToArray();
    }

    public class Component : Object
    {
        internal GameObject _go;
        public GameObject gameObject => _go;
        public Transform transform => _go?.transform;
        public T GetComponent<T>() => _go.GetComponent<T>();
        public T[] GetComponents<T>() => _go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => _go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true, _awoken, _enabledSent, _started, _startQueued;

        public bool enabled
        {
            get => _enabled;
            set { _enabled = value; if (value) SendEnable(); else SendDisable(); }
        }
        public bool isActiveAndEnabled => _enabledSent;

        internal object Send(string message, object arg = null) => EngineLoop.Call(this, message, arg);

        internal void Activate()
        {
            if (!_awoken) { _awoken = true; EngineLoop.Behaviours.Add(this); Send("Awake"); }
            SendEnable();
        }

        internal void Deactivate()
        {
            SendDisable();
            (this as MonoBehaviour)?.StopAllCoroutines();
        }

        void SendEnable()
        {
            if (_enabledSent || !_enabled || !_awoken || _destroyed || _go is null || !_go._live) return;
            _enabledSent = true;
            if (!_started && !_startQueued) { _startQueued = true; EngineLoop.StartQueue.Add(this); }
            Send("OnEnable");
        }

        void SendDisable()
        {
            if (!_enabledSent) return;
            _enabledSent = false;
            Send("OnDisable");
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (_go is null || !_go._live)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            EngineLoop.Routines.Add(c);
            c.Run();
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine._owner == this) routine.Finish();
        }

        public void StopAllCoroutines()
        {
            foreach (var c in EngineLoop.Routines.ToArray()) if (c._owner == this) c.Finish();
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        /// <summary>
        /// This only constructs the object. Unity's CreateInstance also sends Awake and OnEnable to
        /// the new ScriptableObject, and neither is sent here.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }

    public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }
    public sealed class ExecuteInEditMode : Attribute { }
    public sealed class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    public sealed class TooltipAttribute : Attribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
    public sealed class RangeAttribute : Attribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
    public sealed class SpaceAttribute : Attribute { public readonly float height; public SpaceAttribute() : this(8) { } public SpaceAttribute(float height) { this.height = height; } }
    /// <summary>
    /// Only one required type is held, so AddComponent adds at most one dependency per attribute.
    /// Unity's RequireComponent also has constructors taking two or three types.
    /// </summary>
    public sealed class RequireComponent : Attribute { public readonly Type m_Type0; public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; } }
}
