/*
 * Hosts a WebViewObject child and loads parents-area pages into it. A page is either a remote URL
 * built from CMS text or, when offline, a bundled file copied out of StreamingAssets. Setup must
 * run first, because every other method uses the child it creates. Each Load method calls ReInit,
 * sizes the view and hands a URL to LoadPage, which arms a 20-second timeout that closes the page
 * unless Loaded stops it. The ReInit callbacks either forward view messages to the public
 * delegates or, when the static shouldSelfManange flag is set, close, show the page or open links
 * here.
 */
using UnityEngine;
using System.Collections;
using System;
using ValnoNor;
using ValnoNor.Utils;
using System.Collections.Generic;
using ValnoNor.Appstore;
using System.IO;

public class SBWebView : MonoBehaviour 
{
	/// <summary>
	/// Seconds LoadPageTimeout waits before closing a page that has not reported loading.
	/// </summary>
	private const int PAGE_TIMEOUT = 20;
	
	public Vector2 WebViewCenter = new Vector2(0, 0);
	public Vector2 WebViewSize = new Vector2(652, 210);

	public Action PageLoaded;
	public Action PageClosed;
	/// <summary>
	/// Receives the raw exitlink message when events are forwarded instead of handled here.
	/// </summary>
	public Action<string> JavascriptSent;
	/// <summary>
	/// Copied onto the WebViewObject before each banner load; WebViewOverlay sets it from its
	/// canvas scale factor.
	/// </summary>
	public float ScaleFactor;

	private WebViewObject webViewObject;
	private bool _showingPage = false;
	private bool _setup = false;
	/// <summary>
	/// Guards Loaded so PageLoaded and ShowPage run once per LoadPage call; LoadPage clears it
	/// again.
	/// </summary>
	private bool _loaded = false;

	/// <summary>
	/// Static, so it is shared by every SBWebView. When false, the callbacks and ExternalClose only
	/// invoke the delegates. When true, Close, Loaded and ShowExternalLink run here instead, and
	/// Close and Loaded raise the delegates themselves.
	/// </summary>
	public static bool shouldSelfManange = false;

	public void Setup()
	{
		// Creates the native view holder as a child so OnDestroy can find and destroy it; every
		// other method needs this to have run.
		webViewObject = new  GameObject("WebViewObject").AddComponent<WebViewObject>();
		webViewObject.ClearCache();
		webViewObject.transform.SetParent(transform);
		webViewObject.SetVisibility(true);
	}

	public void ShouldSelfManage()
	{
		SBWebView.shouldSelfManange = true;
	}

	public void ReInit()
	{
		// Init is skipped only when it already ran and the device is online; offline, every load
		// re-initialises the view.
		if(_setup == true && IsOnline() == true)
		{
			return;
		}

		_setup = true;
		
		webViewObject.Init(
		(msg) => {
			if(msg == "close")
			{
				if(!SBWebView.shouldSelfManange)
				{
					PageClosed();
					return;	
				}
			
				Close ();
			}
			else if(msg.Contains("exitlink"))
			{
				if(!SBWebView.shouldSelfManange)
				{
					JavascriptSent(msg);
					return;	
				}

				ShowExternalLink(msg);

			}
			else if(msg.Contains("load"))
			{
				if(!SBWebView.shouldSelfManange)
				{
					PageLoaded();
					return;	
				}

				Loaded();

			}
		},
		true,
		"Mozilla/5.0 (iPhone; CPU iPhone OS 7_1_2 like Mac OS X) AppleWebKit/537.51.2 (KHTML, like Gecko) Version/7.0 Mobile/11D257 Safari/9537.53",
		(msg) => {
			// Any message on this callback ends the page, either forwarded as PageClosed or
			// handled by Close.
			if(!SBWebView.shouldSelfManange)
			{
				PageClosed();
				return;
			}
			
			Close ();
		},
		(msg) => {
			// Navigation to about:blank counts as closing the page; any other value counts as the
			// page having loaded.
			if(msg == "about:blank")
			{
				if(!SBWebView.shouldSelfManange)
				{
					PageClosed();
					return;	
				}
			
				Close ();
			}
			else
			{
				if(!SBWebView.shouldSelfManange)
				{
					PageLoaded();
					return;	
				}

				Loaded();
			}
		},
		Application.isEditor
		);
	}

