// Stand-in for the Unity engine: application, player prefs, resources, WWW, logging, input, screen
// and attributes. Not Unity's code; written from what src/ calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }

    public static class Application
    {
        // The app is built for Android.
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        public static bool isPlaying { get { return true; } }

        // Set by the host (stand-in only): the app's packaged data and a writable folder.
        public static string dataPath = "";
        public static string persistentDataPath = "";
    }

    public static class PlayerPrefs
    {
        static string loadedFrom;
        static Dictionary<string, string> values = new Dictionary<string, string>();

        // Kept in a file in persistentDataPath, read again when that folder changes.
        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0)
                            {
                                values[line.Substring(0, tab)] = line.Substring(tab + 1);
                            }
                        }
                    }
                }
                return values;
            }
        }

        static void Set(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        public static void Save()
        {
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + p.Value));
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void DeleteKey(string key) { Values.Remove(key); Save(); }

        public static void DeleteAll() { Values.Clear(); Save(); }

        public static void SetInt(string key, int value) { Set(key, value.ToString()); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string v;
            int i;
            return Values.TryGetValue(key, out v) && int.TryParse(v, out i) ? i : defaultValue;
        }

        public static void SetString(string key, string value) { Set(key, value); }

        public static string GetString(string key, string defaultValue = "")
        {
            string v;
            return Values.TryGetValue(key, out v) ? v : defaultValue;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }

        public byte[] bytes { get; private set; }

        public TextAsset(byte[] data)
        {
            bytes = data;
            text = System.Text.Encoding.UTF8.GetString(data);
        }
    }

    public static class Resources
    {
        // Reads from the Resources folder of the app's data folder; the name has no extension.
        public static Object Load(string path, Type systemTypeInstance)
        {
            string dir = Path.Combine(Application.dataPath, "Resources");
            string stem = path.TrimStart('/');
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, stem + ".*", SearchOption.TopDirectoryOnly).FirstOrDefault() : null;
            if (file == null || !typeof(TextAsset).IsAssignableFrom(systemTypeInstance))
            {
                return null;
            }
            return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }
    }

    // Reads "jar:file://<path>!/<entry>" as that entry of the app data at <path>, and "file://<path>".
    public class WWW
    {
        public bool isDone { get; private set; }
        public byte[] bytes { get; private set; }
        public string error { get; private set; }
        public string url { get; private set; }

        public WWW(string url)
        {
            this.url = url;
            string file = url;
            if (file.StartsWith("jar:"))
            {
                file = file.Substring(4);
            }
            if (file.StartsWith("file://"))
            {
                file = file.Substring(7);
            }
            int bang = file.IndexOf("!/");
            if (bang >= 0)
            {
                file = Path.Combine(file.Substring(0, bang), file.Substring(bang + 2));
            }
            try
            {
                bytes = File.ReadAllBytes(file);
            }
            catch (Exception e)
            {
                error = e.Message;
                bytes = new byte[0];
            }
            isDone = true;
        }

        public string text
        {
            get { return System.Text.Encoding.UTF8.GetString(bytes); }
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }

        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }

        public static void LogError(object message) { Console.WriteLine("Error: " + message); }

        public static void LogException(Exception exception)
        {
            Engine.Exceptions.Add(exception);
            Console.WriteLine("Exception: " + exception);
        }
    }

    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    // The host feeds the input through the stand-in-only calls; Down and Up hold for one frame.
    public static class Input
    {
        static bool[] held = new bool[3];
        static bool[] down = new bool[3];
        static bool[] up = new bool[3];
        static HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        static Touch[] currentTouches = new Touch[0];

        public static Vector3 mousePosition { get; set; }

        public static bool GetMouseButton(int button) { return held[button]; }

        public static bool GetMouseButtonDown(int button) { return down[button]; }

        public static bool GetMouseButtonUp(int button) { return up[button]; }

        public static bool GetKey(KeyCode key) { return keysHeld.Contains(key); }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

        public static int touchCount { get { return currentTouches.Length; } }

        public static Touch[] touches { get { return currentTouches.ToArray(); } }

        public static Touch GetTouch(int index) { return currentTouches[index]; }

        // Stand-in only: the host presses or releases a mouse button before a frame.
        public static void SetMouseButton(int button, bool pressed)
        {
            if (pressed && !held[button])
            {
                down[button] = true;
            }
            if (!pressed && held[button])
            {
                up[button] = true;
            }
            held[button] = pressed;
        }

        // Stand-in only: the host presses or releases a key before a frame.
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed && keysHeld.Add(key))
            {
                keysDown.Add(key);
            }
            if (!pressed && keysHeld.Remove(key))
            {
                keysUp.Add(key);
            }
        }

        // Stand-in only: the touches of the next frame.
        public static void SetTouches(params Touch[] list)
        {
            currentTouches = list;
        }

        internal static void EndFrame()
        {
            down = new bool[3];
            up = new bool[3];
            keysDown.Clear();
            keysUp.Clear();
        }

        internal static void Reset()
        {
            held = new bool[3];
            EndFrame();
            keysHeld.Clear();
            currentTouches = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        // Set by the host (stand-in only).
        public static int width = 1024;
        public static int height = 768;
    }

    public static class Cursor
    {
        public static bool visible = true;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public readonly string tooltip;

        public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute
    {
    }
}
