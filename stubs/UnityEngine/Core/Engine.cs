// Stand-in for the Unity engine (UnityEngine): the player loop. EngineHost is what the headless player
// and the tests drive; Engine keeps the live objects, runs the life-cycle messages (found by name,
// private too, cached per type), Invoke, pending Destroy and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
namespace UnityEngine
{
    public static class EngineHost
    {
        public static Action<string> SceneLoader;
        public static Action QuitHandler;

        // One frame: 0.02 s unscaled, scaled by Time.timeScale.
        public static void Frame()
        {
            Engine.EndOfFrame(); // what a host call between frames left, as the end of the frame of Unity's UI event
            Time.Advance();
            Input.HostBeginFrame();
            Engine.RunStarts();
            while (Time.NextFixedStep())
            {
                Engine.inFixed = true;
                Engine.RunStarts();
                Engine.Each(Engine.Cb.FixedUpdate);
                Engine.Guard(() => Physics.HostStep(Time.fixedDeltaTime));
                Engine.inFixed = false;
                Coroutine.Resume(Coroutine.Wait.FixedUpdate);
            }
            Engine.Guard(Network.HostUpdate);
            Engine.RunStarts();
            Engine.Each(Engine.Cb.Update);
            Engine.RunInvokes();
            Coroutine.Resume(Coroutine.Wait.Frame);
            Engine.Each(Engine.Cb.LateUpdate);
            foreach (var e in Input.HostEvents())
            {
                Event.current = e;
                Engine.Each(Engine.Cb.OnGUI);
            }
            Coroutine.Resume(Coroutine.Wait.EndOfFrame);
            Engine.EndOfFrame();
        }

        // Destroys everything at once (DontDestroyOnLoad too) and resets Time, Input, physics and network.
        public static void Reset()
        {
            Engine.DestroyAll(true);
            foreach (var go in Engine.objects) { go.m_destroyed = true; foreach (var c in go.m_components) c.m_destroyed = true; }
            Engine.objects.Clear(); Engine.behaviours.Clear(); Engine.pendingStart.Clear(); Engine.pendingDestroy.Clear();
            Engine.coroutines.Clear(); Engine.invokes.Clear();
            Engine.inFixed = false; Application.s_pendingLoad = null; Application.s_level = 0; Application.s_levelName = "";
            Time.Reset(); Input.HostReset();
            Engine.Guard(Physics.HostReset); Engine.Guard(Network.HostReset);
        }
    }

    internal static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        internal static List<(Object obj, double time)> pendingDestroy = new List<(Object, double)>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<InvokeEntry> invokes = new List<InvokeEntry>();
        internal static bool inFixed;

        internal class InvokeEntry { public MonoBehaviour owner; public string method; public double time; public float rate; }

