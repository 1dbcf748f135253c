// Stand-in for the Unity engine's devices: sound (AudioSource prints what it plays), Android Java calls (printed; Toast shows its text), WWW that sends nothing, Animator, ParticleSystem.
using System;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        bool paused;
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public bool isPlaying { get; private set; }

        void Say(string what, AudioClip c)
        {
            EngineHost.Print("[Sound] " + what + " " + (c != null ? c.name : "(no clip)"));
        }
        /// <summary>
        /// isPlaying stays true until Pause, because nothing ends the clip; in Unity it turns false
        /// once a non-looping clip finishes.
        /// </summary>
        public void Play() { isPlaying = clip != null; paused = false; Say("play", clip); }
        public void Pause() { if (isPlaying) { isPlaying = false; paused = true; Say("pause", clip); } }
        public void UnPause() { if (paused) { isPlaying = true; paused = false; Say("unpause", clip); } }
        public void PlayOneShot(AudioClip c) => Say("play", c);
    }

    public delegate void AndroidJavaRunnable();

    // Prints every call; runOnUiThread runs its runnable; a Toast made by makeText prints its text on show.
    public class AndroidJavaObject : IDisposable
    {
        protected string cls;
        string toast;
        internal AndroidJavaObject(string className) => cls = className;

        void Log(string member, object[] args)
        {
            EngineHost.Print("[Android] " + cls + "." + member + "(" + string.Join(", ", args.Select(a => a is AndroidJavaObject j ? (object)j.cls : a)) + ")");
        }
        static T Make<T>(string name)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(name);
            return typeof(T) == typeof(string) ? (T)(object)"" : default(T);
        }

        public void Call(string methodName, params object[] args)
        {
            Log(methodName, args);
            if (methodName == "runOnUiThread" && args.Length > 0 && args[0] is AndroidJavaRunnable r) r();
            if (methodName == "show" && toast != null) EngineHost.Print("[Toast] " + toast);
        }
        public T Call<T>(string methodName, params object[] args) { Log(methodName, args); return Make<T>(cls + "." + methodName); }
        public void CallStatic(string methodName, params object[] args) => Log(methodName, args);
        public T CallStatic<T>(string methodName, params object[] args)
        {
            Log(methodName, args);
            var r = Make<T>(cls);
            if (methodName == "makeText" && r is AndroidJavaObject t && args.Length > 1) t.toast = args[1]?.ToString();
            return r;
        }
        public T GetStatic<T>(string fieldName) => Make<T>(cls + "." + fieldName);
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public class WWWForm
    {
        public void AddField(string fieldName, string value) { }
    }

    // Sends nothing: done at once with an empty answer.
    public class WWW : CustomYieldInstruction, IDisposable
    {
        public WWW(string url, WWWForm form) { }
        public bool isDone => true;
        public string text => "";
        public override bool keepWaiting => false;
        public void Dispose() { }
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// Empty, so no state is entered; Unity's Animator.Play switches to the named state.
        /// </summary>
        public void Play(string stateName) { }
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// Empty; Unity's ParticleSystem.Play starts emitting.
        /// </summary>
        public void Play() { }
    }
}
