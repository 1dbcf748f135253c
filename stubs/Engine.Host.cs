// Stand-in for the Unity engine's player loop and services: EngineHost (the host's side), Time, Input, Screen, SceneManager, Application, Debug, Resources, attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    // The host's side of the engine: scenes, frames on simulated time, input, and the console.
    public static class EngineHost
    {
        static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        internal static int? pendingScene;
        public static List<string> Output { get; } = new List<string>();

        public static IEnumerable<GameObject> Objects => Engine.Live();

        public static void Print(string line)
        {
            Console.WriteLine(line);
            Output.Add(line);
        }

        // An asset-like GameObject: never live, so its components get no lifecycle until Instantiate makes a live clone.
        public static GameObject Prefab(string name)
        {
            var g = new GameObject(name);
            g.prefab = true;
            return g;
        }

        public static void Reset()
        {
            // The old run quits first, as the engine does on exit.
            foreach (var m in Engine.all.ToList().SelectMany(g => g.GetComponents<MonoBehaviour>())) Engine.Call(m, "OnApplicationQuit");
            foreach (var g in Engine.all.ToList()) Engine.DestroyNow(g, false);
            Engine.all.Clear();
            Engine.routines.Clear();
            Engine.invokes.Clear();
            Engine.pendingDestroys.Clear();
            Engine.timedDestroys.Clear();
            DG.Tweening.DOTween.tweens.Clear();
            scenes.Clear();
            pendingScene = null;
            SceneManager.active = default(Scene);
            EventSystem.current = null;
            Input.EndFrame();
            Input.queued.Clear();
            Input.keysQueued.Clear();
            Time.Reset();
            Resources.cache.Clear();
            Output.Clear();
        }

        public static void RegisterScene(int buildIndex, string name, Action build) => scenes[buildIndex] = (name, build);

        // Destroys every object not kept by DontDestroyOnLoad, then builds the scene; Awake/OnEnable wait until the build returns.
        public static void LoadScene(int buildIndex)
        {
            if (!scenes.TryGetValue(buildIndex, out var s)) throw new ArgumentException("Scene " + buildIndex + " is not registered");
            var old = Engine.all.Where(g => g.transform.parent == null && !g.keep).ToList();
            old.ForEach(Engine.Disable);
            old.ForEach(g => Engine.DestroyNow(g, true));
            SceneManager.active = new Scene { buildIndex = buildIndex, name = s.name };
            Engine.building = true;
            try { s.build(); }
            finally { Engine.building = false; }
            foreach (var g in Engine.all.ToList())
                foreach (var m in g.comps.OfType<MonoBehaviour>().ToList()) Engine.Sync(m);
            Engine.FlushDestroys();
        }

        internal static void LoadScene(string name)
        {
            var hit = scenes.Where(kv => kv.Value.name == name).Select(kv => (int?)kv.Key).FirstOrDefault();
            if (hit == null) Debug.LogError("Scene '" + name + "' couldn't be loaded");
            else pendingScene = hit;
        }

        // One frame of 1/60 s: input, Start, fixed-step coroutines, Update, coroutines and invokes, rigidbodies, tweens, LateUpdate, end-of-frame coroutines, destroys, scene load.
        public static void Step()
        {
            Input.BeginFrame();
            Time.Advance();
            var list = Engine.Running();
            // No FixedUpdate message is ever sent; Unity calls FixedUpdate on each fixed timestep.
            foreach (var m in list) if (!m.started && m.live) { m.started = true; Engine.Call(m, "Start"); }
            if (Time.timeScale > 0) Engine.RunRoutines(0);
            foreach (var m in list) if (m.live) Engine.Call(m, "Update");
            Engine.RunRoutines(1);
            Engine.RunInvokes();
            Rigidbody2D.StepAll(Time.deltaTime);
            DG.Tweening.DOTween.StepAll();
            foreach (var m in list) if (m.live) Engine.Call(m, "LateUpdate");
            Engine.RunRoutines(2);
            Engine.FlushDestroys();
            if (pendingScene.HasValue)
            {
                int i = pendingScene.Value;
                pendingScene = null;
                Engine.Guard(() => LoadScene(i));
            }
            Input.EndFrame();
        }

        public static void Run(float seconds)
        {
            for (int n = (int)Math.Ceiling(seconds * 60 - 1e-3); n > 0; n--) Step();
        }

        public static void Touch(Vector2 screenPos, TouchPhase phase, int fingerId = 0)
        {
            Input.queued.Add(new Touch { position = screenPos, phase = phase, fingerId = fingerId });
        }

        public static void KeyDown(KeyCode key) => Input.keysQueued.Add(key);
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        static double t, ut;
        public static float time => (float)t;
        public static float unscaledTime => (float)ut;
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            unscaledDeltaTime = 1 / 60f;
            // deltaTime is always 1/60 s times timeScale; Unity measures each frame's real
            // duration.
            deltaTime = unscaledDeltaTime * timeScale;
            t += timeScale / 60.0;
            ut += 1 / 60.0;
            frameCount++;
        }
        internal static bool Reached(float at, bool scaled) => (scaled ? t : ut) + 1e-4 >= at;
        internal static void Reset() { deltaTime = unscaledDeltaTime = 0; t = ut = 0; timeScale = 1; frameCount = 0; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { None = 0, Escape = 27 }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
        public int fingerId { get; set; }
    }

    // Touches and keys fed by EngineHost.Touch/KeyDown; each is seen during exactly one frame.
    public static class Input
    {
        internal static List<Touch> queued = new List<Touch>(), current = new List<Touch>();
        internal static List<KeyCode> keysQueued = new List<KeyCode>(), keys = new List<KeyCode>();
        public static int touchCount => current.Count;
        public static Touch GetTouch(int index) => current[index];
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

        internal static void BeginFrame()
        {
            current.AddRange(queued); queued.Clear();
            keys.AddRange(keysQueued); keysQueued.Clear();
        }
        internal static void EndFrame() { current.Clear(); keys.Clear(); }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920 whatever the display; Unity reports the current screen size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11 }

    public static class Application
    {
        /// <summary>
        /// Always Android, like the fixed identifier below; Unity reports the platform and bundle
        /// identifier of the running player.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string identifier => "com.example.towergame";
        /// <summary>
        /// Comes from GAME_DATA_DIR, or else a savedata folder under the working directory, and the
        /// folder is created on each read; Unity gives a per-application folder chosen by the
        /// platform.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                dir = Path.GetFullPath(string.IsNullOrEmpty(dir) ? "savedata" : dir);
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        public static void OpenURL(string url) => EngineHost.Print("[OpenURL] " + url);
    }

    public static class Debug
    {
        /// <summary>
        /// Always false here; Unity reports whether the player is a development build.
        /// </summary>
        public static bool isDebugBuild => false;
        public static void Log(object message) => EngineHost.Print(message?.ToString() ?? "Null");
        public static void LogError(object message) => EngineHost.Print("[Error] " + message);
    }

    // Load gives a blank placeholder asset named after the path's last segment, one per path and type.
    public static class Resources
    {
        internal static Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
        public static T Load<T>(string path) where T : Object
        {
            // A missing asset never gives null: any path yields a new blank object, whereas
            // Unity's Resources.Load returns null for a path with nothing there.
            if (!cache.TryGetValue((path, typeof(T)), out var o))
            {
                o = (Object)Activator.CreateInstance(typeof(T), true);
                o.name = path.Split('/').Last();
                cache[(path, typeof(T))] = o;
            }
            return (T)o;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static Scene active;
        public static Scene GetActiveScene() => active;
        // The load happens at the end of the current frame.
        public static void LoadScene(int sceneBuildIndex) => EngineHost.pendingScene = sceneBuildIndex;
        public static void LoadScene(string sceneName) => EngineHost.LoadScene(sceneName);
    }
}
