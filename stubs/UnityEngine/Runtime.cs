// Stand-in for Unity's runtime services (Application, Screen, SystemInfo, Time, Input, Debug,
// PlayerPrefs, Resources, LayerMask) and the inspector attributes. Answers come from the Engine's
// settings; time advances by frames only. Part of the plain Unity stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        internal static void ResetEvents() { logMessageReceived = null; targetFrameRate = -1; }

        internal static void Report(string message, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(message, stackTrace, type);
        }

        public static int targetFrameRate = -1;
        public static RuntimePlatform platform { get { return Engine.Platform; } }
        public static bool isEditor { get { return Engine.IsEditor; } }
        /// <summary>
        /// This is always true in this stub, whereas Unity reports false in the editor outside play
        /// mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static string persistentDataPath { get { return Engine.PersistentDataPath; } }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        public static NetworkReachability internetReachability { get { return Engine.Reachability; } }

        /// <summary>Nothing is opened here: the address is recorded and logged.</summary>
        public static void OpenURL(string url)
        {
            Engine.OpenedUrls.Add(url);
            Debug.Log("[Application] OpenURL " + url);
        }

        public static void Quit()
        {
            Debug.Log("[Application] Quit");
            Engine.ApplicationQuit();
        }

        /// <summary>Writes a blank PNG of the screen's size, relative to persistentDataPath.</summary>
        public static void CaptureScreenshot(string filename)
        {
            string path = Path.IsPathRooted(filename) ? filename : Path.Combine(persistentDataPath, filename);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, new Texture2D(Screen.width, Screen.height).EncodeToPNG());
        }
    }

    public static class Screen
    {
        public static int width { get { return Engine.ScreenWidth; } }
        public static int height { get { return Engine.ScreenHeight; } }
    }

    public static class SystemInfo
    {
        public static int graphicsMemorySize { get { return Engine.GraphicsMemoryMB; } }
    }

    public static class Time
    {
        public static float time { get { return (float)Engine.time; } }
        public static float deltaTime { get { return Engine.FrameTime; } }
        /// <summary>
        /// This returns the same frame-driven clock as time, whereas Unity reads real elapsed time,
        /// which ignores timeScale and advances between frames.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)Engine.time; } }
    }

    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32 }

    /// <summary>The pointer is mouse button 0; the host's pointer and key calls feed it.</summary>
    public static class Input
    {
        private static bool downThisFrame, upThisFrame;
        private static readonly HashSet<KeyCode> keysThisFrame = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }

        internal static void Reset()
        {
            downThisFrame = upThisFrame = false;
            keysThisFrame.Clear();
            mousePosition = Vector3.zero;
        }

        internal static void BeginFrame()
        {
            downThisFrame = upThisFrame = false;
            keysThisFrame.Clear();
        }

        internal static void Press(Vector3 p) { mousePosition = p; downThisFrame = true; }
        internal static void Move(Vector3 p) { mousePosition = p; }
        internal static void Release(Vector3 p) { mousePosition = p; upThisFrame = true; }
        internal static void KeyDown(KeyCode k) { keysThisFrame.Add(k); }

        public static bool GetMouseButtonDown(int button) { return button == 0 && downThisFrame; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && upThisFrame; }
        public static bool GetKeyDown(KeyCode key) { return keysThisFrame.Contains(key); }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return Engine.DebugBuild; } }

        public static void Log(object message) { Write(message, LogType.Log); }
        public static void LogWarning(object message) { Write(message, LogType.Warning); }
        public static void LogError(object message) { Write(message, LogType.Error); }

        public static void LogException(Exception exception)
        {
            Engine.Write("Exception: " + exception, true);
            Application.Report(exception.Message, exception.StackTrace, LogType.Exception);
        }

        private static void Write(object message, LogType type)
        {
            string text = message == null ? "Null" : message.ToString();
            Engine.Write(type == LogType.Log ? text : type + ": " + text, type == LogType.Error);
            Application.Report(text, string.Empty, type);
        }
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        internal static void Reset() { ints.Clear(); }

        public static int GetInt(string key) { return ints.TryGetValue(key, out int v) ? v : 0; }
        public static void SetInt(string key, int value) { ints[key] = value; }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    /// <summary>
    /// Text assets are read from the output's Resources folder (any extension); an AudioMixer is
    /// built from such a text asset; an AudioClip is a blank one-second clip named after the path's
    /// last part; prefabs come from the host's registered builders. Anything else is null.
    /// </summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(TextAsset)) return ReadText(path) as T;
            if (typeof(T) == typeof(Audio.AudioMixer))
            {
                TextAsset asset = ReadText(path);
                return asset == null ? null : Audio.AudioMixer.Parse(asset) as T;
            }
            if (typeof(T) == typeof(AudioClip)) return new AudioClip(path.Substring(path.LastIndexOf('/') + 1), 1f) as T;
            GameObject prefab = Engine.LoadPrefab(path);
            if (prefab == null) return null;
            if (typeof(T) == typeof(GameObject)) return prefab as T;
            return prefab.GetComponent<T>();
        }

        private static TextAsset ReadText(string path)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? string.Empty);
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault();
            return file == null ? null : new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
        }

        /// <summary>
        /// This does nothing and returns nothing in this stub, whereas Unity's version starts
        /// unloading assets that are no longer referenced and returns an AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }

    public static class LayerMask
    {
        private static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        /// <summary>
        /// Only the built-in names listed above resolve in this stub. Layers added in a project's
        /// tag and layer settings give -1 here, though Unity returns their index.
        /// </summary>
        public static int NameToLayer(string layerName) { return Array.IndexOf(builtIn, layerName); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public abstract class PropertyAttribute : Attribute { }

    public sealed class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type m_Type;
        public RequireComponent(Type requiredComponent) { m_Type = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }
}
