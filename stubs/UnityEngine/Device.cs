// Stand-in for the Unity engine (not the engine): time, input, the screen, the device and its
// storage, Android's package manager and the IMGUI calls of the debug panels.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Code in the same assembly sets the time, the pointer state and the typed or pressed GUI text
    /// through internal members, and the public calls read them back; PlayerPrefs loads its file
    /// lazily and reloads it when the data folder changes.
    /// </summary>
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime => Engine.FrameTime;
    }

    public static class Input
    {
        internal static bool down, held, up;
        public static Vector3 mousePosition { get; internal set; }
        /// <summary>
        /// Only button 0 can ever answer true in this stub, while Unity also reports the right and
        /// middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1080 by 1920 in this stub, unlike Unity, which reports the real
        /// screen or window size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public enum RuntimePlatform { IPhonePlayer, Android }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>
        /// This is always Android here, unlike Unity, which reports the platform the player
        /// actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isPlaying => true;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>
        /// The folder named by GAME_DATA_PATH, or ~/.tilegame when it is not set.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".tilegame");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void OpenURL(string url) => Engine.Print("open " + url);
    }

    /// <summary>
    /// Kept in prefs.txt in the persistent data folder, one key=value a line, written at each change.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> _values;
        private static string _path;

        private static Dictionary<string, string> Values
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "prefs.txt");
                if (_values == null || path != _path)
                {
                    _path = path;
                    _values = new Dictionary<string, string>();
                    if (File.Exists(path))
                        foreach (string line in File.ReadAllLines(path))
                        {
                            int i = line.IndexOf('=');
                            if (i > 0) _values[line.Substring(0, i)] = line.Substring(i + 1);
                        }
                }
                return _values;
            }
        }

        private static void Set(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value.ToString());
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteAll() { Values.Clear(); Save(); }

        public static void Save()
        {
            var lines = new List<string>();
            foreach (var pair in Values) lines.Add(pair.Key + "=" + pair.Value);
            File.WriteAllLines(_path, lines);
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Print(message?.ToString());
        public static void LogWarning(object message) => Engine.Print("warning: " + message);
    }

    /// <summary>
    /// Answers just the calls that ask Android's package manager whether an app is installed, from
    /// the packages that the player was given.
    /// </summary>
    public class AndroidJavaObject
    {
        internal readonly string kind;
        public AndroidJavaObject(string className, params object[] args) { kind = className; }

        public T Call<T>(string methodName, params object[] args)
        {
            object result = null;
            if (methodName == "getPackageManager")
                result = new AndroidJavaObject("android.content.pm.PackageManager");
            else if (methodName == "getLaunchIntentForPackage" && Engine.InstalledPackages.Contains((string)args[0]))
                result = new AndroidJavaObject("android.content.Intent");
            return (T)result;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
        /// <summary>
        /// The field name is ignored and an Activity object is always returned, unlike Unity, which
        /// reads the named static Java field.
        /// </summary>
        public T GetStatic<T>(string fieldName) => (T)(object)new AndroidJavaObject("android.app.Activity");
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera);
    }

    public class GUIStyle
    {
        public static GUIStyle none => new GUIStyle();
        public float fixedHeight;
    }

    public class GUISkin
    {
        public GUIStyle label = new GUIStyle(), textField = new GUIStyle(), button = new GUIStyle();
    }

    public class GUILayoutOption { }

    /// <summary>
    /// A button answers true on the frame a tap is released inside it; GUI y runs down from the top.
    /// </summary>
    public static class GUI
    {
        public static GUISkin skin { get; } = new GUISkin();

        public static bool Button(Rect rect, string text, GUIStyle style)
        {
            Vector3 p = Input.mousePosition;
            return Input.up && rect.Contains(new Vector2(p.x, Screen.height - p.y));
        }
    }

    /// <summary>
    /// A button answers true once after the loop's "gui LABEL"; a text field gives the text of
    /// "type TEXT" once. Layout does nothing.
    /// </summary>
    public static class GUILayout
    {
        internal static string pressed, typed;

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            Engine.guiLabels.Add(text);
            if (pressed != text) return false;
            pressed = null;
            return true;
        }

        public static string TextField(string text, params GUILayoutOption[] options)
        {
            if (typed == null) return text;
            text = typed;
            typed = null;
            return text;
        }

        public static GUILayoutOption Width(float width) => new GUILayoutOption();
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void BeginArea(Rect rect) { }
        public static void EndArea() { }
        public static void FlexibleSpace() { }
    }
}
