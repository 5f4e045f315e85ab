// Stand-in for the Unity engine's runtime services (not Unity's code): Time, Input, Debug, PlayerPrefs, Application, Screen, Camera, Resources, SceneManager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; } = Engine.FrameTime;
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public enum KeyCode { I, J, K, L, O, P, U }

    /// <summary>The host sets keys, axes and the mouse; a frame sees them from its start (edges between frames).</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> want = new HashSet<KeyCode>(), cur = new HashSet<KeyCode>(), prev = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Vector3 mouseWant;
        static bool mouseWantDown, mouseCur, mousePrev;

        public static void SetKey(KeyCode k, bool down) { if (down) want.Add(k); else want.Remove(k); }
        public static void SetAxis(string name, float v) => axes[name] = v;
        public static void SetMouse(Vector3 position, bool buttonDown) { mouseWant = position; mouseWantDown = buttonDown; }

        internal static void NextFrame()
        {
            prev.Clear(); prev.UnionWith(cur);
            cur.Clear(); cur.UnionWith(want);
            mousePrev = mouseCur; mouseCur = mouseWantDown;
            mousePosition = mouseWant;
        }
        internal static void Clear()
        {
            want.Clear(); cur.Clear(); prev.Clear(); axes.Clear();
            mouseWant = mousePosition = Vector3.zero;
            mouseWantDown = mouseCur = mousePrev = false;
        }

        public static bool GetKey(KeyCode k) => cur.Contains(k);
        public static bool GetKeyDown(KeyCode k) => cur.Contains(k) && !prev.Contains(k);
        public static bool GetKeyUp(KeyCode k) => !cur.Contains(k) && prev.Contains(k);
        /// <summary>
        /// An axis that was never set gives 0 here, where Unity throws an ArgumentException for an
        /// axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;
        public static Vector3 mousePosition { get; private set; }
        /// <summary>
        /// Only button 0 is tracked, so any other button always gives false, unlike Unity.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseCur && !mousePrev;
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Out(message?.ToString() ?? "Null");
        public static void LogWarning(object message) => Engine.Out("warning: " + message);
        public static void LogError(object message) => Engine.Out("error: " + message);
    }

    /// <summary>Kept in FilePath (one "key=value" a line, \ and line breaks escaped), saved on every change.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        static string path;

        public static string FilePath
        {
            get => path;
            set
            {
                path = value;
                values.Clear();
                if (value == null || !File.Exists(value)) return;
                foreach (string line in File.ReadAllLines(value))
                {
                    int i = line.IndexOf('=');
                    if (i > 0) values[line.Substring(0, i)] = Unescape(line.Substring(i + 1));
                }
            }
        }

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static string GetString(string key) => values.TryGetValue(key, out string v) ? v : "";
        public static void SetString(string key, string value) { values[key] = value; Save(); }

        public static void Save()
        {
            if (path == null) return;
            var sb = new StringBuilder();
            foreach (var kv in values)
                sb.Append(kv.Key).Append('=').Append(kv.Value.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r")).Append('\n');
            File.WriteAllText(path, sb.ToString());
        }

        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }
    }

    public enum RuntimePlatform { LinuxPlayer, Android }

    public static class Application
    {
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static string streamingAssetsPath { get; set; }
        public static void Quit() => Engine.QuitRequested = true;
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is fixed at 1280 by 720, where Unity reports the real window size.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    public class Camera : Behaviour
    {
        /// <summary>The active camera tagged MainCamera, else the first active camera.</summary>
        public static Camera main
        {
            get
            {
                // Falls back to the first active, enabled camera when none is tagged MainCamera,
                // where Unity returns null.
                Camera first = null;
                foreach (var g in Engine.objects)
                {
                    if (g.destroyed || !g.activeInHierarchy) continue;
                    var c = g.GetComponent<Camera>();
                    if (c is null || !c.enabled) continue;
                    if (g.tag == "MainCamera") return c;
                    first ??= c;
                }
                return first;
            }
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> registry = new Dictionary<string, Object>();
        public static void Register(string path, Object asset) => registry[path] = asset;
        public static T Load<T>(string path) where T : Object => registry.TryGetValue(path, out var o) ? o as T : null;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads at the end of the current frame.</summary>
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);
    }
}
