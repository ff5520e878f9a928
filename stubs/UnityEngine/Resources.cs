// Stand-in for Unity's UnityEngine.Resources (engine not available here): assets are JSON files under
// <bin>/Resources/<path>.json naming the type they build and its serialized field values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        internal static void ClearCache() { cache.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        /// <summary>Cached per path. A Sprite or Texture2D with no file is a blank placeholder named after the
        /// path's last part.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (!cache.TryGetValue(path, out var asset))
            {
                var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
                if (File.Exists(file))
                {
                    using (var doc = JsonDocument.Parse(File.ReadAllText(file)))
                        asset = Build(path, doc.RootElement);
                }
                else if (IsArt(systemTypeInstance))
                {
                    // Unity's Resources.Load returns null when nothing is found at the path, but
                    // this stub makes up a sprite or texture, so a missing art file never shows up
                    // as null here.
                    asset = Placeholder(path, systemTypeInstance);
                }
                if (asset == null) return null;
                cache[path] = asset;
            }
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        private static bool IsArt(Type t) { return t == typeof(Sprite) || t == typeof(Texture2D); }

        private static Object Placeholder(string path, Type type)
        {
            var name = path.Substring(path.LastIndexOf('/') + 1);
            var tex = new Texture2D(4, 4) { name = name };
            if (type == typeof(Texture2D)) return tex;
            var sprite = Sprite.Create(tex, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f), 100f);
            sprite.name = name;
            return sprite;
        }

        private static Object Build(string path, JsonElement root)
        {
            var typeName = root.GetProperty("type").GetString();
            var name = path.Substring(path.LastIndexOf('/') + 1);
            if (typeName == "GameObject")
            {
                var fields = new List<KeyValuePair<object, JsonElement>>();
                var prefab = BuildObject(root, null, fields);
                cache[path] = prefab;
                foreach (var f in fields) ApplyFields(f.Key, f.Value, prefab);
                return prefab;
            }
            var type = FindType(typeName);
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            cache[path] = asset;
            if (root.TryGetProperty("fields", out var values)) ApplyFields(asset, values, null);
            return asset;
        }

        /// <summary>First pass: objects and components; field values wait until the whole prefab exists.</summary>
        private static GameObject BuildObject(JsonElement e, Transform parent, List<KeyValuePair<object, JsonElement>> fields)
        {
            var g = new GameObject(e.TryGetProperty("name", out var n) ? n.GetString() : "GameObject", true);
            if (parent != null) g.transform.Attach(parent);
            if (e.TryGetProperty("layer", out var layer)) g.layer = layer.GetInt32();
            if (e.TryGetProperty("components", out var comps))
                foreach (var ce in comps.EnumerateArray())
                {
                    var type = FindType(ce.GetProperty("type").GetString());
                    var c = g.GetComponent(type) ?? g.AddComponent(type);
                    if (ce.TryGetProperty("fields", out var fe)) fields.Add(new KeyValuePair<object, JsonElement>(c, fe));
                }
            if (e.TryGetProperty("children", out var children))
                foreach (var ch in children.EnumerateArray()) BuildObject(ch, g.transform, fields);
            return g;
        }

        internal static Type FindType(string name)
        {
            foreach (var candidate in new[] { name, "UnityEngine." + name, "UnityEngine.UI." + name })
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    var t = asm.GetType(candidate);
                    if (t != null) return t;
                }
            throw new InvalidOperationException("Resources: unknown type " + name);
        }

        /// <summary>Sets fields (private ones and base types' too), or else settable properties, by name.</summary>
        private static void ApplyFields(object target, JsonElement values, GameObject prefab)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (var p in values.EnumerateObject())
            {
                FieldInfo field = null;
                for (var t = target.GetType(); field == null && t != null; t = t.BaseType) field = t.GetField(p.Name, flags);
                if (field != null) { field.SetValue(target, Convert(p.Value, field.FieldType, prefab)); continue; }
                var prop = target.GetType().GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public);
                if (prop == null || !prop.CanWrite) throw new InvalidOperationException("Resources: " + target.GetType().Name + " has no field " + p.Name);
                prop.SetValue(target, Convert(p.Value, prop.PropertyType, prefab));
            }
        }

        /// <summary>A UnityEngine.Object is given by its resource path; inside a prefab "." is its root (the
        /// component of the field's type is taken from a GameObject).</summary>
        private static object Convert(JsonElement v, Type t, GameObject prefab)
        {
            if (t == typeof(string)) return v.GetString();
            if (t == typeof(bool)) return v.GetBoolean();
            if (t.IsEnum) return Enum.Parse(t, v.GetString(), true);
            if (t.IsPrimitive) return System.Convert.ChangeType(v.GetDouble(), t);
            if (typeof(Object).IsAssignableFrom(t))
            {
                var path = v.GetString();
                var o = prefab != null && path == "." ? prefab : Load(path, IsArt(t) ? t : typeof(Object));
                if (o is GameObject g && !t.IsInstanceOfType(g)) return g.GetComponent(t);
                return o;
            }
            if (v.ValueKind == JsonValueKind.Array)
            {
                var items = v.EnumerateArray().ToArray();
                if (t.IsArray)
                {
                    var a = Array.CreateInstance(t.GetElementType(), items.Length);
                    for (int i = 0; i < items.Length; i++) a.SetValue(Convert(items[i], t.GetElementType(), prefab), i);
                    return a;
                }
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                {
                    var list = (IList)Activator.CreateInstance(t);
                    foreach (var item in items) list.Add(Convert(item, t.GetGenericArguments()[0], prefab));
                    return list;
                }
                var f = items.Select(x => x.GetSingle()).ToArray();
                float At(int i) { return i < f.Length ? f[i] : 0f; }
                if (t == typeof(Vector2)) return new Vector2(At(0), At(1));
                if (t == typeof(Vector3)) return new Vector3(At(0), At(1), At(2));
            }
            if (v.ValueKind == JsonValueKind.Object)
            {
                var obj = t.IsValueType ? Activator.CreateInstance(t) : Activator.CreateInstance(t, true);
                ApplyFields(obj, v, prefab);
                return obj;
            }
            throw new InvalidOperationException("Resources: can't read " + v.GetRawText() + " as " + t.Name);
        }
    }
}
