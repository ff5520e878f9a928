// Stand-in for Unity's UnityEngine.Object, ScriptableObject, Component, Behaviour and the inspector attributes (engine not available here).
#pragma warning disable SYSLIB0050 // [Serializable]/[NonSerialized] flags mark what Unity would copy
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
        [NonSerialized] internal bool destroyed;
        [NonSerialized] private string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }
        public override bool Equals(object o) { return ReferenceEquals(this, o) || (o is null && destroyed); }
        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        /// <summary>Takes effect at the end of the frame (after t seconds when given).</summary>
        public static void Destroy(Object obj, float t = 0f) { EngineLoop.ScheduleDestroy(obj, t); }
        public static void DestroyObject(Object obj) { Destroy(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // The stub marks the root of whatever object it is given, unlike Unity, which keeps
            // only root objects (or components on them) and warns for any other.
            if (go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in EngineLoop.objects.ToArray())
                if (go && go.activeInHierarchy)
                    foreach (var c in go.components)
                        if (c is T t && c) return t;
            return null;
        }

        public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, position, rotation); }

        /// <summary>Instantiate (of a GameObject or a component): copies the hierarchy with its components' fields, remapping inner references.</summary>
        private static class Cloner
        {
            private static readonly Dictionary<(Type, Type), FieldInfo[]> fieldCache = new Dictionary<(Type, Type), FieldInfo[]>();

            internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
            {
                if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
                var srcGo = original as GameObject ?? ((Component)original).gameObject;
                var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
                EngineLoop.suspend++;
                GameObject root;
                try
                {
                    var pairs = new List<KeyValuePair<Component, Component>>();
                    root = CloneTree(srcGo, null, map, pairs);
                    foreach (var p in pairs) CopyFields(p.Key, p.Value, typeof(Component), map);
                    root.name = srcGo.name + "(Clone)";
                    if (position.HasValue) root.transform.localPosition = position.Value;
                    if (rotation.HasValue) root.transform.localRotation = rotation.Value;
                }
                finally { EngineLoop.suspend--; }
                EngineLoop.Refresh(root, true);
                return (Object)map[original];
            }

            private static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
            {
                var g = new GameObject(src.name, false);
                g.activeSelf0 = src.activeSelf;
                g.layer = src.layer;
                map[src] = g;
                if (src.transform is RectTransform) g.AddComponent(typeof(RectTransform));
                if (parent != null) g.transform.Attach(parent);
                foreach (var c in src.components)
                {
                    var nc = c is Transform ? g.transform : g.AddNew(c.GetType());
                    map[c] = nc;
                    pairs.Add(new KeyValuePair<Component, Component>(c, nc));
                }
                foreach (var child in src.transform.children.ToArray()) CloneTree(child.gameObject, g.transform, map, pairs);
                return g;
            }

            internal static FieldInfo[] Fields(Type type, Type stop)
            {
                lock (fieldCache)
                {
                    if (fieldCache.TryGetValue((type, stop), out var f)) return f;
                    var list = new List<FieldInfo>();
                    // Private fields are copied here even without [SerializeField], unlike Unity,
                    // which copies only public or [SerializeField] fields and leaves the rest at
                    // the fresh object's initial values.
                    for (var t = type; t != null && t != stop && t != typeof(object); t = t.BaseType)
                        list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                            .Where(x => !x.IsNotSerialized && !x.IsInitOnly));
                    return fieldCache[(type, stop)] = list.ToArray();
                }
            }

            private static void CopyFields(object src, object dst, Type stop, Dictionary<object, object> map)
            {
                foreach (var f in Fields(src.GetType(), stop))
                {
                    var v = f.GetValue(src);
                    if (Copyable(f.FieldType, v)) f.SetValue(dst, CopyValue(v, map));
                }
            }

            /// <summary>What Unity would serialize: values, engine objects, arrays, lists and [Serializable] classes.
            /// Other references (delegates, services, dictionaries) keep the fresh object's own initial value.</summary>
            private static bool Copyable(Type declared, object v)
            {
                var t = v?.GetType() ?? declared;
                if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsArray) return true;
                if (typeof(Delegate).IsAssignableFrom(t)) return false;
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return true;
                return (t.Attributes & TypeAttributes.Serializable) != 0 && !typeof(IDictionary).IsAssignableFrom(t) && !t.IsInterface;
            }

            private static object CopyValue(object v, Dictionary<object, object> map)
            {
                if (v == null || v is string || v.GetType().IsValueType) return v;
                if (map.TryGetValue(v, out var mapped)) return mapped;
                if (v is Object) return v;
                if (v is Delegate d)
                {
                    var parts = d.GetInvocationList().Select(x => x.Target != null && map.TryGetValue(x.Target, out var nt)
                        ? Delegate.CreateDelegate(x.GetType(), nt, x.Method) : x);
                    return Delegate.Combine(parts.ToArray());
                }
                if (v is Array a)
                {
                    var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    map[v] = na;
                    for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                    return na;
                }
                if (v is IList l && v.GetType().IsGenericType)
                {
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    map[v] = nl;
                    foreach (var e in l) nl.Add(CopyValue(e, map));
                    return nl;
                }
                if ((v.GetType().Attributes & TypeAttributes.Serializable) == 0 || v is IDictionary) return v;
                var copy = RuntimeHelpers.GetUninitializedObject(v.GetType());
                // Shared and cyclic references to one [Serializable] instance stay shared in the
                // copy here, and the runtime type is kept, unlike Unity, which serializes such
                // classes inline by their declared type, so each field gets its own copy.
                map[v] = copy;
                foreach (var f in Fields(v.GetType(), null)) f.SetValue(copy, CopyValue(f.GetValue(v), map));
                return copy;
            }
        }
    }

    public class ScriptableObject : Object { }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    /// <summary>
    /// The bounds are dropped in this stub, unlike Unity, which keeps them in the attribute's min
    /// and max fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    /// <summary>AddComponent adds the named components first when the object lacks them.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type type;
        public RequireComponent(Type requiredComponent) { type = requiredComponent; }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is Collider2D c && !value) c.generation++;
                if (go != null) EngineLoop.Refresh(go, false);
            }
        }
    }
}