	private IEnumerator LoadPageTimeout()
	{
		// Reached only if neither Loaded nor a later LoadPage has stopped this coroutine first.
		yield return new WaitForSeconds (PAGE_TIMEOUT);
		Close ();
	}

	/** For cleanup
	*/
	public void KillCallbacks()
	{
		// Re-runs Init with no callbacks and an empty user agent, replacing the handlers set in
		// ReInit.
		webViewObject.Init(null, true, string.Empty, null, null, true);
	}

	/// <summary>
	/// Same close handling as the view callbacks, for callers outside this class.
	/// </summary>
	public void ExternalClose ()
	{
		if(!SBWebView.shouldSelfManange)
		{
			PageClosed();
			return;	
		}

		Close (); 
	}

	public void Close ()
	{
		// Clears the showing flag and hides the view before notifying listeners.
		HidePage();
		ToggleVisibility(false);

		if(PageClosed != null)
		{
			PageClosed();
		}
	}

	public void Loaded ()
	{
		if(_loaded == true)
		{
			return;
		}
		
		_loaded = true;

		if(PageLoaded != null)
		{
			PageLoaded();
		}

		// ShowPage runs after the listener call, so a PageLoaded listener still sees ShowingPage
		// return false.
		ShowPage();
		StopCoroutine ("LoadPageTimeout");
	}

	public bool ShowingPage ()
	{
		return _showingPage;
	}

	public void LoadBanner (bool forceSize = false)
	{
		ReInit();

		// The banner keeps the WebViewSize and WebViewCenter frame, unlike full-size pages, which
		// QueueFullSize sets to zero margins.
		webViewObject.scaleFactor = ScaleFactor;
		webViewObject.SetSize(WebViewSize, WebViewCenter);

		if(forceSize)
		{
			webViewObject.SetSize(WebViewSize, WebViewCenter);
		}

		string thePage = string.Empty;

		if(IsOnline())
		{
			// The online URL is ParentsAreaURL + BannerURL + "bid=" + bundle id, and LoadPage
			// appends the platform and locale parameters; offline, the CMS text is a path relative
			// to StreamingAssets.
			thePage = Services.CMS.GetText(Strings.ParentsAreaURL) + Services.CMS.GetText(Strings.BannerURL) + "bid=" + Services.CMS.GetText(Strings.parents_area_bundle_id);
			LoadPage(thePage, false);
		}
		else 
		{
			thePage = Services.CMS.GetText(Strings.BannerURLOffline);
			LoadPage(thePage, true);
		}


	}

	private bool IsOnline()
	{
		// Any reachability other than NotReachable, carrier data included, counts as online; this
		// says nothing about whether the server answers.
		NetworkReachability net = Application.internetReachability;
		
		if(net != NetworkReachability.NotReachable) 
		{ 
			return true;
		}
		
		return false;
	}

	private void QueueFullSize ()
	{
		// Zero margins on all four sides, unlike the sized banner frame.
		ReInit();

		webViewObject.SetMargins(0, 0, 0, 0);
	}
	
	/// <summary>
	/// Each page loader below follows the LoadBanner pattern with its own CMS keys.
	/// </summary>
	public void LoadMoreGames ()
	{
		QueueFullSize();

		string thePage = string.Empty;

		if(IsOnline())
		{
			thePage = Services.CMS.GetText(Strings.ParentsAreaURL) + Services.CMS.GetText(Strings.MoreGamesURL) + "bid=" + Services.CMS.GetText(Strings.parents_area_bundle_id);
			LoadPage(thePage, false);
		}
		else
		{
			thePage = Services.CMS.GetText(Strings.MoreGamesURLOffline);
			LoadPage(thePage, true);
		}
	}

	public void LoadTerms ()
	{
		QueueFullSize();

		string thePage = string.Empty;

		if(IsOnline())
		{
			thePage = Services.CMS.GetText(Strings.ParentsAreaURL) + Services.CMS.GetText(Strings.TermsURL) + "bid=" + Services.CMS.GetText(Strings.parents_area_bundle_id);
			LoadPage(thePage, false);
		}
		else 
		{
			thePage = Services.CMS.GetText(Strings.TermsURLOffline);
			LoadPage(thePage, true);			
		}
	}

