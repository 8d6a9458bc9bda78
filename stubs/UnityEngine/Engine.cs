// Stand-in for the Unity engine's player loop: frames on simulated time, lifecycle messages,
// coroutines, Invoke, end-of-frame destruction and scene loading. Nothing is drawn and nothing
// sleeps: each frame advances Time.time by a fixed step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>
    /// Advance has no case for this, so yielding it acts here like yield return null and resumes on
    /// the next frame's coroutine pass. Unity resumes such a coroutine after the next FixedUpdate.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator Routine;
        internal MonoBehaviour Owner;
        internal string MethodName;
        internal bool Done;
        internal int ResumeFrame;
        internal double ResumeAt = -1;
        internal bool EndOfFrame;
        internal Coroutine WaitFor;
    }

    /// <summary>
    /// The player loop. The host (or a test) calls <see cref="Step"/> to run frames and registers
    /// each scene's root component in <see cref="Scenes"/>.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 30f;

        /// <summary>Scene name to the type of its root component, which builds the scene.</summary>
        public static readonly Dictionary<string, Type> Scenes = new Dictionary<string, Type>();
        /// <summary>Every exception the game's code threw inside a message, a coroutine or an Invoke.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        public static int FrameCount { get; private set; }
        public static string LoadedScene { get; private set; }
        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested;

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Object> PendingDestroy = new List<Object>();
        private static readonly List<Coroutine> Running = new List<Coroutine>();
        private static readonly List<Timer> Timers = new List<Timer>();
        private static string _pendingScene;
        internal static double Now, RealNow;

        private class Timer
        {
            public MonoBehaviour Owner;
            public string Method;
            public double At;
            public float Repeat;
            public Action Action;
        }

        /// <summary>Forgets every object and timer, and starts the clock again (tests call it between runs).</summary>
        public static void Reset()
        {
            foreach (GameObject go in Objects.ToList())
            {
                go.Destroyed = true;
                foreach (Component c in go.Components) c.Destroyed = true;
            }
            Objects.Clear(); PendingDestroy.Clear(); Running.Clear(); Timers.Clear(); Errors.Clear();
            _pendingScene = null; LoadedScene = null;
            Now = RealNow = 0; FrameCount = 0; Time.timeScale = 1;
            Input.Clear();
        }

        /// <summary>Loads a scene at the end of the current frame (at once when no frame runs).</summary>
        public static void LoadScene(string name)
        {
            if (!Scenes.ContainsKey(name)) throw new ArgumentException("No scene named " + name);
            _pendingScene = name;
        }

        private static void DoLoadScene()
        {
            string name = _pendingScene;
            _pendingScene = null;
            foreach (GameObject go in Objects.Where(g => g.transform.parent == null && !g.KeepOnLoad).ToList())
                DestroyNow(go);
            LoadedScene = name;
            Type root = Scenes[name];
            new GameObject(root.Name).AddComponent(root);
        }

        /// <summary>Runs frames: messages, timers, coroutines, then the end of each frame.</summary>
        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        /// <summary>Runs frames of simulated time until the given number of seconds has passed.</summary>
        public static void Run(float seconds)
        {
            Step(Math.Max(1, (int)Math.Ceiling(seconds / FrameTime - 1e-4)));
        }

        private static void Frame()
        {
            if (_pendingScene != null) DoLoadScene();
            FrameCount++;
            Now += FrameTime * Time.timeScale;
            RealNow += FrameTime;
            Input.BeginFrame();

            List<MonoBehaviour> behaviours = LiveBehaviours();
            foreach (MonoBehaviour mb in behaviours)
                if (!mb.Started && mb.isActiveAndEnabled) { mb.Started = true; Messages.Send(mb, "Start", null); }
            // One fixed step a frame; it stands still while the time scale is 0, as the engine's does.
            if (Time.timeScale > 0)
                foreach (MonoBehaviour mb in behaviours)
                    if (mb.Started && mb.isActiveAndEnabled) Messages.Send(mb, "FixedUpdate", null);
            foreach (MonoBehaviour mb in behaviours)
                if (mb.Started && mb.isActiveAndEnabled) Messages.Send(mb, "Update", null);

            foreach (Timer t in Timers.ToList())
            {
                if (t.At > Now + 1e-6 || !Timers.Contains(t)) continue;
                if (t.Repeat > 0) t.At += t.Repeat; else Timers.Remove(t);
                if (t.Action != null) Guard(() => { t.Action(); return null; });
                else if (!t.Owner.Destroyed) Messages.Send(t.Owner, t.Method, null);
            }

            foreach (Coroutine c in Running.ToList())
                if (!c.EndOfFrame && Ready(c)) Advance(c);
            foreach (MonoBehaviour mb in LiveBehaviours())
                if (mb.Started && mb.isActiveAndEnabled) Messages.Send(mb, "LateUpdate", null);
            foreach (Coroutine c in Running.ToList())
                if (c.EndOfFrame) Advance(c);

            Input.EndFrame();
            EndOfFrame();
        }

        /// <summary>Destroys what Destroy was called on during the frame.</summary>
        public static void EndOfFrame()
        {
            while (PendingDestroy.Count > 0)
            {
                Object o = PendingDestroy[0];
                PendingDestroy.RemoveAt(0);
                DestroyNow(o);
            }
        }

        private static List<MonoBehaviour> LiveBehaviours()
        {
            return Objects.ToList().SelectMany(g => g.Components.ToList()).OfType<MonoBehaviour>().ToList();
        }

        internal static void After(float delay, Action action)
        {
            Timers.Add(new Timer { At = Now + delay, Action = action });
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            Timers.Add(new Timer { Owner = owner, Method = method, At = Now + time, Repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            Timers.RemoveAll(t => t.Owner == owner && (method == null || t.Method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return Timers.Any(t => t.Owner == owner && t.Method == method);
        }

        /// <summary>Runs game code; an exception is logged and kept in <see cref="Errors"/>, as the engine logs it.</summary>
        internal static object Guard(Func<object> call)
        {
            try
            {
                return call();
            }
            catch (Exception e)
            {
                Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Errors.Add(inner);
                Debug.LogException(inner);
                return null;
            }
        }

        // ---- lifecycle ----

        internal static void ComponentAdded(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb == null || !c.gameObject.activeInHierarchy) return;
            mb.Awoken = true;
            Messages.Send(mb, "Awake", null);
            if (mb.enabled && !mb.Destroyed) Messages.Send(mb, "OnEnable", null);
        }

        internal static void ActivationChanged(GameObject go, List<Behaviour> before)
        {
            List<Behaviour> after = go.ActiveBehaviours();
            foreach (Behaviour b in before.Where(b => !after.Contains(b)))
            {
                Running.RemoveAll(c => c.Owner == b);
                if (b.enabled) Messages.Send(b, "OnDisable", null);
            }
            foreach (Behaviour b in after.Where(b => !before.Contains(b)))
            {
                var mb = b as MonoBehaviour;
                if (mb != null && !mb.Awoken) { mb.Awoken = true; Messages.Send(mb, "Awake", null); }
                if (b.enabled && !b.Destroyed && b.gameObject.activeInHierarchy) Messages.Send(b, "OnEnable", null);
            }
        }

        internal static void EnabledChanged(Behaviour b, bool wasActive)
        {
            if (b.isActiveAndEnabled && !wasActive)
            {
                var mb = b as MonoBehaviour;
                if (mb != null && !mb.Awoken) { mb.Awoken = true; Messages.Send(mb, "Awake", null); }
                Messages.Send(b, "OnEnable", null);
            }
            else if (wasActive && !b.isActiveAndEnabled)
            {
                Messages.Send(b, "OnDisable", null);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.Destroyed) return;
            var go = obj as GameObject;
            if (go != null)
            {
                List<GameObject> tree = go.transform.Walk(true).ToList();
                foreach (GameObject g in tree)
                    foreach (Component c in g.Components.ToList()) Release(c);
                go.transform.DetachFromParent();
                foreach (GameObject g in tree) { g.Destroyed = true; Objects.Remove(g); }
                return;
            }
            var component = obj as Component;
            // Destroying a Transform is silently ignored here, while Unity refuses it with a
            // logged error.
            if (component is Transform) return;
            if (component != null)
            {
                Release(component);
                component.gameObject.Components.Remove(component);
            }
            obj.Destroyed = true;
        }

        private static void Release(Component c)
        {
            var b = c as Behaviour;
            if (b != null && b.isActiveAndEnabled) Messages.Send(b, "OnDisable", null);
            var mb = c as MonoBehaviour;
            if (mb != null)
            {
                if (mb.Awoken) Messages.Send(mb, "OnDestroy", null);
                Running.RemoveAll(r => r.Owner == mb);
                Timers.RemoveAll(t => t.Owner == mb);
            }
            c.Destroyed = true;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName = null)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { Routine = routine, Owner = owner, MethodName = methodName };
            Running.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            Running.RemoveAll(c => c.Owner == owner && which(c));
        }

        private static bool Ready(Coroutine c)
        {
            if (c.WaitFor != null) return c.WaitFor.Done;
            if (c.ResumeAt >= 0) return Now >= c.ResumeAt - 1e-4;
            return FrameCount >= c.ResumeFrame;
        }

        private static void Advance(Coroutine c)
        {
            if (!Running.Contains(c)) return;
            if (c.Owner.Destroyed || !c.Owner.gameObject.activeInHierarchy) { Running.Remove(c); return; }
            c.WaitFor = null; c.ResumeAt = -1; c.EndOfFrame = false; c.ResumeFrame = FrameCount + 1;
            bool more = false;
            Guard(() => { more = c.Routine.MoveNext(); return null; });
            if (!more)
            {
                c.Done = true;
                Running.Remove(c);
                return;
            }
            object y = c.Routine.Current;
            if (y is WaitForSeconds) c.ResumeAt = Now + ((WaitForSeconds)y).Seconds;
            else if (y is WaitForEndOfFrame) c.EndOfFrame = true;
            else if (y is Coroutine) c.WaitFor = (Coroutine)y;
            else if (y is IEnumerator) c.WaitFor = StartCoroutine(c.Owner, (IEnumerator)y) ?? new Coroutine { Done = true };
        }
    }
}
