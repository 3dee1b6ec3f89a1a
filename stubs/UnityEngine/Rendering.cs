// Stand-in for Unity's cameras, textures, sprites, particles and immediate-mode GUI. Nothing is
// drawn: cameras map points orthographically, textures carry a size and encode a real (blank)
// PNG, and GUI.Button answers pointer releases inside its rect. Part of the plain Unity stand-in.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 384f;
        public RenderTexture targetTexture;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
        }

        private float UnitsPerPixel { get { return orthographicSize / (Screen.height / 2f); } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float u = UnitsPerPixel;
            // Unity maps through the camera's projection and rotation; this stub always maps
            // orthographically from the position alone, ignores rotation, and adds p.z to the
            // camera's z.
            return new Vector3(c.x + (p.x - Screen.width / 2f) * u, c.y + (p.y - Screen.height / 2f) * u, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float u = UnitsPerPixel;
            return new Vector3((p.x - c.x) / u + Screen.width / 2f, (p.y - c.y) / u + Screen.height / 2f, p.z - c.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 s = WorldToScreenPoint(p);
            return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
        }

        /// <summary>Draws nothing.</summary>
        public void Render() { }
    }

    public enum TextureFormat { RGB24 = 3 }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        /// <summary>The screen holds nothing drawn, so the pixels read stay blank.</summary>
        public void ReadPixels(Rect source, int destX, int destY) { }

        public void Apply() { }

        /// <summary>A real PNG of this size, every pixel white.</summary>
        public byte[] EncodeToPNG()
        {
            using (var ms = new MemoryStream())
            {
                ms.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
                var header = new byte[13];
                WriteBE(header, 0, (uint)width);
                WriteBE(header, 4, (uint)height);
                header[8] = 8; header[9] = 2;
                Chunk(ms, "IHDR", header);
                var raw = new byte[(width * 3 + 1) * height];
                for (int row = 0; row < height; row++)
                {
                    int start = row * (width * 3 + 1);
                    for (int i = 1; i <= width * 3; i++) raw[start + i] = 255;
                }
                using (var z = new MemoryStream())
                {
                    using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) zs.Write(raw, 0, raw.Length);
                    Chunk(ms, "IDAT", z.ToArray());
                }
                Chunk(ms, "IEND", new byte[0]);
                return ms.ToArray();
            }
        }

        /// <summary>Takes the image's size from a PNG's header; false for anything else.</summary>
        public bool LoadImage(byte[] data)
        {
            // Unity's LoadImage also accepts JPG and replaces the pixel data; this stub reads only
            // a PNG's width and height and keeps no pixels.
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            width = (int)ReadBE(data, 16);
            height = (int)ReadBE(data, 20);
            return true;
        }

        private static void Chunk(Stream s, string type, byte[] data)
        {
            var len = new byte[4];
            WriteBE(len, 0, (uint)data.Length);
            s.Write(len, 0, 4);
            byte[] typeAndData = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            s.Write(typeAndData, 0, typeAndData.Length);
            var crc = new byte[4];
            WriteBE(crc, 0, Crc(typeAndData));
            s.Write(crc, 0, 4);
        }

        private static uint Crc(byte[] bytes)
        {
            uint c = 0xffffffff;
            foreach (byte b in bytes)
            {
                c ^= b;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xedb88320 ^ (c >> 1) : c >> 1;
            }
            return c ^ 0xffffffff;
        }

        private static void WriteBE(byte[] b, int at, uint v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        private static uint ReadBE(byte[] b, int at)
        {
            return (uint)(b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3]);
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            // The rect, pivot and pixelsPerUnit that Unity builds the sprite from are ignored; the
            // sprite keeps only the texture.
            return new Sprite { texture = texture };
        }
    }

    public sealed class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    /// <summary>Emits nothing; keeps its play state.</summary>
    public sealed class ParticleSystem : Component
    {
        public struct ShapeModule
        {
            public float radius;
        }

        [SerializeField] private ShapeModule m_Shape;
        [SerializeField] private bool m_Playing = true;
        [NonSerialized] private bool paused;

        public ShapeModule shape { get { return m_Shape; } }
        public bool isPlaying { get { return m_Playing && !paused; } }
        public bool isPaused { get { return paused; } }
        public void Pause() { if (m_Playing) paused = true; }
        public void Play() { m_Playing = true; paused = false; }
    }

    public class GUIStyle { }

    public sealed class GUILayoutOption { }

    public static class GUI
    {
        public static int depth;
        public static Matrix4x4 matrix;

        public static bool Button(Rect position, string text) { return Released(position); }
        public static bool Button(Rect position, Texture image, GUIStyle style) { return Released(position); }

        /// <summary>True on the frame the pointer is released inside the rect (GUI y runs down).</summary>
        private static bool Released(Rect r)
        {
            // Unity's GUI.Button also needs the press to have started on the button; this stub
            // looks only at where the pointer is released.
            if (!Input.GetMouseButtonUp(0)) return false;
            Vector3 p = Input.mousePosition;
            return r.Contains(new Vector2(p.x, Screen.height - p.y));
        }
    }

    /// <summary>No layout is made, so no layout button is ever hit.</summary>
    public static class GUILayout
    {
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
        public static string TextArea(string text, params GUILayoutOption[] options) { return text; }
        public static bool Button(string text, params GUILayoutOption[] options) { return false; }
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
    }
}
