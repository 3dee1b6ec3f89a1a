/*
 * Parents' area screen hosting two web view overlays: a banner that loads during Setup, and a
 * full-page overlay for more games, terms, privacy, contact and permissions. It also has local
 * layouts for the main buttons, the info buttons, a reset confirmation and help. _currentState
 * records which of these is active. It decides which web view receives page-loaded and JS
 * callbacks, and where back and page-close return to. Opening a page hides the buttons, disables
 * input and shows a loading panel; the close handlers restore the layout and input.
 */
using Scaffolding;
using UnityEngine;
using ValnoNor.Utils;

namespace ValnoNor
{
    public class ParentsArea : AbstractView
    {
		/// <summary>
		/// Banner is the main screen with the banner visible. MoreGames and Info mark where a web
		/// page was opened from, and Help shows the help layout.
		/// </summary>
		enum State {
			Banner,
			MoreGames,
			Info,
			Help
		}

		GUIButton _backButton;

        GameObject _mainButtonLayout;
        GameObject _infoButtonLayout;
        GameObject _areYouSureButtonLayout;

        bool _showingInfo;
        State _currentState;

        GameObject _loadingOverlay;

        bool _showingMoreAppsStandalone;
		
		WebViewOverlay _overlay;
		BannerWebViewOverlay _bannerWebView;

		ParentsAreaHelp _helpLayout;
		
        public override void Setup(ViewManagerBase manager)
        {
            base.Setup(manager);

			// Entering silences every sound channel and takes over the back button, which
			// OnHideStart releases.
			ValnoNor.Services.Sound.SFXChannel.StopAll();
			ValnoNor.Services.Sound.BGChannel.StopAll();
			ValnoNor.Services.Sound.VOChannel.StopAll();
			Services.Scene.OverrideBackButton(true);
			
			_bannerWebView = RequestOverlay<BannerWebViewOverlay>() as BannerWebViewOverlay;
			_overlay = RequestOverlay<WebViewOverlay>() as WebViewOverlay;

			_bannerWebView.PageLoaded += HandlePageLoaded;
			_bannerWebView.PageClosed += HandlePageClosed;
			_bannerWebView.PageCalledJS += HandlePageCalledJS;

			// _currentState starts as Banner, the enum's first value, so the first PageLoaded is
			// routed to the banner web view.
			_bannerWebView.LoadBanner();

			_loadingOverlay = transform.Find("UICanvas/Loading").gameObject;
			_loadingOverlay.SetActive(false);

			_overlay.PageClosed += OverlayClosed;

            _mainButtonLayout = transform.Find("Canvas/MainButtonLayout").gameObject;
            _infoButtonLayout = transform.Find("Canvas/InfoButtonLayout").gameObject;
            _areYouSureButtonLayout = transform.Find("Canvas/AreYouSureLayout").gameObject;

			_helpLayout = transform.Find("Canvas/Help").GetComponent<ParentsAreaHelp>();

			_helpLayout.Setup();
			_helpLayout.gameObject.SetActive(false);
			HideAreYouSureButtons();
        }

		public override void OnShowStart (SObject data)
		{
			base.OnShowStart(data);
			// Data carrying ShowMoreApps opens more games right away. Null data shows the main
			// buttons and closes the UI overlay. Other data changes nothing here.
			if(data != null)
			{
				if(data.HasKey("ShowMoreApps")) 
				{
					HandleMoreAppsButton();
				}
			}
			else
			{
				ToggleInfoButtons(false);
				RequestOverlayClose<UIOverlay>();
			}
		}
		
		public override void OnShowComplete()
		{
			base.OnShowComplete();

			GetButtonForName("MoreAppsButton").AddButtonPressedHandlerNoButton(HandleMoreAppsButton);
			GetButtonForName("InfoButton").AddButtonPressedHandlerNoButton(HandleInfoButton);
			GetButtonForName("TermsButton").AddButtonPressedHandlerNoButton(HandleTermsButton);
			GetButtonForName("PrivacyButton").AddButtonPressedHandlerNoButton(HandlePrivacyButton);
			GetButtonForName("ContactButton").AddButtonPressedHandlerNoButton(HandleContactButton);
			GetButtonForName("PermissionsButton").AddButtonPressedHandlerNoButton(HandlePermissionsButton);
			GetButtonForName("RateButton").AddButtonPressedHandlerNoButton(HandleRateButton);
			GetButtonForName("HelpButton").AddButtonPressedHandlerNoButton(HandleHelpButton);
			GetButtonForName("ResetButton").AddButtonPressedHandlerNoButton(HandleResetButton);


			// Back reacts on button down, unlike the other buttons, which react on press.
			GetButtonForName("BackButton").AddButtonDownHandlerNoButton(HandleBackButton);
			GetButtonForName("YesButton").AddButtonPressedHandlerNoButton(ResetDataAfterPopup);
			GetButtonForName("NoButton").AddButtonPressedHandlerNoButton(HideAreYouSureButtons);

			DisableButtonsIfNotConnectedToInternet();
		}