        // Per-type life-cycle methods.
        internal enum Cb { Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnGUI, OnDisable, OnDestroy }
        static readonly Dictionary<Type, MethodInfo[]> s_callbacks = new Dictionary<Type, MethodInfo[]>();
        static readonly Dictionary<(Type, string), List<MethodInfo>> s_methods = new Dictionary<(Type, string), List<MethodInfo>>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static List<MethodInfo> Methods(Type t, string name)
        {
            if (s_methods.TryGetValue((t, name), out var l)) return l;
            l = new List<MethodInfo>();
            for (var b = t; b != null && b != typeof(MonoBehaviour) && b != typeof(Behaviour) && b != typeof(Component); b = b.BaseType)
                foreach (var m in b.GetMethods(Flags))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters && !l.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition())) l.Add(m);
            return s_methods[(t, name)] = l;
        }
        static MethodInfo Callback(MonoBehaviour b, Cb cb)
        {
            var t = b.GetType();
            if (!s_callbacks.TryGetValue(t, out var a))
            {
                a = new MethodInfo[9];
                for (int i = 0; i < 9; i++) a[i] = Methods(t, ((Cb)i).ToString()).Find(m => m.GetParameters().Length == 0);
                s_callbacks[t] = a;
            }
            return a[(int)cb];
        }
        // The method a message with this argument calls: one parameter taking the value, else none.
        internal static MethodInfo FindMessage(Type t, string name, object arg)
        {
            var l = Methods(t, name);
            if (arg != null) foreach (var m in l) if (m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)) return m;
            foreach (var m in l) if (m.GetParameters().Length == 0) return m;
            if (arg == null) foreach (var m in l) if (m.GetParameters().Length == 1) return m;
            return null;
        }

        internal static void LogException(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Debug.LogException(e);
        }
        internal static void Guard(Action a) { try { a(); } catch (Exception e) { LogException(e); } }

        // Calls a game method; exceptions are logged as Unity does. A returned IEnumerator runs as a coroutine.
        internal static object Call(MethodInfo m, object target, object[] args, bool startCoroutine = true)
        {
            try
            {
                if (args == null && m.GetParameters().Length == 1)
                {
                    var pt = m.GetParameters()[0].ParameterType;
                    args = new[] { pt.IsValueType ? Activator.CreateInstance(pt) : null };
                }
                var r = m.Invoke(target, args);
                // Here any method called this way that returns an IEnumerator is started as a
                // coroutine, Update and the other per-frame callbacks included. Unity gives a
                // script error for an Update written as a coroutine.
                if (startCoroutine && r is IEnumerator e && target is MonoBehaviour mb) Coroutine.Start(mb, e, null);
                return r;
            }
            catch (Exception e) { LogException(e); return null; }
        }
        static void Call(MonoBehaviour b, Cb cb) { var m = Callback(b, cb); if (m != null) Call(m, b, null); }

        internal static bool Send(GameObject go, string name, object arg)
        {
            bool got = false;
            foreach (var c in go.m_components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.m_destroyed) continue;
                var m = FindMessage(c.GetType(), name, arg);
                if (m == null) continue;
                got = true;
                Call(m, mb, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            return got;
        }

        internal static List<Transform> Subtree(Transform t, List<Transform> r = null)
        {
            r = r ?? new List<Transform>();
            r.Add(t);
            foreach (var c in t.m_children) Subtree(c, r);
            return r;
        }

        internal static void Register(MonoBehaviour b) => behaviours.Add(b);

        // Brings a behaviour's Awake/OnEnable/OnDisable in line with its object's state.
        internal static void Sync(MonoBehaviour b)
        {
            if (b.m_destroyed || b.m_gameObject == null) return;
            bool active = b.m_gameObject.activeInHierarchy;
            if (active && !b.m_awake)
            {
                b.m_awake = true;
                Call(b, Cb.Awake);
                if (b.m_destroyed) return;
                active = b.m_gameObject.activeInHierarchy;
            }
            bool on = active && b.m_enabled;
            if (on == b.m_on) return;
            b.m_on = on;
            if (on)
            {
                if (!b.m_started && !b.m_startQueued) { b.m_startQueued = true; pendingStart.Add(b); }
                Call(b, Cb.OnEnable);
            }
            else Call(b, Cb.OnDisable);
        }
        internal static void SyncHierarchy(Transform root)
        {
            foreach (var t in Subtree(root))
            {
                bool active = t.m_gameObject.activeInHierarchy;
                foreach (var c in t.m_gameObject.m_components.ToArray())
                    if (c is MonoBehaviour mb)
                    {
                        if (!active) coroutines.ForEach(co => { if (ReferenceEquals(co.owner, mb)) co.done = true; });
                        Sync(mb);
                    }
            }
        }

        internal static void RunStarts()
        {
            for (int guard = 0; pendingStart.Count > 0 && guard < 100; guard++)
            {
                var list = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (var b in list)
                {
                    b.m_startQueued = false;
                    if (b.m_destroyed || b.m_started || !b.m_on) continue;
                    b.m_started = true;
                    Call(b, Cb.Start);
                }
            }
        }

        internal static void Each(Cb cb)
        {
            foreach (var b in behaviours.ToArray())
                if (b.m_on && b.m_started && !b.m_destroyed) Call(b, cb);
        }

        internal static void AddInvoke(MonoBehaviour b, string name, float time, float rate)
        {
            // With a null argument, FindMessage also accepts a method with one parameter, which
            // Call then runs with a default value. Unity's Invoke only calls methods without
            // parameters.
            if (FindMessage(b.GetType(), name, null) == null) { Debug.LogError("Trying to Invoke method: " + b.GetType().Name + "." + name + " couldn't be called."); return; }
            invokes.Add(new InvokeEntry { owner = b, method = name, time = Time.timeDouble + time, rate = rate });
        }
        internal static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (i.owner.m_destroyed) { invokes.Remove(i); continue; }
                if (i.time > Time.timeDouble + 1e-6 || !invokes.Contains(i)) continue;
                if (i.rate < 0) invokes.Remove(i); else i.time = Math.Max(i.time + i.rate, Time.timeDouble + 1e-4);
                var m = FindMessage(i.owner.GetType(), i.method, null);
                if (m != null) Call(m, i.owner, null);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (!o) return;
            if (o is GameObject go) DestroyTree(go.m_transform);
            else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb) { Disable(mb); if (mb.m_awake) Call(mb, Cb.OnDestroy); }
                c.m_destroyed = true;
                c.m_gameObject?.m_components.Remove(c);
            }
            else o.m_destroyed = true;
        }
        static void Disable(MonoBehaviour mb)
        {
            if (mb.m_on) { mb.m_on = false; Call(mb, Cb.OnDisable); }
            coroutines.ForEach(co => { if (ReferenceEquals(co.owner, mb)) co.done = true; });
            invokes.RemoveAll(i => ReferenceEquals(i.owner, mb));
        }
        static void DestroyTree(Transform root)
        {
            var all = Subtree(root);
            foreach (var t in all) foreach (var c in t.m_gameObject.m_components.ToArray()) if (c is MonoBehaviour mb && !mb.m_destroyed) Disable(mb);
            foreach (var t in all) foreach (var c in t.m_gameObject.m_components.ToArray()) if (c is MonoBehaviour mb && mb.m_awake && !mb.m_destroyed) Call(mb, Cb.OnDestroy);
            root.m_parent?.m_children.Remove(root);
            root.m_parent = null;
            foreach (var t in all)
            {
                t.m_gameObject.m_destroyed = true;
                foreach (var c in t.m_gameObject.m_components) c.m_destroyed = true;
            }
        }

        // Destroys every root not kept by DontDestroyOnLoad (all of them when everything is true).
        internal static void DestroyAll(bool everything)
        {
            foreach (var go in objects.ToArray())
                if (!go.m_destroyed && go.m_transform.m_parent == null && (everything || !go.m_keep)) DestroyTree(go.m_transform);
        }

        internal static void EndOfFrame()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var due = pendingDestroy.FindAll(p => p.time <= Time.timeDouble + 1e-6);
                if (due.Count == 0) break;
                pendingDestroy.RemoveAll(p => p.time <= Time.timeDouble + 1e-6);
                foreach (var p in due) DestroyNow(p.obj);
            }
            var load = Application.s_pendingLoad;
            if (load != null)
            {
                Application.s_pendingLoad = null;
                DestroyAll(false);
                Compact();
                Time.LevelLoaded();
                Guard(() => EngineHost.SceneLoader?.Invoke(load));
            }
            Compact();
        }
        static void Compact()
        {
            objects.RemoveAll(o => o.m_destroyed);
            behaviours.RemoveAll(b => b.m_destroyed);
            coroutines.RemoveAll(c => c.done);
        }
    }
}
