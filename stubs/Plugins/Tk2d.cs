// Stand-in for 2D Toolkit (tk2d), a renderer plug-in: a plain one. Sprites are named blank
// placeholders of a fixed size (100 x 100 units; Engine.SetSpriteSize changes one); the sprite
// animator plays any clip as a blank one-second clip and then raises AnimationCompleted; the
// camera gives its screen extents and zoom.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteCollectionData : UnityEngine.Object
{
    private static readonly List<string> names = new List<string> { string.Empty };
    internal static readonly Dictionary<string, Vector2> sizes = new Dictionary<string, Vector2>();

    internal static int IdFor(string name)
    {
        int id = names.IndexOf(name);
        if (id >= 0) return id;
        names.Add(name);
        return names.Count - 1;
    }

    internal static string NameFor(int id) { return id >= 0 && id < names.Count ? names[id] : string.Empty; }

    internal static Vector2 SizeOf(string name) { return sizes.TryGetValue(name, out Vector2 s) ? s : new Vector2(100, 100); }
}

public class tk2dSpriteDefinition
{
    public string name;
}

public class tk2dSystem
{
    public static string CurrentPlatform = string.Empty;
}

public abstract class tk2dBaseSprite : MonoBehaviour
{
    [SerializeField] private string m_SpriteName = string.Empty;
    [SerializeField] private Color m_Color = Color.white;
    [SerializeField] private int m_SortingOrder;

    public int spriteId
    {
        get { return tk2dSpriteCollectionData.IdFor(m_SpriteName); }
        set { m_SpriteName = tk2dSpriteCollectionData.NameFor(value); }
    }

    public tk2dSpriteDefinition CurrentSprite { get { return new tk2dSpriteDefinition { name = m_SpriteName }; } }
    public Color color { get { return m_Color; } set { m_Color = value; } }
    public int SortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }

    public void SetSprite(string spriteName) { m_SpriteName = spriteName; }
    public void SetSprite(int newSpriteId) { spriteId = newSpriteId; }
    public int GetSpriteIdByName(string spriteName) { return tk2dSpriteCollectionData.IdFor(spriteName); }

    /// <summary>Local bounds, centred on the sprite's origin.</summary>
    public virtual Bounds GetBounds() { return new Bounds(Vector3.zero, tk2dSpriteCollectionData.SizeOf(m_SpriteName)); }

    /// <summary>
    /// Always the same box as GetBounds, since no placeholder is trimmed; in tk2d the untrimmed box
    /// can be larger than the trimmed one.
    /// </summary>
    public Bounds GetUntrimmedBounds() { return GetBounds(); }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite
{
    public Vector2 dimensions = new Vector2(100, 100);

    public override Bounds GetBounds() { return new Bounds(Vector3.zero, dimensions); }
}

public class tk2dSpriteAnimationClip
{
    public string name;
    public float fps = 30f;
    public int frames = 30;
}

public class tk2dSpriteAnimator : MonoBehaviour, IFrameTicker
{
    [NonSerialized] private tk2dSpriteAnimationClip clip;
    [NonSerialized] private float clipTime;
    [NonSerialized] private bool playing;

    public event Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

    public bool Playing { get { return playing; } }
    public tk2dSpriteAnimationClip CurrentClip { get { return clip; } }

    public void Play(string name)
    {
        clip = new tk2dSpriteAnimationClip { name = name };
        clipTime = 0f;
        playing = true;
    }

    public void PlayFromFrame(int frame)
    {
        if (clip == null) return;
        clipTime = frame / clip.fps;
        playing = true;
    }

    public void StopAndResetFrame()
    {
        playing = false;
        clipTime = 0f;
    }

    void IFrameTicker.Advance(float deltaTime)
    {
        if (!playing) return;
        clipTime += deltaTime;
        if (clipTime < clip.frames / clip.fps) return;
        playing = false;
        AnimationCompleted?.Invoke(this, clip);
    }
}

public class tk2dCamera : MonoBehaviour
{
    public static tk2dCamera Instance;

    public float ZoomFactor = 1f;

    public Camera ScreenCamera { get { return GetComponent<Camera>(); } }

    /// <summary>The screen in world units, centred on the camera.</summary>
    public Rect ScreenExtents
    {
        get
        {
            float w = Screen.width / ZoomFactor, h = Screen.height / ZoomFactor;
            return new Rect(-w / 2f, -h / 2f, w, h);
        }
    }

    private void Awake() { if (Instance == null) Instance = this; }
}

public class tk2dCameraAnchor : MonoBehaviour
{
    public Camera AnchorCamera;

    /// <summary>
    /// Moves nothing in this stub; in tk2d this call repositions the anchor against its camera's
    /// edges at once.
    /// </summary>
    public void ForceUpdateTransform() { }
}
