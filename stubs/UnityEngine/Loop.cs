// Stand-in for the Unity engine's player loop: the objects of the loaded scenes, activation,
// Start/FixedUpdate/Update/LateUpdate/OnGUI in Unity's order, Invoke, coroutines, delayed
// Destroy and Time. The host steps it one frame at a time with Loop.Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get; internal set; }
    }

    public static class Loop
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(Object obj, float at)> pendingDestroy = new List<(Object, float)>();
        static int building;
        // Exceptions thrown by the game's scripts; Unity logs them and goes on with the frame.
        public static readonly List<Exception> Errors = new List<Exception>();

        static List<GameObject> ordered;
        internal static void Register(GameObject go) { objects.Add(go); ordered = null; }
        internal static void Unregister(GameObject go) { objects.Remove(go); ordered = null; }
        internal static void TreeChanged() => ordered = null;
        internal static int RootIndex(Transform t) => objects.Where(o => o.transform.parent == null).ToList().IndexOf(t.gameObject);

        // Every scene object, roots in creation order, each followed by its children.
        public static IEnumerable<GameObject> AllObjects()
        {
            if (ordered != null) return ordered;
            var list = new List<GameObject>();
            foreach (var go in objects.ToArray())
                if (!go.isAsset && go.transform.parent == null) AddTree(go, list);
            return ordered = list;
        }
        static void AddTree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform c in go.transform.children.ToArray()) AddTree(c.gameObject, list);
        }

        // Marks a host-built object as a prefab asset: never active, cloned by Instantiate.
        public static GameObject MakePrefab(GameObject go)
        {
            go.isAsset = true;
            ordered = null;
            return go;
        }

        // While building, new objects wait; at the end they are awoken together, as a scene load does.
        public static IDisposable Building() { building++; return new EndBuilding(); }
        class EndBuilding : IDisposable
        {
            public void Dispose()
            {
                if (--building == 0)
                    foreach (var go in AllObjects()) Refresh(go, false);
            }
        }

        internal static void RefreshActivation(GameObject go)
        {
            if (building > 0 || go.isAsset || go.destroyed) return;
            Refresh(go, true);
        }
        static void Refresh(GameObject go, bool deep)
        {
            bool active = go.activeInHierarchy;
            foreach (var c in go.components.ToArray())
            {
                if (c.destroyed) continue;
                if (active && c.IsEnabled) c.Activate();
                else
                {
                    if (active && !c.awoken) { c.awoken = true; c.OnAwake(); }
                    c.Deactivate();
                }
                if (go.activeInHierarchy != active) return;
            }
            if (deep)
                foreach (Transform child in go.transform.children.ToArray()) Refresh(child.gameObject, true);
        }

        static IEnumerable<MonoBehaviour> Behaviours() =>
            AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        public static void Frame(float dt)
        {
            Time.unscaledDeltaTime = dt;
            float target = Time.time + dt * Time.timeScale;
            // Fixed steps repeat until fixed time catches up, with no cap on how many run for one
            // long dt, and deltaTime is not clamped either; Unity limits both with
            // Time.maximumDeltaTime. A newly added script also gets no FixedUpdate in its first
            // frame here, while Unity calls Start before its first FixedUpdate.
            while (Time.fixedTime + Time.fixedDeltaTime <= target && Time.fixedDeltaTime > 0)
            {
                Time.deltaTime = Time.fixedDeltaTime;
                Time.fixedTime += Time.fixedDeltaTime;
                Time.time = Time.fixedTime;
                foreach (var mb in Behaviours()) if (Runs(mb) && mb.started) CallMethod(mb, "FixedUpdate", null, false);
                Physics.Step(Time.fixedDeltaTime);
            }
            Time.time = target;
            Time.deltaTime = dt * Time.timeScale;

            foreach (var mb in Behaviours())
                if (Runs(mb) && !mb.started) { mb.started = true; CallMethod(mb, "Start", null, false); }
            foreach (var mb in Behaviours()) if (Runs(mb) && mb.started) CallMethod(mb, "Update", null, false);
            RunInvokes();
            RunRoutines();
            foreach (var go in AllObjects().Where(g => g.activeInHierarchy).ToList())
                foreach (var c in go.components.OfType<IEngineUpdate>().ToList())
                    if (!((Component)c).destroyed) c.EngineUpdate(dt);
            foreach (var mb in Behaviours()) if (Runs(mb) && mb.started) CallMethod(mb, "LateUpdate", null, false);
            // OnGUI runs once per frame here; Unity calls it once for each GUI event, which is at
            // least a layout and a repaint pass per frame.
            foreach (var mb in Behaviours()) if (Runs(mb) && mb.started) CallMethod(mb, "OnGUI", null, false);
            foreach (var d in pendingDestroy.Where(p => p.at <= Time.time).ToList())
            {
                pendingDestroy.Remove(d);
                d.obj.DestroyNow();
            }
            Input.EndFrame();
            SceneManagement.SceneManager.EndFrame();
        }

        static bool Runs(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;

        internal static void ScheduleDestroy(Object obj, float at)
        {
            // A non-MonoBehaviour component whose delay has passed is destroyed at once, while
            // Unity defers every Destroy until after the current update loop; all other objects
            // wait for the end of Frame.
            if (at <= Time.time && obj is Component c && !(c is MonoBehaviour)) { obj.DestroyNow(); return; }
            pendingDestroy.Add((obj, at));
        }

        // Destroys every scene object not kept by DontDestroyOnLoad.
        internal static void UnloadScene()
        {
            foreach (var go in objects.ToArray())
                if (!go.keepOnLoad && !go.isAsset && go.transform.parent == null) go.DestroyNow();
            pendingDestroy.RemoveAll(p => p.obj.destroyed);
        }

        public class Invocation { public string method; public float at; public float repeat; }
        static void RunInvokes()
        {
            foreach (var go in AllObjects().ToList())
                foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
                    foreach (var inv in mb.invocations.ToList())
                        if (!mb.destroyed && inv.at <= Time.time && mb.invocations.Contains(inv))
                        {
                            if (inv.repeat < 0) mb.invocations.Remove(inv);
                            else inv.at += Math.Max(inv.repeat, 0.0001f);
                            CallMethod(mb, inv.method, null, true);
                        }
        }

        public class Routine
        {
            public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public readonly Coroutine handle = new Coroutine();
            public object waitFor;
            public float waitUntil;
            public bool done;
            public Routine(IEnumerator e) { stack.Push(e); }
        }
        static readonly List<Routine> finished = new List<Routine>();

        // Runs a coroutine until its next yield, and records what it waits for.
        internal static void Advance(Routine r)
        {
            r.waitFor = null; r.waitUntil = 0;
            while (r.stack.Count > 0)
            {
                IEnumerator top = r.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); r.stack.Clear(); break; }
                if (!more) { r.stack.Pop(); continue; }
                object cur = top.Current;
                if (cur is IEnumerator nested) { r.stack.Push(nested); continue; }
                if (cur is WaitForSeconds w) r.waitUntil = Time.time + w.seconds;
                else if (cur is Coroutine || cur is AsyncOperation) r.waitFor = cur;
                return;
            }
            r.done = true;
            finished.Add(r);
        }

        static bool Ready(Routine r)
        {
            if (r.waitFor is Coroutine c) return finished.Any(f => f.handle == c);
            if (r.waitFor is AsyncOperation op) return op.isDone;
            return Time.time >= r.waitUntil;
        }

        static void RunRoutines()
        {
            foreach (var mb in Behaviours())
                foreach (var r in mb.routines.ToList())
                    if (mb.routines.Contains(r) && !mb.destroyed && Ready(r))
                    {
                        Advance(r);
                        if (r.done) mb.routines.Remove(r);
                    }
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        // Calls a script's method by name, as Unity's messages do: public or private, with or
        // without its one argument. Returns whether the method exists.
        public static bool CallMethod(object target, string name, object arg, bool withArg)
        {
            var key = (target.GetType(), name);
            if (!methods.TryGetValue(key, out var m))
            {
                for (Type t = target.GetType(); t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                         .Where(x => x.Name == name && x.GetParameters().Length <= 1)
                         .OrderByDescending(x => withArg && arg != null ? x.GetParameters().Length : -x.GetParameters().Length)
                         .FirstOrDefault();
                methods[key] = m;
            }
            if (m == null) return false;
            try
            {
                object[] args = m.GetParameters().Length == 0 ? null : new[] { Convert(arg, m.GetParameters()[0].ParameterType) };
                object result = m.Invoke(target, args);
                if (result is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            return true;
        }

        static object Convert(object arg, Type type)
        {
            if (arg == null || type.IsInstanceOfType(arg)) return arg ?? (type.IsValueType ? Activator.CreateInstance(type) : null);
            if (type.IsEnum) return Enum.ToObject(type, arg);
            return System.Convert.ChangeType(arg, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        public static void Report(Exception e)
        {
            Errors.Add(e);
            Console.Error.WriteLine("Exception: " + e);
        }
    }

    // Engine components that advance each frame (Animator, ParticleSystem).
    internal interface IEngineUpdate { void EngineUpdate(float dt); }
}
