using System;
using Scaffolding;

/// <summary>
/// The parents area's banner: a web view overlay that loads the banner page, shows or hides it, and
/// passes on what the page sends through JavaScript.
/// </summary>
public class BannerWebViewOverlay : WebViewOverlay
{
	public Action<string> PageCalledJS;

	public override void Setup(ViewManagerBase manager)
	{
		base.Setup(manager);
		_webView.JavascriptSent += HandleJavascriptSent;
	}

	public void LoadBanner()
	{
		_webView.LoadBanner();
	}

	public void ToggleVisibility(bool visible)
	{
		_webView.ToggleVisibility(visible);
	}

	void HandleJavascriptSent(string js)
	{
		if (PageCalledJS != null)
		{
			PageCalledJS(js);
		}
	}
}