		void DisableButtonsIfNotConnectedToInternet()
		{
			// Checked once when showing completes. Without connectivity the more apps and rate
			// buttons are deactivated.
			if(Application.internetReachability == NetworkReachability.NotReachable)
			{
				GetButtonForName("MoreAppsButton").gameObject.SetActive(false);
				GetButtonForName("RateButton").gameObject.SetActive(false);
			}
		}
		
		void HandleMoreAppsButton()
        {
			// The state is set before loading so that HandlePageLoaded routes to the page overlay
			// and closing returns to the main layout.
			_currentState = State.MoreGames;
			
			LoadPage(WebViewOverlay.Pages.MoreGames);
			
			ToggleEnabledInputs(false);
			HideAllButtons();
            _loadingOverlay.SetActive(true);
        }
		
        void HandleInfoButton()
        {
			ChangeState(State.Info);
        }
		
		void HandleHelpButton()
		{
			ChangeState(State.Help);
		}

		/// <summary>
		/// Defaults to one CMS store link and switches to the platform's own link; for one platform
		/// the CMS text is also run through a link parser. An empty result opens nothing.
		/// </summary>
		void HandleRateButton()
		{
			string url = Services.CMS.GetText(Strings.parents_rate_app_ios);

			if(Services.BuildSettings.platform == SB_BuildPlatforms.GooglePlay)
			{
				url = Services.CMS.GetText(Strings.parents_rate_app_google_play);
			}
			else if(Services.BuildSettings.platform == SB_BuildPlatforms.Amazon)
			{
				url  = Services.CMS.GetText(Strings.parents_rate_app_amazon);

				url = SB_Utils.ParseAmazonStoreLink(url);
			}

			if(url != string.Empty)
			{
				OpenExternalLink(url);
			}
		}

		/// <summary>
		/// Returns without opening anything for an empty url, so callers other than
		/// HandleRateButton are covered too.
		/// </summary>
		protected virtual void OpenExternalLink(string url)
		{
			if(url.Length == 0){
				return;
			}

			Application.OpenURL(url);
		}
		
		/// <summary>
		/// Terms, privacy, contact and permissions leave _currentState unchanged. From Info, the
		/// close handlers therefore bring back the info layout.
		/// </summary>
		void HandleTermsButton()
        {
			ToggleEnabledInputs(false);
            _loadingOverlay.SetActive(true);
			HideAllButtons();
			
			LoadPage(WebViewOverlay.Pages.Terms);
        }
		
		void HandlePrivacyButton()
        {
			ToggleEnabledInputs(false);
            _loadingOverlay.SetActive(true);
			HideAllButtons();
			
			LoadPage(WebViewOverlay.Pages.Privacy);
		}

		void HandleContactButton()
		{
			ToggleEnabledInputs(false);
            _loadingOverlay.SetActive(true);
			HideAllButtons();
			
			LoadPage(WebViewOverlay.Pages.Contact);
		}
		
		void HandlePermissionsButton()
		{
			ToggleEnabledInputs(false);
            _loadingOverlay.SetActive(true);
			HideAllButtons();
			
			LoadPage(WebViewOverlay.Pages.Permissions);
		}
		
		/// <summary>
		/// Subscribed only to the banner's PageLoaded. In Banner state it loads the banner page;
		/// otherwise it loads the page overlay and hides the banner. The loading panel is hidden
		/// either way.
		/// </summary>
		void HandlePageLoaded()
		{
			if (_currentState == State.Banner)
				_bannerWebView.LoadPage();
			else
			{
				_overlay.LoadPage();
				_bannerWebView.ToggleVisibility(false);
			}
				
			_loadingOverlay.SetActive(false);
		}
		
		void LoadPage(WebViewOverlay.Pages page)
		{
			_overlay.LoadPage(page);
		}
		
		/// <summary>
		/// Closes the overlay page only from Info or MoreGames. Info returns to the info buttons.
		/// Banner or MoreGames shows the banner and main buttons and resets the state to Banner.
		/// Help only hides the loading panel and re-enables input.
		/// </summary>
		void HandlePageClosed()
		{
			Debug.Log("Handle Close Page:: " + _currentState);
			if(_currentState == State.Info || _currentState == State.MoreGames)
			{
				_overlay.ClosePage();
			}
			
			//animate webview banner in
			if (_currentState == State.Info)
			{
				_bannerWebView.ToggleVisibility(false);
            	_infoButtonLayout.SetActive(true);
			}
			else if (_currentState == State.Banner || _currentState == State.MoreGames)
			{
				Debug.Log(_currentState);
				_bannerWebView.ToggleVisibility(true);
				_mainButtonLayout.SetActive(true);
				_currentState = State.Banner;
			}
				
			_loadingOverlay.SetActive(false);
			
			ToggleEnabledInputs(true);
		}
		