	public void LoadPrivacy ()
	{
		QueueFullSize();

		string thePage = string.Empty;

		if(IsOnline())
		{
			thePage = Services.CMS.GetText(Strings.ParentsAreaURL) + Services.CMS.GetText(Strings.PrivacyURL) + "bid=" + Services.CMS.GetText(Strings.parents_area_bundle_id);
			LoadPage(thePage, false);
		}
		else 
		{
			thePage = Services.CMS.GetText(Strings.PrivacyURLOffline);
			LoadPage(thePage, true);
		}
	}

	public void LoadContact ()
	{
		QueueFullSize();

		string thePage = string.Empty;

		if(IsOnline())
		{
			thePage = Services.CMS.GetText(Strings.ParentsAreaURL) + Services.CMS.GetText(Strings.ContactURL) + "bid=" + Services.CMS.GetText(Strings.parents_area_bundle_id);
			LoadPage(thePage, false);
		}
		else 
		{
			thePage = Services.CMS.GetText(Strings.ContactURLOffline);
			LoadPage(thePage, true);
		}
	}

	public void LoadPermissions ()
	{
		QueueFullSize();
		
		string thePage = string.Empty;
		
		if(IsOnline())
		{
			thePage = Services.CMS.GetText(Strings.ParentsAreaURL) + Services.CMS.GetText(Strings.PermissionsURL) + "bid=" + Services.CMS.GetText(Strings.parents_area_bundle_id);
			LoadPage(thePage, false);
		}
		else 
		{
			thePage = Services.CMS.GetText(Strings.PermissionsURLOffline);
			LoadPage(thePage, true);
		}
	}

	private int GetPlatformAsInt()
	{
		// Returns 0 for iOS, 1 for GooglePlay, 2 for Amazon and -1 for any other platform; the
		// value becomes the pl query parameter.
		int p = -1;

		switch(Services.BuildSettings.platform)
		{
			case SB_BuildPlatforms.iOS:
				p = 0;
				break;
			case SB_BuildPlatforms.GooglePlay:
				p = 1;
				break;
			case SB_BuildPlatforms.Amazon:
				p = 2;
				break;
		}

		return p;
	}

	private void LoadPage (string page, bool offline = false)
	{
		// Started and stopped by name, since Unity's StopCoroutine(string) only stops coroutines
		// started with the string overload; stopping first leaves a single timer running.
		StopCoroutine ("LoadPageTimeout");
		StartCoroutine ("LoadPageTimeout");

		_loaded = false;
		
		Handheld.StartActivityIndicator();

		if(!offline)
		{
			// A base ending in bid=abc on GooglePlay becomes bid=abc&pl=1&loc=en&wv=1. Spaces are
			// then replaced by %20, the only escaping done.
			page += "&pl=" + GetPlatformAsInt() + "&loc=en&wv=1";

			page = page.Replace(" ", "%20");

			webViewObject.LoadURL(page);	
		}
		else
		{
			// For offline pages, LoadURL is called inside the coroutine after the file is read and
			// copied.
			StartCoroutine(LoadOfflinePage(page));
		}
	}

	private IEnumerator LoadOfflinePage(string page)
	{
		var src = System.IO.Path.Combine (Application.streamingAssetsPath, page);
		var dst = System.IO.Path.Combine (Application.persistentDataPath, page);
		byte[] result = null;
		
		if (src.Contains ("://") == true) {  
			var www = new WWW(src);
			yield return www;
			result = www.bytes;
			
			if(!Directory.Exists(System.IO.Path.Combine(Application.persistentDataPath, "WebViews/ParentsAreaPromo/")))
			{
				Directory.CreateDirectory(System.IO.Path.Combine(Application.persistentDataPath, "WebViews/ParentsAreaPromo/"));
				Directory.CreateDirectory(System.IO.Path.Combine(Application.persistentDataPath, "WebViews/ParentsArea/"));
			}
		} else {
			result = System.IO.File.ReadAllBytes(src);
		}

		// The bundled file is copied to persistent data so it can be opened by a file URL; its
		// folder is made first whichever way the file was read.
		Directory.CreateDirectory (System.IO.Path.GetDirectoryName (dst));
		System.IO.File.WriteAllBytes (dst, result);
		
		// Spaces are escaped the same way as in online URLs.
		webViewObject.LoadURL ("file://" + dst.Replace(" ", "%20"));
	}

