// Stand-in for the Unity engine's services: Time, Input, Application, PlayerPrefs, Resources,
// Debug, and the rendering, animation and device classes the game touches. Nothing is drawn;
// PlayerPrefs and persistentDataPath live under one data folder (GAME_DATA_DIR moves it).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float time { get { return (float)Engine.Now; } }
        public static float deltaTime { get { return Engine.FrameTime * timeScale; } }
        public static float unscaledDeltaTime { get { return Engine.FrameTime; } }
        public static float realtimeSinceStartup { get { return (float)Engine.RealNow; } }
        public static int frameCount { get { return Engine.FrameCount; } }
    }

    public enum KeyCode { None, Backspace, Tab, Return, Escape, Space, Delete, UpArrow, DownArrow, RightArrow, LeftArrow, Menu }

    public static class Input
    {
        private static readonly HashSet<KeyCode> Queued = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> Down = new HashSet<KeyCode>();

        /// <summary>Makes GetKeyDown true for the key during the next frame (the host's "key" command).</summary>
        public static void PressKey(KeyCode key) { Queued.Add(key); }
        public static bool GetKeyDown(KeyCode key) { return Down.Contains(key); }

        internal static void BeginFrame() { Down.UnionWith(Queued); Queued.Clear(); }
        internal static void EndFrame() { Down.Clear(); }
        internal static void Clear() { Queued.Clear(); Down.Clear(); }
    }

    public enum RuntimePlatform { LinuxPlayer, WindowsPlayer, Android, IPhonePlayer, WP8Player }

    public static class Application
    {
        /// <summary>URLs the game asked to open; nothing leaves the machine.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();
        /// <summary>
        /// Fixed at LinuxPlayer whatever machine runs the program, and isEditor is always false,
        /// where Unity reports the actual platform and editor state.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool isEditor { get { return false; } }
        public static string loadedLevelName { get { return Engine.LoadedScene; } }

        public static string dataFolder
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "metro-game");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static string persistentDataPath
        {
            get
            {
                string dir = Path.Combine(dataFolder, "persistent");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static void LoadLevel(string name) { Engine.LoadScene(name); }
        /// <summary>
        /// Only records and logs the URL, where Unity's OpenURL hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { OpenedUrls.Add(url); Debug.Log("OpenURL " + url); }
        public static void Quit() { Engine.QuitRequested = true; }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, string> _values;
        private static string FilePath { get { return Path.Combine(Application.dataFolder, "playerprefs.txt"); } }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (_values == null)
                {
                    _values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0) _values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
                        }
                }
                return _values;
            }
        }

        /// <summary>Forgets the values read so far, so the next read comes from the file again.</summary>
        public static void Reload() { _values = null; }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue = 0)
        {
            int v;
            return Values.ContainsKey(key) && int.TryParse(Values[key], NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
        }
        public static float GetFloat(string key, float defaultValue = 0f)
        {
            float v;
            return Values.ContainsKey(key) && float.TryParse(Values[key], NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
        }
        public static string GetString(string key, string defaultValue = "")
        {
            return Values.ContainsKey(key) ? Values[key] : defaultValue;
        }

        /// <summary>
        /// Every change rewrites the whole file at once, where Unity keeps changes in memory until
        /// Save is called or the application quits.
        /// </summary>
        private static void Set(string key, string value) { Values[key] = value; Save(); }

        public static void Save()
        {
            File.WriteAllLines(FilePath, Values.Select(kv => Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value)));
        }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }
        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        /// <summary>The folder of text assets: Resources/ beside the program.</summary>
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path) { return Load(path, typeof(Object)); }

        /// <summary>
        /// A text asset when a file of that path (any extension) exists; otherwise the missing art:
        /// a blank placeholder of the asked type (a prefab for GameObjects and components).
        /// </summary>
        public static Object Load(string path, Type type)
        {
            string dir = Path.GetDirectoryName(Path.Combine(Root, path));
            string file = Directory.Exists(dir)
                ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault()
                : null;
            if (file != null && (type == typeof(Object) || type == typeof(TextAsset)))
                return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            if (type == typeof(TextAsset)) return null;
            string name = Path.GetFileName(path);
            // Unity's Resources.Load gives null when no asset exists at the path; this stub
            // instead builds a new placeholder on every call, so two loads of one path never
            // return the same object.
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var prefab = new GameObject(name);
                prefab.MakePlaceholderPrefab();
                if (typeof(Component).IsAssignableFrom(type)) return prefab.AddComponent(type);
                return prefab;
            }
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }
    }

    public static class Debug
    {
        /// <summary>When false, Log and LogWarning print nothing (errors always go to standard error).</summary>
        public static bool Verbose = Environment.GetEnvironmentVariable("GAME_VERBOSE") == "1";
        public static void Log(object message) { if (Verbose) Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { if (Verbose) Console.Error.WriteLine("warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("error: " + message); }
        public static void LogException(Exception e) { Console.Error.WriteLine("exception: " + e); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f) { }
    }

    /// <summary>Editor gizmos: drawn by nobody here.</summary>
    public static class Gizmos
    {
        public static Color color;
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }

    public static class LayerMask
    {
        private static readonly List<string> Layers = new List<string> { "Default" };
        public static int NameToLayer(string name)
        {
            // An unknown name is added as a new layer and its index returned, where Unity's
            // NameToLayer returns -1 for a layer name that is not defined.
            if (!Layers.Contains(name)) Layers.Add(name);
            return Layers.IndexOf(name);
        }
    }

    public static class WWW
    {
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s).Replace("%20", "+"); }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Material() { }
        public Material(Material source) { color = source.color; name = source.name; }
        private readonly Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        public void SetFloat(string property, float value) { _floats[property] = value; }
        public float GetFloat(string property) { float v; return _floats.TryGetValue(property, out v) ? v : 0f; }
        public void SetTextureOffset(string property, Vector2 offset) { _offsets[property] = offset; }
        public Vector2 GetTextureOffset(string property) { Vector2 v; return _offsets.TryGetValue(property, out v) ? v : Vector2.zero; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public bool castShadows;
        private Material _material;
        public Material material { get { return _material ?? (_material = new Material()); } set { _material = value; } }
        private Material[] _materials;
        public Material[] materials { get { return _materials ?? (_materials = new[] { material }); } set { _materials = value; if (value.Length > 0) _material = value[0]; } }
    }

    public class TrailRenderer : Renderer
    {
        public float startWidth = 1f, endWidth = 1f, time = 1f;
    }

    /// <summary>A camera that shows the world 1:1: viewport coordinates are world x and y.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 1f;
        public bool orthographic = true;
        /// <summary>
        /// Whatever camera FindObjectOfType gives counts, with no tag check, where Unity's
        /// Camera.main is the first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { return FindObjectOfType<Camera>(); } }
        public Vector3 WorldToViewportPoint(Vector3 p) { return p - transform.position + new Vector3(0.5f, 0.5f, 0); }
        public Vector3 ViewportToWorldPoint(Vector3 p) { return p + transform.position - new Vector3(0.5f, 0.5f, 0); }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play(bool withChildren) { isPlaying = true; }
        public void Stop(bool withChildren) { isPlaying = false; }
    }

    public class ParticleEmitter : Component
    {
        public bool emit;
        public int particleCount { get; private set; }
        public void ClearParticles() { particleCount = 0; }
    }

    /// <summary>A clip that the art would hold: here a placeholder of a fixed length.</summary>
    public class AnimationClip : Object
    {
        public const float PlaceholderLength = 1f;
        public float length { get { return PlaceholderLength; } }
    }

    public class AnimationState
    {
        private float _startTime, _startOffset;
        private bool _playing;
        public string name { get; internal set; }
        public float speed = 1f;
        public AnimationClip clip { get; internal set; }
        public float length { get { return clip.length; } }

        public float time
        {
            get { return _playing ? Mathf.Clamp(_startOffset + (Time.time - _startTime) * speed, 0, length) : _startOffset; }
            set { _startOffset = value; _startTime = Time.time; }
        }

        /// <summary>Playing, and not yet past its end (or its start, when played backwards).</summary>
        public bool enabled
        {
            get
            {
                if (!_playing) return false;
                float t = _startOffset + (Time.time - _startTime) * speed;
                return speed >= 0 ? t < length : t > 0;
            }
            set { if (value) Play(); else Stop(); }
        }

        internal void Play() { _startTime = Time.time; _playing = true; }
        internal void Stop() { _playing = false; _startOffset = 0; }
    }

    public class Animation : Behaviour, IEnumerable
    {
        private readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                if (!_states.TryGetValue(name, out s))
                    _states[name] = s = new AnimationState { name = name, clip = new AnimationClip { name = name } };
                return s;
            }
        }

        public AnimationClip GetClip(string name) { return this[name].clip; }
        public bool IsPlaying(string name) { return this[name].enabled; }
        public bool Play(string name)
        {
            foreach (AnimationState s in _states.Values.Where(s => s.name != name)) s.Stop();
            this[name].Play();
            return true;
        }
        /// <summary>
        /// Switches at once with no blending, unlike Unity, which fades the clip weights over a
        /// default of 0.3 seconds.
        /// </summary>
        public void CrossFade(string name) { Play(name); }
        public void CrossFadeQueued(string name)
        {
            AnimationState playing = _states.Values.FirstOrDefault(s => s.enabled && s.name != name);
            if (playing == null) Play(name);
            else Engine.After(Math.Max(0, playing.length - playing.time) / Math.Max(0.01f, Math.Abs(playing.speed)), () => { if (!Destroyed) Play(name); });
        }
        public void Stop() { foreach (AnimationState s in _states.Values) s.Stop(); }
        public void Stop(string name) { this[name].Stop(); }
        public IEnumerator GetEnumerator() { return _states.Values.ToList().GetEnumerator(); }
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        public string CurrentState { get; private set; }
        public void Play(string stateName) { CurrentState = stateName; }
        /// <summary>
        /// The layer and normalizedTime arguments are ignored and only the state name is kept, with
        /// no check that such a state exists.
        /// </summary>
        public void Play(string stateName, int layer) { CurrentState = stateName; }
        public void Play(string stateName, int layer, float normalizedTime) { CurrentState = stateName; }
    }

    /// <summary>The phone's Java bridge: only reached on Android, which this platform is not.</summary>
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public T Call<T>(string method, params object[] args) { return default(T); }
        public void Call(string method, params object[] args) { }
        public T Get<T>(string field) { return default(T); }
        public T GetStatic<T>(string field) { return default(T); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