		/// <summary>
		/// Runs when the page overlay closes. It restores the same layouts as HandlePageClosed but
		/// does not close the page again.
		/// </summary>
		void OverlayClosed()
		{
			if (_currentState == State.Info)
			{
				_bannerWebView.ToggleVisibility(false);
            	_infoButtonLayout.SetActive(true);
			}
			else if (_currentState == State.Banner || _currentState == State.MoreGames)
			{
				_bannerWebView.ToggleVisibility(true);
				_mainButtonLayout.SetActive(true);
				_currentState = State.Banner;
			}
				
			_loadingOverlay.SetActive(false);
			
			ToggleEnabledInputs(true);
		}
		
		/// <summary>
		/// JS goes to the banner in Banner state and to the page overlay in every other state.
		/// </summary>
		void HandlePageCalledJS(string js)
		{
			if (_currentState == State.Banner)
				_bannerWebView.CallJS(js);
			else
				_overlay.CallJS(js);
		}
		
		void Update()
		{
			// Escape, which Unity also reports for the Android back key, takes the same path as
			// the back button.
			if( Input.GetKeyDown(KeyCode.Escape) )
			{
				HandleBackButton();
			}
		}

		/// <summary>
		/// If the page overlay is showing, back closes it through HandlePageClosed. Otherwise
		/// Banner leaves the scene, Info and Help return to Banner, and MoreGames does nothing.
		/// </summary>
		void HandleBackButton()
		{
			if( !_overlay.ShowingPage() )
			{
				switch(_currentState)
				{
					case State.Banner:
						BackButtonPressedInBanner();
						break;
					
					case State.Info:
						BackButtonPressedInInfo();
						break;
					
					case State.Help:
						BackButtonPressedInInfo();
						break;
				}
			}
			else
			{
				HandlePageClosed();
			}
		}

		void BackButtonPressedInBanner()
		{
			_bannerWebView.ToggleVisibility(false);
			
			Services.Scene.GoBack(false, false);
		}

		void BackButtonPressedInInfo()
		{
			ChangeState(State.Banner);
		}
		
		/// <summary>
		/// Shows the confirmation in place of the main buttons and enables Yes and No.
		/// HideAreYouSureButtons reverses this and is also called from Setup, so the confirmation
		/// starts hidden.
		/// </summary>
		void HandleResetButton()
        {
            _areYouSureButtonLayout.SetActive(true);
            _mainButtonLayout.SetActive(false);
            GetButtonForName("YesButton").ToggleEnabledInput(true);
            GetButtonForName("NoButton").ToggleEnabledInput(true);
        }

        /// <summary>
        /// Resets saved data, resets the scene service, then reloads the main app scene.
        /// </summary>
        void ResetDataAfterPopup()
        {
            GameService.Data.ResetData(false);
           	HideAreYouSureButtons();
			Services.Scene.Reset();
			Services.Scene.MoveToScene( SBScene.MainApp, false, false );
        }
		
		void HideAreYouSureButtons()
		{
			_areYouSureButtonLayout.SetActive(false);
			_mainButtonLayout.SetActive(true);
			GetButtonForName("YesButton").ToggleEnabledInput(false);
           	GetButtonForName("NoButton").ToggleEnabledInput(false);
		}
		
		void ToggleInfoButtons(bool showInfo)
		{
			_mainButtonLayout.gameObject.SetActive(!showInfo);
			_infoButtonLayout.gameObject.SetActive(showInfo);
		}

		void HideAllButtons()
		{
			_mainButtonLayout.gameObject.SetActive(false);
			_infoButtonLayout.gameObject.SetActive(false);
			_areYouSureButtonLayout.SetActive(false);
		}

		/// <summary>
		/// Banner shows the main buttons and banner, Info shows the info buttons without the
		/// banner, and Help hides all buttons and the banner and shows help. MoreGames is never set
		/// here.
		/// </summary>
		void ChangeState(State state)
		{
			_currentState = state;

			if(_currentState == State.Banner)
			{
				ToggleInfoButtons(false);
				_bannerWebView.ToggleVisibility(true);
				_helpLayout.gameObject.SetActive(false);
				_helpLayout.HideHelp();
			}
			else if (_currentState == State.Info)
			{
				ToggleInfoButtons(true);
				_bannerWebView.ToggleVisibility(false);
				_helpLayout.gameObject.SetActive(false);
				_helpLayout.HideHelp();
			}
			else if(_currentState == State.Help)
			{
				HideAllButtons();
				_bannerWebView.ToggleVisibility(false);
				_helpLayout.gameObject.SetActive(true);
				_helpLayout.ShowHelp();
			}
		}
		
		/// <summary>
		/// Unsubscribes from both web views before requesting their close, then releases the
		/// back-button override taken in Setup.
		/// </summary>
		public override void OnHideStart()
		{
			_bannerWebView.PageLoaded -= HandlePageLoaded;
			_bannerWebView.PageClosed -= HandlePageClosed;
			_bannerWebView.PageCalledJS -= HandlePageCalledJS;
			
			_overlay.PageClosed -= OverlayClosed;
			
			RequestOverlayClose<WebViewOverlay>();
			RequestOverlayClose<BannerWebViewOverlay>();
			
			Services.Scene.OverrideBackButton(false);
			base.OnHideStart();
		}
		
		public override void OnHideComplete()
		{
			base.OnHideComplete();
		}
    }
}