	public void ToggleVisibility (bool visible)
	{
		webViewObject.SetVisibility (visible);
	}

	public void HidePage ()
	{
		// Only clears the flag; the view stays visible until ToggleVisibility(false) is called.
		_showingPage = false;
	}

	public void ShowPage ()
	{
		ToggleVisibility (true);
		_showingPage = true;
	}

	public void ShowExternalLink (string urlQuery)
	{
		// For "exitlink?url=abc", removing the prefix leaves "url=abc", so dict maps url to abc. A
		// message without a url parameter throws KeyNotFoundException on the next line.
		urlQuery = urlQuery.Replace("exitlink?", string.Empty);

		Dictionary<string, string> dict = DecodeQueryParameters(urlQuery);

		string url = dict["url"];
		string id = string.Empty;
		string campaignToken = string.Empty;
		string affiliateToken = string.Empty;
		string providerToken = string.Empty;
		string name = string.Empty;
		string album = string.Empty;
		string country = "gb";

		//params from parent area promo
		if(id.Length > 0 && campaignToken.Length > 0)
		{
			if(name == string.Empty)
			{
				name = id;
			}

			AppstoreGameDataVO data = new AppstoreGameDataVO(int.Parse(id), campaignToken, affiliateToken, providerToken);
			
			if(album == "true"){
				Dictionary<string, string> tParams = GetTrackingParams(string.Empty, campaignToken, name);
				tParams.Add("Album", "true");
				Services.Tracking.LogSceneEvent("OpenLink_NativeAppstore", tParams);

				if(Services.BuildSettings.platform == SB_BuildPlatforms.iOS)
				{
					Application.OpenURL("https://itunes.apple.com/"+country+"/album/id" + id + "?app=itunes&at=" + affiliateToken + "&ct=" + campaignToken + "&pt=" + providerToken);
				}
				
			}else{
				Services.Tracking.LogSceneEvent("OpenLink_NativeAppstore", GetTrackingParams(string.Empty, campaignToken, name));
				AppstoreHandler.instance.openAppInStore(data);
			}
			
		}
		else
		{
			
			Debug.Log("GOING TO URL BEFORE ESCAPE::: " + url);
			
			// The url value arrives percent-escaped from the query string and is unescaped before
			// it is tracked and opened.
			url = WWW.UnEscapeURL(url);
			
			Services.Tracking.LogSceneEvent("OpenLink", GetTrackingParams(url, string.Empty, string.Empty));
			
			Debug.Log("GOING TO URL::: " + url);
			
			Application.OpenURL (url);
			
		}
	}
	
	protected Dictionary<string, string> GetTrackingParams (string url, string campaignToken, string id)
	{
		// Every tracking event carries all three keys, with empty strings for the ones that do not
		// apply.
		Dictionary<string, string> dict = new Dictionary<string, string> () {
			{ "TargetURL", url },
			{ "campaignToken", campaignToken },
			{ "id", id }
		};

		return dict;
	}

	public Dictionary<string, string> DecodeQueryParameters(string uri)
	{
		Dictionary<string, string> dict = new Dictionary<string, string>();
		
		// Splits on & and then on =, dropping any ? first, so "a=1&b=2" gives a to 1 and b to 2. A
		// pair without = throws IndexOutOfRangeException, a repeated key throws ArgumentException,
		// and text after a second = in a pair is dropped.
		string[] buffer1 = uri.Split('&');

		for(int i = 0; i < buffer1.Length; i++)
		{
			string[] buffer2 = buffer1[i].Replace("?", string.Empty).Split('=');
			dict.Add(buffer2[0], buffer2[1]);
		}
		
		return dict;
	}	

	private void OnDestroy ()
	{
		// Hides and destroys the child created in Setup.
		webViewObject.SetVisibility(false);
		GameObject.Destroy(webViewObject.gameObject);
		webViewObject = null;
	}

}
