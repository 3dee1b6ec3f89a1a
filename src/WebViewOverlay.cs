/*
 * Wraps an SBWebView child in a view that loads one of five parents-area pages chosen by the show
 * data. It shows a loading indicator until the page reports loaded or closed. Setup passes the
 * canvas scale factor to the web view and subscribes to its events before any page loads.
 * OnHideStart clears the shared self-manage flag and drops the web view callbacks.
 */
using UnityEngine;
using System;
using Scaffolding;
using ValnoNor.Utils;

public class WebViewOverlay : AbstractView
{
	public enum Pages
	{
		MoreGames,
		Terms,
		Privacy,
		Contact,
		Permissions
	}

	protected SBWebView _webView;
	private GameObject _loader;
	public Action PageLoaded;
	public Action PageClosed;

	public override void Setup (ViewManagerBase manager)
	{
		base.Setup (manager);

		float scaleFactor = transform.Find ("Canvas").GetComponent<Canvas> ().scaleFactor;

		_webView = transform.Find ("WebView").GetComponent<SBWebView>();
		_webView.ScaleFactor = scaleFactor;
		_webView.Setup();
		_webView.HidePage();
		_webView.PageLoaded += HandlePageLoaded;
		_webView.PageClosed += HandlePageClosed;

		_loader = transform.Find("Canvas/Loading").gameObject;
		_loader.SetActive(false);
	}

	public override void OnShowStart (SObject data)
	{
		if(data != null) {
			// The Page int maps by enum order, 0 MoreGames to 4 Permissions; any other value
			// matches no case and loads nothing. A ShowLoader key with any value turns the loader
			// on.
			LoadPage((Pages)data.GetInt("Page"));

			if(data.HasKey("ShowLoader"))
			{
				_loader.SetActive(true);
			}
			
		}

		base.OnShowStart (data);
	}
	
	public void LoadPage(Pages page)
	{
		switch(page)
		{
			case Pages.MoreGames:
				_webView.LoadMoreGames();
				break;
			case Pages.Terms:
				_webView.LoadTerms();
				break;
			case Pages.Contact:
				_webView.LoadContact();
				break;
			case Pages.Privacy:
				_webView.LoadPrivacy();
				break;
			case Pages.Permissions:
				_webView.LoadPermissions();
				break;
		}
	}

	public override void OnShowComplete ()
	{
		base.OnShowComplete ();
	}

	public void ShowLoading()
	{
		_loader.SetActive(true);
		// Sets the static flag, so every SBWebView then handles close, load and link messages
		// itself.
		_webView.ShouldSelfManage();
	}

	#region Page Events

	private void HandlePageLoaded()
	{
		_webView.ToggleVisibility(true);
		_loader.SetActive(false);

		if(PageLoaded != null)
		{
			PageLoaded();
		}
	}

	private void HandlePageClosed()
	{
		_loader.SetActive(false);

		if(PageClosed != null)
		{
			PageClosed();
		}
	}

	#endregion

	/// <summary>
	/// Marks the current page as loaded from outside, running the once-only handling in
	/// SBWebView.Loaded.
	/// </summary>
	public void LoadPage () {
		_webView.Loaded ();
	}

	public void ExternalClose ()
	{
		_webView.ExternalClose ();
	}

	public void ClosePage ()
	{
		_webView.Close();
	}

	public void CallJS (string s) {
		_webView.ShowExternalLink(s);
	}

	public bool ShowingPage ()
	{
		return _webView.ShowingPage();
	}

	public override void OnHideStart ()
	{
		SBWebView.shouldSelfManange = false;
		_webView.KillCallbacks();
		base.OnHideStart ();
	}
	
	public override void OnHideComplete ()
	{
		base.OnHideComplete ();
	}
}
