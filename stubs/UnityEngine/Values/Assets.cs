// Stand-in for UnityEngine (not the real engine): only what the game calls. JsonUtility, Resources, and the data-asset loader.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Nodes;
#pragma warning disable SYSLIB0050 // Unity's [Serializable]/[NonSerialized] rules

namespace UnityEngine
{
    // Unity's serialization rule: public or [SerializeField] instance fields, not [NonSerialized], properties ignored.
    // ctx == null: plain JSON (JsonUtility, engine object references skipped); otherwise data assets with owner for "./path" refs.
    internal sealed class SerialContext { public GameObject Owner; }

    internal static class Serial
    {
        static readonly Type[] Bases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(object), typeof(ValueType) };

        public static IEnumerable<FieldInfo> Fields(Type t)
        {
            var chain = new List<Type>();
            for (var x = t; x != null && !Bases.Contains(x); x = x.BaseType) chain.Insert(0, x);
            return chain.SelectMany(x => x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)));
        }

        static bool IsSerializableType(Type t) => (t.Attributes & TypeAttributes.Serializable) != 0;

        public static object New(Type t) => t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
            ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        public static void Fill(object target, JsonObject json, SerialContext ctx)
        {
            foreach (var f in Fields(target.GetType()))
                if (json.TryGetPropertyValue(f.Name, out JsonNode node))
                    f.SetValue(target, Read(f.FieldType, node, ctx, f.Name.TrimStart('_')));
        }

        public static object Read(Type t, JsonNode n, SerialContext ctx, string hint)
        {
            if (n == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return n is JsonValue sv && sv.TryGetValue(out string s) ? s : n.ToJsonString();
            if (t.IsEnum) return n is JsonValue ev && ev.TryGetValue(out string es) ? Enum.Parse(t, es, true) : Enum.ToObject(t, n.GetValue<long>());
            if (t.IsPrimitive || t == typeof(decimal)) return n.Deserialize(t);
            if (ElementType(t) is Type et)
            {
                var items = (n as JsonArray ?? new JsonArray()).Select(e => Read(et, e, ctx, hint)).ToList();
                if (t.IsArray) { var arr = Array.CreateInstance(et, items.Count); for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i); return arr; }
                var list = (IList)Activator.CreateInstance(t);
                foreach (var item in items) list.Add(item);
                return list;
            }
            if (typeof(Object).IsAssignableFrom(t)) return ctx == null ? null : DataAssets.Ref(t, n, ctx, hint);
            object obj = New(t);
            if (n is JsonObject o) Fill(obj, o, ctx);
            return obj;
        }

        public static JsonNode Write(Type t, object v, bool top = false)
        {
            if (t == typeof(string)) return JsonValue.Create((string)v ?? "");
            if (t.IsEnum) return JsonValue.Create(Convert.ToInt64(v));
            if (t.IsPrimitive || t == typeof(decimal)) return JsonSerializer.SerializeToNode(v, t);
            if (ElementType(t) is Type et)
            {
                var arr = new JsonArray();
                if (v != null) foreach (var item in (IEnumerable)v) arr.Add(Write(et, item));
                return arr;
            }
            if (typeof(Object).IsAssignableFrom(t) || (!top && !IsSerializableType(t)) || t.IsInterface || t.IsAbstract && !top) return null;
            var o = new JsonObject();
            if (v == null) return o;
            foreach (var f in Fields(v.GetType()))
                if (Write(f.FieldType, f.GetValue(v)) is JsonNode node) o[f.Name] = node;
            return o;
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Serial.Write writes any value passed in, so an array, list, string or number comes out
        /// as that JSON value. Unity's JsonUtility does not support these types at the top level
        /// and writes only objects.
        /// </summary>
        public static string ToJson(object obj) => obj == null ? "" : Serial.Write(obj.GetType(), obj, true).ToJsonString();
        /// <summary>
        /// When T is a UnityEngine.Object, this returns null, because Read gives null for engine
        /// objects when no context is passed. Unity's FromJson throws for MonoBehaviour and
        /// ScriptableObject types instead.
        /// </summary>
        public static T FromJson<T>(string json) => (T)Serial.Read(typeof(T), JsonNode.Parse(json), null, null);
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));

        static Object Load(string path, Type type)
        {
            string full = Path.Combine(AssetPaths.Root, "Resources", path), dir = Path.GetDirectoryName(full), leaf = Path.GetFileName(full);
            string[] files = Directory.Exists(dir) ? Directory.GetFiles(dir, leaf + ".*").Where(f => !f.EndsWith(".meta")).OrderBy(f => f).ToArray() : new string[0];
            if (files.Length == 0) return null;
            if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject) || typeof(ScriptableObject).IsAssignableFrom(type))
                return File.Exists(full + ".json") ? DataAssets.LoadFile(type, full + ".json", "Resources/" + path, leaf) : null;
            if (type == typeof(Sprite)) return DataAssets.Placeholder(typeof(Sprite), leaf);
            // Every other requested type reads the first matching file as a TextAsset. Load<T> for
            // a type such as Texture2D therefore yields null through the as cast, and the untyped
            // Load returns a prefab's JSON as text; Unity would return the actual asset in both
            // cases.
            return DataAssets.Text(files[0], files[0]);
        }
    }

    public static class DataAssets
    {
        static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();
        static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();
        static string Dir => Path.Combine(AssetPaths.Root, "Data");

        public static T Load<T>(string name) where T : Object => (T)Load(typeof(T), name);

        public static Object Load(Type type, string name)
        {
            if (type == typeof(TextAsset))
            {
                string file = Path.Combine(Dir, name);
                return Text(File.Exists(file) || Path.HasExtension(name) ? file : file + ".txt", "Data/" + name);
            }
            if (!typeof(ScriptableObject).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
                return Placeholder(type, name);
            return LoadFile(type, Path.Combine(Dir, name + ".json"), "Data/" + name, name);
        }

        internal static Object LoadFile(Type type, string file, string key, string name)
        {
            if (!_cache.TryGetValue(key, out Object obj))
            {
                if (!File.Exists(file)) throw new FileNotFoundException("Data asset not found: " + file);
                var spec = JsonNode.Parse(File.ReadAllText(file)) as JsonObject ?? throw new InvalidDataException("Data asset is not a JSON object: " + file);
                obj = Entry(type, spec, name, new SerialContext(), key);
            }
            return As(obj, type);
        }

        internal static Object Placeholder(Type type, string name)
        {
            string key = type.Name + ":" + name;
            if (!_cache.TryGetValue(key, out Object obj))
            {
                obj = (Object)Serial.New(type);
                obj.name = name;
                if (obj is Material material) material.shader = Shader.Find(name); // a material is named after its shader
                _cache[key] = obj;
            }
            return obj;
        }

        internal static TextAsset Text(string file, string key)
        {
            if (_cache.TryGetValue(key, out Object obj)) return (TextAsset)obj;
            if (!File.Exists(file)) throw new FileNotFoundException("Text asset not found: " + file);
            var asset = new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) };
            _cache[key] = asset;
            return asset;
        }

        // A reference in a data asset: a name (another asset, a prefab file, a placeholder), "./path" or "." (inside the
        // prefab being built), or an object spec (an inline prefab: a child of the prefab being built, else a prefab of its own).
        internal static Object Ref(Type type, JsonNode n, SerialContext ctx, string hint)
        {
            if (n is JsonObject spec) return Entry(type, spec, hint, ctx, null);
            string s = n.GetValue<string>();
            if (ctx.Owner != null && (s == "." || s.StartsWith("./")))
            {
                Transform t = s == "." ? ctx.Owner.transform : ctx.Owner.transform.Find(s.Substring(2)) ?? throw new InvalidDataException("No child " + s + " in " + ctx.Owner.name);
                return type == typeof(GameObject) ? t.gameObject : t.gameObject.GetComponent(type) ?? t.gameObject.AddComponent(type);
            }
            return Load(type, s);
        }

        static Object Entry(Type type, JsonObject spec, string hint, SerialContext ctx, string cacheKey)
        {
            Type t = spec["$type"] is JsonNode tn ? Resolve(tn.GetValue<string>()) : type;
            string name = spec["name"]?.GetValue<string>() ?? hint ?? t.Name;
            if (typeof(ScriptableObject).IsAssignableFrom(t))
            {
                var so = ScriptableObject.CreateInstance(t);
                so.name = name;
                if (cacheKey != null) _cache[cacheKey] = so;
                Serial.Fill(so, spec, new SerialContext());
                return so;
            }
            var go = GameObject.CreatePrefab(name);
            if (ctx.Owner != null) go.transform.SetParent(ctx.Owner.transform, false);
            if (cacheKey != null) _cache[cacheKey] = go;
            var inner = new SerialContext { Owner = go };
            foreach (var c in spec["components"] as JsonArray ?? new JsonArray()) GetOrAdd(go, Resolve(c.GetValue<string>()));
            foreach (var child in spec["children"] as JsonArray ?? new JsonArray()) Entry(typeof(GameObject), (JsonObject)child, "child", inner, null);
            if (t == typeof(GameObject)) return go;
            var comp = GetOrAdd(go, t);
            if (cacheKey != null) _cache[cacheKey] = comp;
            Serial.Fill(comp, spec, inner);
            return comp;
        }

        static Component GetOrAdd(GameObject go, Type t) => go.GetComponent(t) ?? go.AddComponent(t);

        static Object As(Object o, Type type) => type.IsInstanceOfType(o) ? o
            : type == typeof(GameObject) && o is Component c ? c.gameObject
            : typeof(Component).IsAssignableFrom(type) ? (o as GameObject ?? (o as Component)?.gameObject)?.GetComponent(type)
            : throw new InvalidCastException(o.name + " is " + o.GetType().Name + ", not " + type.Name);

        static Type Resolve(string name)
        {
            if (_types.TryGetValue(name, out Type t)) return t;
            t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null); } })
                .Where(x => x.FullName == name || x.Name == name).OrderBy(x => x.FullName == name ? 0 : typeof(Object).IsAssignableFrom(x) ? 1 : 2).FirstOrDefault()
                ?? throw new InvalidDataException("Unknown type in data asset: " + name);
            return _types[name] = t;
        }
    }
}
