// Stand-in for Unity's device-facing classes (WWW, WebCamTexture, AndroidJavaClass, Handheld).
// Answers come from the Engine's settings; files stay on this machine. Part of the plain Unity
// stand-in.
using System;
using System.IO;
using System.Net;

namespace UnityEngine
{
    /// <summary>Reads local files (file: URLs), a frame after it is made; there is no network.</summary>
    public sealed class WWW
    {
        private readonly int madeOnFrame = Engine.frameCount;

        public WWW(string url)
        {
            if (url.StartsWith("file:", StringComparison.Ordinal))
            {
                string path = url.Substring("file:".Length);
                if (path.StartsWith("//", StringComparison.Ordinal)) path = path.Substring(2);
                if (File.Exists(path)) bytes = File.ReadAllBytes(path);
                else error = "Couldn't open file " + path;
            }
            else error = "Cannot connect to destination host";
        }

        public bool isDone { get { return Engine.frameCount > madeOnFrame; } }
        public string error { get; private set; }
        public byte[] bytes { get; private set; }

        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(0, 0);
                t.LoadImage(bytes);
                return t;
            }
        }

        public static string UnEscapeURL(string s) { return WebUtility.UrlDecode(s); }
    }

    public struct WebCamDevice
    {
        /// <summary>For the host's settings (Engine.WebCamDevices); Unity makes these itself.</summary>
        public WebCamDevice(string name, bool isFrontFacing) { this.name = name; this.isFrontFacing = isFrontFacing; }

        public string name { get; }
        public bool isFrontFacing { get; }
    }

    public sealed class WebCamTexture : Texture
    {
        public static WebCamDevice[] devices { get { return Engine.WebCamDevices; } }
    }

    /// <summary>Only the screenshot plug-in's gallery call exists here; it copies into the gallery.</summary>
    public sealed class AndroidJavaClass
    {
        private readonly string className;

        public AndroidJavaClass(string className) { this.className = className; }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            if (methodName == "addImageToGallery" && args.Length == 1)
            {
                return (T)(object)SB_AndroidNative.CopyInto("Gallery", (string)args[0], Path.GetFileName((string)args[0]));
            }
            Debug.LogError("AndroidJavaException: " + className + "." + methodName + " is not in the stand-in");
            return default(T);
        }
    }

    public static class Handheld
    {
        public static void StartActivityIndicator() { Debug.Log("[device] activity indicator shown"); }
    }
}
