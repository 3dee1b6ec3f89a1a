// Stand-in for the native web view plug-in (WebViewObject), a plain one: no page is shown or
// fetched. It keeps the URL and visibility; a file:// page that exists, or any http(s) page,
// reports loaded a frame after LoadURL, and a missing file reports an error. The host sends what
// the showing page says ("load", "close", "exitlink?url=...") through Engine.PageMessage. As the
// plug-in's native side calls back by GameObject name, every callback goes to the oldest live
// WebViewObject of that name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class WebViewObject : MonoBehaviour, IFrameTicker
{
    private static readonly List<WebViewObject> loadOrder = new List<WebViewObject>();
    private static readonly List<WebViewObject> created = new List<WebViewObject>();

    private Action<string> callback;
    private Action<string> onError;
    private Action<string> onLoaded;
    private string pendingUrl;
    private int loadFrame;

    public float scaleFactor;

    public string Url { get; private set; }
    public bool Visible { get; private set; }

    internal static void Reset() { loadOrder.Clear(); created.Clear(); }

    private void Awake() { created.Add(this); }

    /// <summary>The object the native side's callbacks reach: the oldest live one of this name.</summary>
    private WebViewObject Receiver { get { return created.First(v => v != null && v.name == name); } }

    /// <summary>The visible view that loaded last: the page the user sees.</summary>
    internal static bool SendFromPage(string message)
    {
        WebViewObject view = loadOrder.LastOrDefault(v => v != null && v.Visible && v.Url != null);
        Action<string> receive = view == null ? null : view.Receiver.callback;
        if (receive == null) return false;
        Debug.Log("[webview] page says " + message);
        receive(message);
        return true;
    }

    public void Init(Action<string> cb = null, bool transparent = false, string ua = "", Action<string> err = null, Action<string> ld = null, bool enableWKWebView = false)
    {
        callback = cb;
        onError = err;
        onLoaded = ld;
    }

    public void ClearCache() { }

    public void SetVisibility(bool visible) { Visible = visible; }

    public void SetSize(Vector2 size, Vector2 center) { }

    public void SetMargins(int left, int top, int right, int bottom) { }

    public void LoadURL(string url)
    {
        Url = url;
        pendingUrl = url;
        loadFrame = Engine.frameCount;
        loadOrder.Remove(this);
        loadOrder.Add(this);
        Debug.Log("[webview] load " + url);
    }

    void IFrameTicker.Advance(float deltaTime)
    {
        if (pendingUrl == null || loadFrame == Engine.frameCount) return;
        string url = pendingUrl;
        pendingUrl = null;
        bool missing = url.StartsWith("file://", StringComparison.Ordinal) && !File.Exists(Uri.UnescapeDataString(url.Substring("file://".Length)));
        if (missing) Receiver.onError?.Invoke("file not found: " + url);
        else Receiver.onLoaded?.Invoke(url);
    }
}
