// Stand-in for the Unity engine's services: Time, Input and Screen (set by the host), PlayerPrefs
// (a typed store saved to a plain file), Application (levels through the host's scene builder),
// SystemInfo, Resources, AudioListener and Debug (a log the host can read).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float time { get; private set; }
        static float frameDelta;
        // Inside the fixed step deltaTime is the fixed step, as in Unity.
        public static float deltaTime => Scene.inFixedStep ? fixedDeltaTime : frameDelta;

        internal static void Advance()
        {
            frameDelta = fixedDeltaTime * timeScale;
            time += frameDelta;
        }
        internal static void Reset() { timeScale = 1f; time = frameDelta = 0f; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        static Touch[] current = new Touch[0];
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static Touch[] touches => (Touch[])current.Clone();
        public static int touchCount => current.Length;
        public static Vector3 acceleration { get; private set; }
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        // Stand-in only: the host's device. Touches stay until set again; a key press lasts one frame.
        public static void SetTouches(params Touch[] touches) => current = touches ?? new Touch[0];
        public static void PressKey(KeyCode key) => keysDown.Add(key);
        public static void SetAcceleration(Vector3 value) => acceleration = value;

        internal static void EndFrame() => keysDown.Clear();
        internal static void Reset()
        {
            current = new Touch[0];
            keysDown.Clear();
            acceleration = Vector3.zero;
            Screen.width = 1280;
            Screen.height = 720;
        }
    }

    public static class Screen
    {
        // Set by the host (stand-in only setters).
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    // A real typed key/value store: a missing key reads 0, 0f or ""; Save writes a plain file
    // (one "type<TAB>key<TAB>value" line each) that the next run reads.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> store;
        static string file = "PlayerPrefs.txt";

        // Stand-in only: the file the store is read from and saved to (the working directory's
        // PlayerPrefs.txt unless the host names another). Naming a file reads it afresh.
        public static string FilePath
        {
            get => file;
            set { file = value; store = null; }
        }

        static Dictionary<string, object> Store
        {
            get
            {
                if (store != null) return store;
                store = new Dictionary<string, object>();
                if (File.Exists(file))
                    foreach (var line in File.ReadAllLines(file))
                    {
                        var p = line.Split('\t', 3);
                        if (p.Length < 3) continue;
                        string value = Unescape(p[2]);
                        store[Unescape(p[1])] = p[0] switch
                        {
                            "int" => int.Parse(value, CultureInfo.InvariantCulture),
                            "float" => float.Parse(value, CultureInfo.InvariantCulture),
                            _ => (object)value,
                        };
                    }
                return store;
            }
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");
        static string Unescape(string s) => s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\");

        public static void SetInt(string key, int value) => Store[key] = value;
        public static void SetFloat(string key, float value) => Store[key] = value;
        public static void SetString(string key, string value) => Store[key] = value;
        public static int GetInt(string key) => Store.TryGetValue(key, out var v) && v is int i ? i : 0;
        public static float GetFloat(string key) => Store.TryGetValue(key, out var v) && v is float f ? f : 0f;
        public static string GetString(string key) => Store.TryGetValue(key, out var v) && v is string s ? s : "";
        public static void DeleteAll() => Store.Clear();

        public static void Save()
        {
            var lines = new List<string>();
            foreach (var kv in Store)
            {
                string type = kv.Value is int ? "int" : kv.Value is float ? "float" : "string";
                string value = Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                lines.Add(type + "\t" + Escape(kv.Key) + "\t" + Escape(value));
            }
            File.WriteAllLines(file, lines);
        }
    }

    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

    public class AsyncOperation : YieldInstruction { }

    public static class Application
    {
        static string pendingLevel;

        public static int targetFrameRate = -1;
        public static ThreadPriority backgroundLoadingPriority = ThreadPriority.BelowNormal;

        // Stand-in only: the host's scene builder, asked for a level by its name ("0" for level 0),
        // and whether the game asked to quit.
        public static Action<string> LevelBuilder;
        public static bool QuitRequested { get; private set; }

        // As in Unity 4, the level loads at the end of the frame: the scene is destroyed and built again.
        public static void LoadLevel(int index)
        {
            pendingLevel = index.ToString(CultureInfo.InvariantCulture);
            if (!Scene.running) EndFrame();
        }

        public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
        {
            LevelBuilder?.Invoke(levelName);
            return new AsyncOperation();
        }

        // As Unity does on quitting, PlayerPrefs are written to disk.
        public static void Quit()
        {
            PlayerPrefs.Save();
            QuitRequested = true;
        }

        internal static void EndFrame()
        {
            if (pendingLevel == null) return;
            string level = pendingLevel;
            pendingLevel = null;
            Scene.DestroyAll();
            LevelBuilder?.Invoke(level);
        }

        internal static void Reset()
        {
            pendingLevel = null;
            QuitRequested = false;
            targetFrameRate = -1;
            backgroundLoadingPriority = ThreadPriority.BelowNormal;
        }
    }

    public static class SystemInfo
    {
        // This machine's memory in MB.
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
    }

    public static class Resources
    {
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public static class Debug
    {
        // Stand-in only: what was logged, errors prefixed "Error: ", for the host to print.
        public static readonly List<string> messages = new List<string>();

        public static void Log(object message) => messages.Add(message?.ToString() ?? "Null");
        public static void LogError(object message) => messages.Add("Error: " + message);
        public static void LogException(Exception e) => messages.Add("Error: " + e);
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }
}
