// Stand-in for the Unity player's main loop (not Unity's code): scenes, frames, lifecycle calls, Invoke, coroutines, Destroy, Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs the game without a player: Step advances one fixed frame, calling Start, the per-frame
    /// methods, due Invokes and coroutines, then carrying out due destroys, a requested quit and a
    /// requested scene load, in that order. Scenes are registered builder actions; LoadScene
    /// destroys unkept root objects, runs the builder, then wakes the new roots. Lifecycle methods
    /// are looked up by reflection per type and name and cached, and an exception they throw is
    /// written through Out instead of propagating. Reset clears all this state between runs.
    /// </summary>
    public static class Engine
    {
        /// <summary>
        /// Every frame lasts exactly this times Time.timeScale, whereas Unity measures each frame's
        /// real time.
        /// </summary>
        public const float FrameTime = 1f / 60f;
        public static string ActiveScene { get; private set; }
        public static bool QuitRequested;

        static readonly object outLock = new object();
        static Action<string> sink = Console.WriteLine;
        static readonly Action<string> write = s => { lock (outLock) sink?.Invoke(s); };
        /// <summary>Every console line goes through here; setting it replaces the sink, calls are serialised.</summary>
        public static Action<string> Out { get => write; set { if (value != write) lock (outLock) sink = value; } }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static bool assetMode;
        internal static int building;
        internal static double now;
        static int frame;
        static bool quitDone;
        static string pendingScene;
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<(Object obj, double due)> destroys = new List<(Object, double)>();
        static readonly List<Inv> invokes = new List<Inv>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        class Inv { public MonoBehaviour b; public string m; public double due; public float rate; public bool gone; }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;
        public static void LoadFirst(string name) => LoadScene(name);
        internal static void RequestScene(string name) => pendingScene = name;
        public static void BeginAssets() => assetMode = true;
        public static void EndAssets() => assetMode = false;
        public static IEnumerable<GameObject> Objects() => objects.FindAll(g => !g.destroyed);

        public static void Reset()
        {
            Quit();
            foreach (var g in objects.ToArray()) if (g.tr.parentT is null) DestroyNow(g);
            objects.Clear(); scenes.Clear(); destroys.Clear(); invokes.Clear(); coroutines.Clear();
            Resources.registry.Clear();
            ActiveScene = pendingScene = null;
            QuitRequested = quitDone = assetMode = false;
            building = 0; frame = 0; now = 0;
            Time.time = 0; Time.timeScale = 1; Time.deltaTime = FrameTime;
            Input.Clear();
            PlayerPrefs.FilePath = null;
            Application.streamingAssetsPath = null;
            UnityEngine.EventSystems.EventSystem.current = null;
            Random.rng = new System.Random(1);
        }

        /// <summary>Calls OnApplicationQuit on every live component once (Application.Quit does it at the end of the frame).</summary>
        public static void Quit()
        {
            if (quitDone) return;
            quitDone = true;
            foreach (var b in Behaviours(false)) if (b.awoken) Call(b, "OnApplicationQuit");
        }

        public static void Step()
        {
            float dt = FrameTime * Time.timeScale;
            frame++;
            now += dt;
            Time.time = (float)now;
            Time.deltaTime = dt;
            Input.NextFrame();
            var all = Behaviours(true);
            foreach (var b in all) if (b.awoken && !b.started && b.isActiveAndEnabled) { b.started = true; Call(b, "Start"); }
            Phase(all, "Update");
            // FixedUpdate runs once a frame, after Update, unlike Unity, which runs it zero or
            // more times at its own fixed step before Update.
            if (dt > 0) Phase(all, "FixedUpdate");
            Phase(all, "LateUpdate");
            RunInvokes();
            // Coroutines resume after LateUpdate and Invokes here; Unity resumes one that yielded
            // null after Update, before LateUpdate.
            RunCoroutines();
            foreach (var d in destroys.ToArray())
                if (d.due <= now + 1e-6) { destroys.Remove(d); DestroyNow(d.obj); }
            if (QuitRequested) Quit();
            if (pendingScene != null) { string s = pendingScene; pendingScene = null; LoadScene(s); }
        }

        // One list of behaviours a frame; per phase, which types have the method (most have none).
        static readonly Dictionary<string, Dictionary<Type, MethodInfo>> phaseMethods = new Dictionary<string, Dictionary<Type, MethodInfo>>();
        static void Phase(List<MonoBehaviour> all, string m)
        {
            if (!phaseMethods.TryGetValue(m, out var byType)) phaseMethods[m] = byType = new Dictionary<Type, MethodInfo>();
            foreach (var b in all)
            {
                Type t = b.GetType();
                if (!byType.TryGetValue(t, out var mi)) byType[t] = mi = Find(t, m);
                if (mi != null && b.started && b.isActiveAndEnabled) Call(b, m);
            }
        }

        static List<MonoBehaviour> Behaviours(bool activeOnly)
        {
            var l = new List<MonoBehaviour>();
            foreach (var g in objects.ToArray())
                if (!g.destroyed && (!activeOnly || g.activeInHierarchy))
                    foreach (var c in g.comps) if (c is MonoBehaviour b && !b.destroyed) l.Add(b);
            return l;
        }

        static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out var build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (var g in objects.ToArray()) if (!g.destroyed && g.tr.parentT is null && !g.kept) DestroyNow(g);
            ActiveScene = name;
            Out("scene: " + name);
            building++;
            try { build(); }
            catch (Exception e) { LogException(e); }
            finally { building--; }
            foreach (var g in objects.ToArray()) if (!g.destroyed && g.tr.parentT is null && g.activeInHierarchy) AwakeTree(g);
        }

        // ---- lifecycle ----
        internal static void Awake(MonoBehaviour b)
        {
            if (b.awoken) return;
            b.awoken = true;
            Call(b, "Awake");
        }

        internal static void AwakeTree(GameObject g)
        {
            if (g.asset || building > 0 || g.destroyed || !g.activeInHierarchy) return;
            foreach (var c in g.comps.ToArray()) if (c is MonoBehaviour b && !b.destroyed) Awake(b);
            foreach (var k in g.tr.kids.ToArray()) AwakeTree(k.gameObject);
        }

        static MethodInfo Find(Type t, string m)
        {
            if (methods.TryGetValue((t, m), out var mi)) return mi;
            for (Type x = t; mi == null && x != null && x != typeof(MonoBehaviour); x = x.BaseType)
                mi = x.GetMethod(m, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return methods[(t, m)] = mi;
        }

        static void Call(MonoBehaviour b, string m)
        {
            var mi = Find(b.GetType(), m);
            if (mi == null) return;
            try { mi.Invoke(b, null); }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
            catch (Exception e) { LogException(e); }
        }

        internal static void LogException(Exception e) => Out("error: " + e);

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour b, string m, float time, float rate)
        {
            if (Find(b.GetType(), m) == null) { Debug.LogError("Trying to Invoke method: " + b.GetType().Name + "." + m + " couldn't be called."); return; }
            invokes.Add(new Inv { b = b, m = m, due = now + time, rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour b, string m)
        {
            foreach (var i in invokes) if (ReferenceEquals(i.b, b) && (m == null || i.m == m)) i.gone = true;
            invokes.RemoveAll(i => i.gone);
        }

        internal static bool IsInvoking(MonoBehaviour b, string m) => invokes.Exists(i => ReferenceEquals(i.b, b) && (m == null || i.m == m));

        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (i.gone) continue;
                if (i.b.destroyed) { i.gone = true; invokes.Remove(i); continue; }
                if (i.due > now + 1e-6) continue;
                if (i.rate < 0) { i.gone = true; invokes.Remove(i); }
                else i.due = i.rate > 0 ? i.due + i.rate : now;
                Call(i.b, i.m);
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator e)
        {
            if (!b.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + b.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { b = b, e = e };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour b, Coroutine c) => coroutines.RemoveAll(x => ReferenceEquals(x.b, b) && (c == null || x == c));

        static void Advance(Coroutine c)
        {
            c.frame = frame;
            bool more;
            try { more = c.e.MoveNext(); }
            catch (Exception ex) { LogException(ex); more = false; }
            if (!more) { coroutines.Remove(c); return; }
            // Only WaitForSeconds delays a coroutine; any other yielded value, a Coroutine
            // included, resumes it next frame, whereas Unity waits for a yielded Coroutine to
            // finish.
            c.wake = c.e.Current is WaitForSeconds w ? now + w.seconds : now;
        }

        static void RunCoroutines()
        {
            foreach (var c in coroutines.ToArray())
            {
                if (!coroutines.Contains(c)) continue;
                if (c.b.destroyed || !c.b.gameObject.activeInHierarchy) { coroutines.Remove(c); continue; }
                if (c.frame < frame && c.wake <= now + 1e-6) Advance(c);
            }
        }

        // ---- Destroy ----
        internal static void ScheduleDestroy(Object o, float t)
        {
            if (o is null || o.destroyed) return;
            destroys.Add((o, now + t));
        }

        static void DestroyNow(Object o)
        {
            if (o is null || o.destroyed) return;
            if (o is GameObject g)
            {
                g.tr.parentT?.kids.Remove(g.tr);
                g.tr.parentT = null;
                DestroyTree(g);
            }
            else if (o is Component c)
            {
                // Destroying a Transform is silently ignored here, where Unity logs an error.
                if (c is Transform) return;
                if (c is MonoBehaviour b && b.awoken) Call(b, "OnDestroy");
                c.destroyed = true;
                c.go.comps.Remove(c);
            }
            else o.destroyed = true;
        }

        static void DestroyTree(GameObject g)
        {
            // No OnDisable precedes OnDestroy, unlike Unity for enabled behaviours.
            foreach (var c in g.comps.ToArray()) if (c is MonoBehaviour b && b.awoken) Call(b, "OnDestroy");
            foreach (var c in g.comps) c.destroyed = true;
            g.destroyed = true;
            objects.Remove(g);
            foreach (var k in g.tr.kids.ToArray()) DestroyTree(k.gameObject);
        }

        // ---- Instantiate ----
        internal static T Instantiate<T>(T original, Transform parent, bool worldStays, Vector3? pos, Quaternion rot) where T : Object
        {
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src is null || src.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            building++;
            GameObject copy;
            try
            {
                copy = CloneTree(src, map);
                copy.name = src.name + "(Clone)";
                foreach (var pair in map)
                    if (pair.Key is Component oc && !(oc is Transform)) CopyFields(oc, (Component)pair.Value, map);
                Transform t = copy.tr, s = src.tr;
                // A given position becomes the local position under the parent, while Unity places
                // it in world space.
                if (pos.HasValue) { t.localPosition = pos.Value; t.localRotation = rot; }
                else if (parent is null || worldStays) { t.localPosition = s.position; t.localRotation = s.rotation; t.localScale = s.lossyScale; }
                if (parent is not null) t.SetParent(parent, worldStays && !pos.HasValue);
            }
            finally { building--; }
            AwakeTree(copy);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject s, Dictionary<Object, Object> map)
        {
            var g = new GameObject(s.name) { tag = s.tag, layer = s.layer, activeFlag = s.activeFlag };
            map[s] = g;
            foreach (var c in s.comps)
            {
                if (c.destroyed) continue;
                if (c is Transform st)
                {
                    var t = st is RectTransform ? g.MakeRect() : g.tr;
                    t.CopyLocal(st);
                    map[st] = t;
                    continue;
                }
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(n);
                map[c] = n;
            }
            foreach (var k in s.tr.kids)
            {
                var kg = CloneTree(k.gameObject, map);
                kg.tr.parentT = g.tr;
                g.tr.kids.Add(kg.tr);
            }
            return g;
        }

        // Field values are copied; references into the copied hierarchy point at the copies; lists, arrays
        // and dictionaries become new containers; other objects keep the copy's own (constructor) value.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour fb) ((Behaviour)to).enabled = fb.enabled;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Every field, private unserialized ones included, is copied, whereas Unity's
                    // Instantiate copies only serialized fields.
                    object v = f.GetValue(from), n = CopyValue(v, map, out bool keep);
                    if (!keep) f.SetValue(to, n);
                }
        }

        static object Remap(object v, Dictionary<Object, Object> map) => v is Object o && map.TryGetValue(o, out var m) ? m : v;

        static object CopyValue(object v, Dictionary<Object, Object> map, out bool keep)
        {
            keep = false;
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object) return Remap(v, map);
            if (v is Events.UnityEvent ue) return ue.CopyWith(o => Remap(o, map));
            if (v is Array a)
            {
                var na = (Array)a.Clone();
                for (int i = 0; i < na.Length; i++) na.SetValue(Remap(na.GetValue(i), map), i);
                return na;
            }
            Type vt = v.GetType();
            if (v is IList l && vt.GetConstructor(Type.EmptyTypes) != null)
            {
                var nl = (IList)Activator.CreateInstance(vt);
                foreach (var x in l) nl.Add(Remap(x, map));
                return nl;
            }
            if (v is IDictionary d && vt.GetConstructor(Type.EmptyTypes) != null)
            {
                var nd = (IDictionary)Activator.CreateInstance(vt);
                foreach (DictionaryEntry x in d) nd[x.Key] = Remap(x.Value, map);
                return nd;
            }
            // A plain object field keeps the copy's constructor value, unlike Unity, which copies
            // a serializable one by value.
            keep = true;
            return null;
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour b;
        internal IEnumerator e;
        internal double wake;
        internal int frame;
    }
}
