// Plain stand-in for the engine: the frame loop that calls the scripts' message methods, scene
// loading, time, input, the immediate-mode GUI record, saved preferences, resources and the log.
// Host/ and the tests drive it; nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static string pendingScene;

        public static string scene { get; private set; }
        public static IEnumerable<string> scenes { get { return builders.Keys; } }

        public static void Register(string name, Action build) { builders[name] = build; }

        /// <summary>Destroys every object of the current scene and builds the named one.</summary>
        public static void Load(string name)
        {
            foreach (GameObject g in GameObject.scene.ToList())
                g.destroyed = true;
            GameObject.scene.Clear();
            pendingScene = null;
            scene = name;
            builders[name]();
        }

        /// <summary>
        /// One frame: Start once for new enabled scripts, one physics step (FixedUpdate, then the
        /// bodies move), Update, OnGUI; then destroyed objects go and a requested scene loads.
        /// </summary>
        public static void Frame()
        {
            List<Behaviour> scripts = GameObject.scene.SelectMany(g => g.components).OfType<Behaviour>().ToList();
            foreach (Behaviour b in scripts.Where(b => !b.started && Alive(b)))
            {
                b.started = true;
                Send(b, "Start");
            }
            scripts.ForEach(b => Send(b, "FixedUpdate"));
            foreach (Rigidbody body in GameObject.scene.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Rigidbody>()).Where(r => r != null).ToList())
                body.Step(Time.deltaTime);
            scripts.ForEach(b => Send(b, "Update"));
            GUI.drawn.Clear();
            scripts.ForEach(b => Send(b, "OnGUI"));
            Object.DestroyPending();
            if (pendingScene != null)
                Load(pendingScene);
        }

        private static bool Alive(Behaviour b) { return b.enabled && b.gameObject.activeInHierarchy; }

        /// <summary>Calls a message method, public or not; an exception is logged and the loop goes on.</summary>
        internal static void Send(Behaviour b, string name)
        {
            MethodInfo m;
            var key = (b.GetType(), name);
            if (!methods.TryGetValue(key, out m))
                methods[key] = m = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (m == null || !Alive(b))
                return;
            try
            {
                m.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get { return 0.02f; } }
    }

    public static class Screen
    {
        public static int width { get { return 1000; } }
        public static int height { get { return 600; } }
    }

    public enum KeyCode
    {
        None, Return, Escape, Space, UpArrow, DownArrow, RightArrow, LeftArrow,
        A, D, M, R, S, W, LeftShift, LeftControl, LeftAlt
    }

    /// <summary>State set by the host: keys held, tilt, mouse.</summary>
    public static class Input
    {
        public static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        public static Vector3 acceleration;
        public static Vector3 mousePosition;
        public static bool mouseButtonDown;

        public static bool GetKey(KeyCode key) { return held.Contains(key); }

        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseButtonDown; }

        /// <summary>The default input settings: arrows or WASD.</summary>
        public static float GetAxis(string axis)
        {
            bool vertical = axis == "Vertical";
            float plus = GetKey(vertical ? KeyCode.UpArrow : KeyCode.RightArrow) || GetKey(vertical ? KeyCode.W : KeyCode.D) ? 1 : 0;
            float minus = GetKey(vertical ? KeyCode.DownArrow : KeyCode.LeftArrow) || GetKey(vertical ? KeyCode.S : KeyCode.A) ? 1 : 0;
            return plus - minus;
        }

        public static bool GetButton(string button)
        {
            switch (button)
            {
                case "Fire1": return GetKey(KeyCode.LeftControl);
                case "Fire2": return GetKey(KeyCode.LeftAlt);
                case "Fire3": return GetKey(KeyCode.LeftShift);
                default: return GetKey(KeyCode.Space);
            }
        }
    }

    /// <summary>Records what the scripts draw each frame; a RepeatButton is down while the host holds its label.</summary>
    public static class GUI
    {
        public static readonly List<string> drawn = new List<string>();
        public static readonly HashSet<string> held = new HashSet<string>();

        public static void Label(Rect position, string text) { drawn.Add(text); }

        public static bool RepeatButton(Rect position, string text)
        {
            drawn.Add("[" + text + "]");
            return held.Contains(text);
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine(message); }
    }

    public static class DynamicGI
    {
        public static void UpdateEnvironment() { }
    }

    /// <summary>Kept in a plain file, PLAYERPREFS_FILE or playerprefs.txt in the working folder, one "key TAB value" a line.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;

        private static string FilePath { get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.txt"; } }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath) ? File.ReadAllLines(FilePath).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
                return values;
            }
        }

        public static string GetString(string key)
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : string.Empty;
        }

        public static int GetInt(string key)
        {
            int value;
            return int.TryParse(GetString(key), out value) ? value : 0;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + p.Value));
        }

        public static void SetInt(string key, int value) { SetString(key, value.ToString()); }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        /// <summary>
        /// Text comes from Resources/PATH.txt beside the program (null when missing). Art is not
        /// here: a game object or material is a blank placeholder named after the path.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            string name = Path.GetFileName(path);
            if (typeof(T) == typeof(TextAsset))
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
                return File.Exists(file) ? new TextAsset { name = name, text = File.ReadAllText(file) } as T : null;
            }
            if (typeof(T) == typeof(GameObject))
                return new GameObject(name, false) as T;
            return new Material(name) as T;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene loads at the end of the current frame.</summary>
        public static void LoadScene(string sceneName) { EngineLoop.pendingScene = sceneName; }
    }
}
