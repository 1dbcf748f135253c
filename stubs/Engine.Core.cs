// Stand-in for the Unity engine's object model: Object, GameObject, Component, MonoBehaviour lifecycle, coroutines, Invoke, Instantiate, Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        static int ids;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] int id = ++ids;
        string objName = "";
        public virtual string name { get { return objName; } set { objName = value; } }
        public override string ToString() => name;
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => id;
        public static bool operator ==(Object a, Object b)
        {
            bool na = a is null || a.destroyed, nb = b is null || b.destroyed;
            return na || nb ? na && nb : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;

        public static T Instantiate<T>(T original) where T : Object => Clone(original, null, false, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent, false, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Clone(original, null, false, (position, rotation));

        public static void Destroy(Object obj, float t = 0)
        {
            // Nothing rejects a Transform here; DestroyNow later skips it without a message,
            // whereas Unity refuses to destroy a Transform and logs an error.
            if (obj is null) return;
            if (t > 0) Engine.timedDestroys.Add((obj, Time.time + t));
            else if (!Engine.pendingDestroys.Contains(obj)) Engine.pendingDestroys.Add(obj);
        }
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // The root of the hierarchy is marked as kept, so passing a child keeps its whole root
            // tree across LoadScene; Unity applies DontDestroyOnLoad only to root GameObjects and
            // warns when given a child.
            if (go != null) go.transform.root.gameObject.keep = true;
        }

        // Deep-clones the GameObject tree; fields pointing inside the tree are re-pointed to the clones.
        static T Clone<T>(T original, Transform parent, bool stays, (Vector3, Quaternion)? pose) where T : Object
        {
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            // Anything that is neither a GameObject nor a Component throws here, while Unity's
            // Instantiate also copies other Object kinds such as materials.
            if (srcGo == null) throw new ArgumentException("Instantiate: not a GameObject or Component");
            var map = new Dictionary<object, object>();
            Engine.hold++;
            try
            {
                var root = CloneGo(srcGo, map);
                root.name = srcGo.name + "(Clone)";
                foreach (var kv in map.ToList())
                    if (kv.Key is Component sc) CopyFields(sc, (Component)kv.Value, map);
                if (parent != null) root.transform.SetParent(parent, stays);
                if (pose.HasValue) { root.transform.position = pose.Value.Item1; root.transform.rotation = pose.Value.Item2; }
            }
            finally { Engine.hold--; }
            Engine.Refresh((GameObject)map[srcGo]);
            return (T)map[original];
        }

        static GameObject CloneGo(GameObject src, Dictionary<object, object> map)
        {
            var g = new GameObject(src.name, src.transform.GetType()) { tag = src.tag, layer = src.layer };
            g.activeSelf = src.activeSelf;
            map[src] = g;
            foreach (var c in src.comps)
                map[c] = c is Transform ? g.transform : g.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            foreach (var ch in src.transform.kids)
                CloneGo(ch.gameObject, map).transform.SetParent(g.transform, false);
            return g;
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            if (!fieldCache.TryGetValue(src.GetType(), out var fields))
            {
                var list = new List<FieldInfo>();
                for (var t = src.GetType(); t != typeof(Component); t = t.BaseType)
                    list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => !f.IsDefined(typeof(NonSerializedAttribute))));
                fieldCache[src.GetType()] = fields = list.ToArray();
            }
            foreach (var f in fields) f.SetValue(dst, Remap(f.GetValue(src), map));
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (map.TryGetValue(v, out var c)) return c;
            if (v is UnityEventBase e) return e.CloneFor(o => (Object)Remap(o, map));
            if (v is Array a)
            {
                var na = (Array)a.Clone();
                for (int i = 0; i < na.Length; i++) na.SetValue(Remap(na.GetValue(i), map), i);
                return na;
            }
            var t = v.GetType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var x in (IList)v) nl.Add(Remap(x, map));
                return nl;
            }
            return v;
        }
    }

    public class GameObject : Object
    {
        [NonSerialized] internal List<Component> comps = new List<Component>();
        [NonSerialized] internal bool prefab, keep;
        public Transform transform { get; private set; }
        public bool activeSelf { get; internal set; } = true;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = (Transform)Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            Engine.all.Add(this);
            foreach (var t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        internal bool Live => !destroyed && !transform.root.gameObject.prefab;
        public GameObject gameObject => this;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            Engine.Refresh(this);
        }

        internal Component Attach(Component c) { c.gameObject = this; comps.Add(c); return c; }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type t)
        {
            var c = Attach((Component)Activator.CreateInstance(t, true));
            if (c is MonoBehaviour m) Engine.Sync(m);
            return c;
        }

        public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var r = new List<T>();
            Collect(this, includeInactive, r);
            return r.ToArray();
        }
        static void Collect<T>(GameObject g, bool inactive, List<T> r)
        {
            if (!inactive && !g.activeInHierarchy) return;
            r.AddRange(g.comps.OfType<T>());
            foreach (var k in g.transform.kids.ToList()) Collect(k.gameObject, inactive, r);
        }
        public T GetComponentInParent<T>()
        {
            // Inactive GameObjects are searched too; Unity's GetComponentInParent without
            // includeInactive skips components on inactive objects.
            for (var t = transform; t != null; t = t.parent)
                foreach (var c in t.gameObject.comps) if (c is T x) return x;
            return default(T);
        }
        public T[] GetComponentsInParent<T>()
        {
            var r = new List<T>();
            for (var t = transform; t != null; t = t.parent) r.AddRange(t.gameObject.comps.OfType<T>());
            return r.ToArray();
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        public GameObject gameObject { get { return go; } internal set { go = value; } }
        public Transform transform => go.transform;
        public override string name { get { return go.name; } set { go.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public bool CompareTag(string t) => go.tag == t;
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public T[] GetComponentsInParent<T>() => go.GetComponentsInParent<T>();
    }

    public class Behaviour : Component
    {
        bool on = true;
        public bool enabled
        {
            get { return on; }
            set { on = value; if (this is MonoBehaviour m) Engine.Sync(m); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started, live;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.Start(this, routine, null);
        public Coroutine StartCoroutine(string methodName)
        {
            // Only a parameterless method is found, and its result is cast to IEnumerator; Unity
            // also starts string-named coroutines that take one argument.
            var m = Engine.Method(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' not found"); return null; }
            return Engine.Start(this, (IEnumerator)m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null), methodName);
        }
        public void StopCoroutine(IEnumerator routine) => Engine.Stop(c => c.owner == this && c.it == routine);
        public void StopCoroutine(Coroutine routine) => Engine.Stop(c => c == routine);
        public void StopCoroutine(string methodName) => Engine.Stop(c => c.owner == this && c.name == methodName);
        public void StopAllCoroutines() => Engine.Stop(c => c.owner == this);

        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.Item1 == (object)this && i.Item2 == methodName);
        public bool IsInvoking(string methodName) => Engine.invokes.Any(i => i.Item1 == (object)this && i.Item2 == methodName);
    }

    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction { internal float s; public WaitForSeconds(float seconds) { s = seconds; } }
    public class WaitForEndOfFrame : YieldInstruction { }
    public class WaitForFixedUpdate : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float until;
        public WaitForSecondsRealtime(float time) => until = Time.unscaledTime + time;
        public override bool keepWaiting => !Time.Reached(until, false);
    }
    public class WaitUntil : CustomYieldInstruction
    {
        Func<bool> p;
        public WaitUntil(Func<bool> predicate) => p = predicate;
        public override bool keepWaiting => !p();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator it;
        internal string name;
        internal object wait;
        internal float until;
        internal int frame;
        internal bool done;

        // Resumes the iterator once and records what it waits for.
        internal void Step()
        {
            if (done) return;
            bool more = Engine.Guard(() => it.MoveNext(), false);
            if (done) return;
            if (!more) { done = true; return; }
            wait = it.Current;
            frame = Time.frameCount;
            if (wait is WaitForSeconds w) until = Time.time + w.s;
            else if (wait is IEnumerator e && !(wait is CustomYieldInstruction)) wait = owner.StartCoroutine(e);
        }

        internal bool Ready(int phase)
        {
            // WaitForFixedUpdate resumes at most once per frame, in the phase before Update, and
            // never while timeScale is 0 because that phase is skipped; Unity resumes it after
            // each fixed step, which can come zero or several times in one frame.
            if (wait is WaitForFixedUpdate) return phase == 0;
            if (wait is WaitForEndOfFrame) return phase == 2;
            if (phase != 1 || frame >= Time.frameCount) return false;
            if (wait is WaitForSeconds) return Time.Reached(until, true);
            if (wait is CustomYieldInstruction y) return !Engine.Guard(() => y.keepWaiting, false);
            if (wait is Coroutine c) return c.done;
            return true;
        }
    }

    // The engine's bookkeeping: object registry, lifecycle calls, coroutines, invokes and destruction.
    internal static class Engine
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal static List<Coroutine> routines = new List<Coroutine>();
        internal static List<(MonoBehaviour, string, float)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static List<Object> pendingDestroys = new List<Object>();
        internal static List<(Object, float)> timedDestroys = new List<(Object, float)>();
        internal static bool building;
        internal static int hold;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static IEnumerable<GameObject> Live() => all.Where(g => g.Live).ToList();
        internal static List<MonoBehaviour> Running() => Live().SelectMany(g => g.comps).OfType<MonoBehaviour>().Where(m => m.live).ToList();

        internal static MethodInfo Method(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out var m)) return m;
            for (var b = t; m == null && b != null && b != typeof(MonoBehaviour); b = b.BaseType)
                m = b.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return methods[(t, name)] = m;
        }

        internal static void Call(MonoBehaviour b, string name)
        {
            var m = Method(b.GetType(), name);
            // Any message method that returns an IEnumerator is run as a coroutine, Awake,
            // OnEnable, Update and LateUpdate included; Unity runs Start and certain event
            // messages this way but does not allow Update as a coroutine.
            if (m != null && Guard(() => m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null), null) is IEnumerator e) b.StartCoroutine(e);
        }

        // Runs a script callback; an exception is printed and the frame goes on, as in the engine.
        internal static T Guard<T>(Func<T> f, T fallback)
        {
            try { return f(); }
            catch (Exception e)
            {
                var line = (e.StackTrace ?? "").Split('\n').FirstOrDefault()?.Trim();
                EngineHost.Print("[Exception] " + e.GetType().Name + ": " + e.Message + " " + line);
                return fallback;
            }
        }
        internal static void Guard(Action a) { Guard(() => { a(); return 0; }, 0); }

        // Brings a behaviour's Awake/OnEnable/OnDisable state in line with its object's active state.
        internal static void Sync(MonoBehaviour b)
        {
            var g = b.gameObject;
            if (building || hold > 0 || b.destroyed || !g.Live) return;
            if (g.activeInHierarchy && !b.awoken) { b.awoken = true; Call(b, "Awake"); }
            bool want = !b.destroyed && b.enabled && g.activeInHierarchy;
            if (want && !b.live) { b.live = true; Call(b, "OnEnable"); }
            else if (!want && b.live) { b.live = false; Call(b, "OnDisable"); }
            if (!g.activeInHierarchy || b.destroyed) Stop(c => c.owner == b);
        }

        internal static void Refresh(GameObject g)
        {
            foreach (var m in g.comps.OfType<MonoBehaviour>().ToList()) Sync(m);
            foreach (var k in g.transform.kids.ToList()) Refresh(k.gameObject);
        }

        internal static Coroutine Start(MonoBehaviour b, IEnumerator it, string name)
        {
            if (it == null) return null;
            if (!b.gameObject.activeInHierarchy || b.destroyed) { Debug.LogError("Coroutine not started: '" + b.name + "' is inactive"); return null; }
            var c = new Coroutine { owner = b, it = it, name = name };
            routines.Add(c);
            c.Step();
            return c;
        }

        internal static void Stop(Func<Coroutine, bool> which)
        {
            foreach (var c in routines) if (!c.done && which(c)) c.done = true;
        }

        internal static void RunRoutines(int phase)
        {
            foreach (var c in routines.ToList())
            {
                if (!c.done && (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)) c.done = true;
                if (!c.done && c.Ready(phase)) c.Step();
            }
            routines.RemoveAll(c => c.done);
        }

        internal static void RunInvokes()
        {
            foreach (var i in invokes.ToList())
            {
                if (i.Item1.destroyed) invokes.Remove(i);
                else if (Time.Reached(i.Item3, true) && invokes.Remove(i)) Call(i.Item1, i.Item2);
            }
            foreach (var d in timedDestroys.ToList())
                if (Time.Reached(d.Item2, true)) { timedDestroys.Remove(d); Object.Destroy(d.Item1); }
        }

        internal static void FlushDestroys()
        {
            while (pendingDestroys.Count > 0)
            {
                var o = pendingDestroys[0];
                pendingDestroys.RemoveAt(0);
                DestroyNow(o, true);
            }
        }

        internal static void DestroyNow(Object o, bool callbacks)
        {
            if (o is null || o.destroyed) return;
            if (o is GameObject g)
            {
                if (callbacks) Disable(g);
                g.transform.parent?.kids.Remove(g.transform);
                Kill(g, callbacks);
            }
            else if (o is Component c && !(c is Transform))
            {
                var m = c as MonoBehaviour;
                if (m != null && m.live && callbacks) { m.live = false; Call(m, "OnDisable"); }
                c.destroyed = true;
                c.gameObject.comps.Remove(c);
                if (m != null) { Stop(x => x.owner == m); if (m.awoken && callbacks) Call(m, "OnDestroy"); }
            }
            else if (!(o is Component)) o.destroyed = true;
        }

        internal static void Disable(GameObject g)
        {
            foreach (var m in g.comps.OfType<MonoBehaviour>().ToList())
                if (m.live) { m.live = false; Call(m, "OnDisable"); }
            foreach (var k in g.transform.kids.ToList()) Disable(k.gameObject);
        }

        static void Kill(GameObject g, bool callbacks)
        {
            foreach (var k in g.transform.kids.ToList()) Kill(k.gameObject, callbacks);
            g.destroyed = true;
            all.Remove(g);
            foreach (var c in g.comps.ToList())
            {
                c.destroyed = true;
                if (c is MonoBehaviour m) { Stop(x => x.owner == m); if (m.awoken && callbacks) Call(m, "OnDestroy"); }
            }
        }
    }
}
