// Stand-in-only frame loop for the Unity stand-in (engine not available here; Unity has no such class):
// runs frames, lifecycle messages, coroutines, 2D triggers, scene loads and delayed service answers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal enum Phase { None, Start, Fixed, Update, Coroutines, EndOfFrame }

        /// <summary>
        /// Every frame advances game time by exactly this step, and each frame runs exactly one
        /// fixed step. In Unity, frame time varies and a frame may run zero or several fixed steps.
        /// </summary>
        public const float FrameTime = 0.02f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        private static readonly List<Tuple<Action, double, int>> posts = new List<Tuple<Action, double, int>>();
        private static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        private static readonly Dictionary<(Collider2D, Collider2D), (int, int)> touching = new Dictionary<(Collider2D, Collider2D), (int, int)>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static int frameCount, suspend, loadedLevel = -1;
        internal static string loadedLevelName = "";
        internal static double gameTime;
        internal static Phase phase;
        internal static bool cancelNow;
        private static bool cancelPending;
        private static int pendingScene = -1;

        /// <summary>Raised once a frame after Update, with Time.deltaTime (for tween stand-ins).</summary>
        public static event Action<float> Tick;

        public static bool QuitRequested { get; internal set; }

        /// <summary>Live root objects (for `show`).</summary>
        public static IEnumerable<GameObject> RootObjects { get { return objects.Where(g => !g.destroyed && g.transform.parent == null).ToArray(); } }

        /// <summary>Scenes: index = order of registration.</summary>
        public static void RegisterScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }

        internal static int SceneCount { get { return scenes.Count; } }
        internal static int SceneIndex(string name) { return scenes.FindIndex(s => s.Key == name); }

        internal static void RequestLoad(int index)
        {
            if (index < 0 || index >= scenes.Count) { Debug.LogError("Scene " + index + " couldn't be loaded because it has not been added to the build settings."); return; }
            pendingScene = index;
        }

        /// <summary>Input.GetButtonDown("Cancel") is true during the next frame.</summary>
        public static void PressCancel() { cancelPending = true; }

        /// <summary>Runs action on a later frame, once delaySeconds of game time have passed (0 = next frame), in the Update phase.</summary>
        public static void Post(Action action, float delaySeconds = 0f) { posts.Add(Tuple.Create(action, gameTime + delaySeconds, frameCount + 1)); }

        /// <summary>Runs frames until that much game time has passed.</summary>
        public static void Run(float seconds)
        {
            for (int n = (int)Math.Ceiling(seconds / FrameTime - 1e-4); n > 0; n--) Frame();
        }

        /// <summary>Pending Starts, fixed step (triggers, WaitForFixedUpdate), Update, posts, coroutines, Tick,
        /// end of frame (WaitForEndOfFrame, Destroys, scene load).</summary>
        public static void Frame()
        {
            if (pendingScene >= 0) LoadPendingScene();
            frameCount++;
            gameTime += FrameTime;
            cancelNow = cancelPending;
            cancelPending = false;

            phase = Phase.Start;
            for (bool any = true; any;)
            {
                any = false;
                foreach (var mb in behaviours.ToArray())
                    if (!mb.started && mb.awoken && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy)
                    {
                        mb.started = any = true;
                        if (Call(mb, "Start") is IEnumerator routine) mb.StartCoroutine(routine);
                    }
            }

            phase = Phase.Fixed;
            CheckTriggers();
            RunCoroutines(Phase.Fixed);

            phase = Phase.Update;
            foreach (var mb in behaviours.ToArray())
                if (mb.started && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "Update");
            foreach (var p in posts.Where(p => p.Item3 <= frameCount && p.Item2 <= gameTime + 1e-6).ToArray())
            {
                posts.Remove(p);
                Guard(p.Item1);
            }

            phase = Phase.Coroutines;
            RunCoroutines(Phase.Coroutines);
            if (Tick != null) foreach (Action<float> t in Tick.GetInvocationList()) Guard(() => t(FrameTime));

            phase = Phase.EndOfFrame;
            RunCoroutines(Phase.EndOfFrame);
            for (KeyValuePair<Object, double> d; (d = destroys.FirstOrDefault(x => x.Value <= gameTime + 1e-6)).Key is object;)
            {
                destroys.Remove(d);
                DestroyNow(d.Key);
            }
            if (pendingScene >= 0) LoadPendingScene();
            cancelNow = false;
            phase = Phase.None;
            behaviours.RemoveAll(b => b.destroyed);
            objects.RemoveAll(g => g.destroyed);
        }

        /// <summary>Destroys every object, drops scenes, posts, Tick subscribers, PlayerPrefs' cache and loaded assets; time back to 0.</summary>
        public static void Reset()
        {
            foreach (var g in RootObjects) DestroyNow(g);
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); destroys.Clear(); posts.Clear(); scenes.Clear(); touching.Clear();
            Tick = null;
            pendingScene = loadedLevel = -1;
            loadedLevelName = "";
            PlayerPrefs.ClearCache();
            Resources.ClearCache();
            QuitRequested = cancelNow = cancelPending = false;
            gameTime = 0;
            frameCount = 0;
            phase = Phase.None;
        }

        private static void LoadPendingScene()
        {
            int index = pendingScene;
            pendingScene = -1;
            foreach (var g in RootObjects) if (!g.dontDestroyOnLoad) DestroyNow(g);
            behaviours.RemoveAll(b => b.destroyed);
            objects.RemoveAll(g => g.destroyed);
            loadedLevel = index;
            loadedLevelName = scenes[index].Key;
            Guard(scenes[index].Value);
        }

        private static void Disable(MonoBehaviour mb)
        {
            if (!mb.onEnableCalled) return;
            mb.onEnableCalled = false;
            Call(mb, "OnDisable");
        }

        private static void RunCoroutines(Phase p)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.running && c.owner == null) c.Stop();
                if (c.running && c.phase == p && c.Ready) c.Step();
            }
            coroutines.RemoveAll(c => !c.running);
        }

        private static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        /// <summary>Calls a lifecycle message by name (private ones and those of base types too); exceptions are logged.</summary>
        internal static object Call(MonoBehaviour mb, string name, params object[] args)
        {
            var key = (mb.GetType(), name, args.Length);
            MethodInfo m;
            lock (methods)
                if (!methods.TryGetValue(key, out m))
                {
                    for (var t = mb.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                        m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                            .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
                    methods[key] = m;
                }
            if (m == null) return null;
            try { return m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        /// <summary>Brings the components' Awake/OnEnable/OnDisable state in line with the object's activity.</summary>
        internal static void Refresh(GameObject g, bool deep)
        {
            if (suspend > 0 || g.isAsset || g.destroyed) return;
            bool active = g.activeInHierarchy;
            if (g.wasActive && !active) foreach (var c in g.components.OfType<Collider2D>()) c.generation++;
            g.wasActive = active;
            foreach (var mb in g.components.OfType<MonoBehaviour>().ToArray())
            {
                if (mb.destroyed) continue;
                if (g.activeInHierarchy)
                {
                    if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
                    if (mb.enabled && !mb.onEnableCalled && g.activeInHierarchy && !mb.destroyed) { mb.onEnableCalled = true; Call(mb, "OnEnable"); }
                    else if (!mb.enabled) Disable(mb);
                }
                else
                {
                    Disable(mb);
                    if (!active) mb.StopAllCoroutines();
                }
            }
            if (deep) foreach (var child in g.transform.children.ToArray()) Refresh(child.gameObject, true);
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (!(obj is null)) destroys.Add(new KeyValuePair<Object, double>(obj, gameTime + t));
        }

        /// <summary>OnDisable then OnDestroy (for awoken ones) over the whole hierarchy; then the objects read as null.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
            if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    Disable(mb);
                    if (mb.awoken) Call(mb, "OnDestroy");
                }
                if (c is Collider2D col) col.generation++;
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            if (!(obj is GameObject g)) { obj.destroyed = true; return; }
            if (g.isAsset) { Debug.LogError("Destroying assets is not permitted to avoid data loss."); return; }
            var all = new List<GameObject>();
            Subtree(g, all);
            foreach (var mb in all.SelectMany(x => x.components.OfType<MonoBehaviour>()).ToArray())
                Disable(mb);
            foreach (var mb in all.SelectMany(x => x.components.OfType<MonoBehaviour>()).ToArray())
                if (mb.awoken && !mb.destroyed) Call(mb, "OnDestroy");
            foreach (var x in all)
            {
                foreach (var comp in x.components) { comp.destroyed = true; if (comp is Collider2D cc) cc.generation++; }
                x.destroyed = true;
            }
            g.transform.Attach(null);
        }

        private static void Subtree(GameObject g, List<GameObject> all)
        {
            all.Add(g);
            foreach (var child in g.transform.children) Subtree(child.gameObject, all);
        }

        /// <summary>Enter once when two enabled box colliders on active objects start to overlap (touching is not
        /// overlapping); Exit when that ends or one is disabled, deactivated or destroyed.</summary>
        private static void CheckTriggers()
        {
            // Only BoxCollider2D takes part here, so other 2D collider shapes never trigger. No
            // Rigidbody2D is needed on either object, whereas Unity needs one for trigger
            // messages.
            var boxes = new List<(Collider2D c, Vector2 min, Vector2 max)>();
            foreach (var g in objects.ToArray())
                if (g.activeInHierarchy)
                    foreach (var col in g.components.OfType<BoxCollider2D>())
                        if (col.enabled && !col.destroyed)
                        {
                            var center = g.transform.position;
                            var s = g.transform.lossyScale;
                            var half = new Vector2(Math.Abs(col.size.x * s.x), Math.Abs(col.size.y * s.y)) / 2f;
                            boxes.Add((col, (Vector2)center - half, (Vector2)center + half));
                        }
            const float eps = 1e-3f;
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    var a = boxes[i]; var b = boxes[j];
                    // The box is centred on the transform's position and sized by lossyScale
                    // alone, so collider offset and rotation are not used. Edges overlapping by
                    // less than 0.001 do not count.
                    if (a.min.x < b.max.x - eps && b.min.x < a.max.x - eps && a.min.y < b.max.y - eps && b.min.y < a.max.y - eps)
                        now.Add(a.c.serial < b.c.serial ? (a.c, b.c) : (b.c, a.c));
                }
            foreach (var kv in touching.ToArray())
            {
                var (a, b) = kv.Key;
                if (now.Contains(kv.Key) && kv.Value == (a.generation, b.generation)) continue;
                touching.Remove(kv.Key);
                SendTrigger(a, b, "OnTriggerExit2D");
                SendTrigger(b, a, "OnTriggerExit2D");
            }
            foreach (var key in now)
            {
                if (touching.ContainsKey(key)) continue;
                var (a, b) = key;
                touching[key] = (a.generation, b.generation);
                SendTrigger(a, b, "OnTriggerEnter2D");
                SendTrigger(b, a, "OnTriggerEnter2D");
            }
        }

        private static void SendTrigger(Collider2D self, Collider2D other, string message)
        {
            if (self.destroyed) return;
            foreach (var mb in self.gameObject.components.OfType<MonoBehaviour>().ToArray())
                if (!mb.destroyed) Call(mb, message, other);
        }
    }
}
