/*
 * Runs the title screen. On show it opens the web view overlay, restarts the title music and parks
 * the play button below its resting spot; once the intro animation ends, the button springs back
 * and only then accepts taps, which start the outro and load the game scene. The more-games button
 * goes through ParentsGate with a callback that loads the more-games page and blocks input until
 * the web view reports the page closed. Escape closes the web page first, then any modal overlay,
 * and otherwise quits.
 */
using ValnoNor;
using Scaffolding;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TitleView : BaseScaryBestiesView
{
	// Webview overlay 
	WebViewOverlay _webView;
	CallToActionButton _ctaBtn;
	public TitleAnimations TitleAnimation;
	
	ScaffoldingUGUIButton _playBtn;
	RectTransform _playBtnRect;
	Vector3 _initPlayBtnPos;
	Tween _btnTween;

	public TitleView()
	{
	}
	
	public override void Setup(Scaffolding.ViewManagerBase manager)
	{
		base.Setup (manager);
	}

	public override void OnShowStart(SObject data)
	{
		Services.Sound.BGChannel.SetVolume(1.0f);
		base.OnShowStart(data);
		Services.View.GetOverlay<UIOverlay>().SetButtonsEnabled(false, false, false, true, true, false);
		
		_ctaBtn = transform.Find("Canvas/Holder/MoreGamesButton").GetComponent<CallToActionButton>();
		// The result is cast with as, so a view that is not a WebViewOverlay gives null and the
		// PageClosed subscription is skipped.
		_webView = RequestOverlay<WebViewOverlay>() as WebViewOverlay;
		
		if (_webView != null)
		{
			_webView.PageClosed += MoreGamesPageClosed;
		}

		Services.Scene.OverrideBackButton(true);
		
		// Restart the title music
		Services.Sound.BGChannel.Play(Sounds.RainbowLemon, 0.85f, true, 0f);
	}

	public override void OnShowComplete()
	{
		base.OnShowComplete();
		
		_playBtn = (ScaffoldingUGUIButton)GetButtonForName("PlayButton");
		_playBtnRect = _playBtn.GetComponent<RectTransform>();
		_initPlayBtnPos = _playBtnRect.anchoredPosition;
		// The button starts 120 units below _initPlayBtnPos; HandlePlayButtonPressed sends it back
		// down by the same 120.
		_playBtnRect.anchoredPosition3D += Vector3.down * 120f; 
		
		GetButtonForName("MoreGamesButton").AddButtonPressedHandlerNoButton(HandleMoreGames);
		TitleAnimation.Init();
		TitleAnimation.StartIntro(IntroComplete);
		Services.Sound.VOChannel.Play(Sounds.vo_menu_letsjoin);
		IdleButtons.Add(GetButtonForName("PlayButton") as ScaffoldingUGUIButton);
	}

	void IntroComplete()
	{
		Services.Sound.VOChannel.Play(Sounds.vo_gen_tapplay);
		// The elastic tween returns the button to its stored position plus 0.1 on z, and its
		// completion enables idle prompts through PlayButtonShown.
		_btnTween = _playBtnRect.DOAnchorPos3D(_initPlayBtnPos + Vector3.forward*0.1f, 1.5f).SetEase(Ease.OutElastic, 0, 0.3f).OnComplete(PlayButtonShown);
		_playBtn.AddButtonPressedHandlerNoButton(HandlePlayButtonPressed);
	}
	
	void PlayButtonShown()
	{
		_canPlayIdle = true;
	}
	
	void OutroComplete()
	{
		Services.Scene.MoveToScene(SBScene.GameScene);
	}
	
	void HandlePlayButtonPressed()
	{
		_canPlayIdle = false;
		Services.Sound.BGChannel.FadeOutAndStop(2f);
		_playBtnRect.DOAnchorPos3D(_initPlayBtnPos + Vector3.down * 120f, 0.75f).SetEase(Ease.InBack);
		TitleAnimation.StartOutro(OutroComplete);
	}
	
	public override void PlayIdle ()
	{
		// Four yoyo loops scale up to 1.05, back down, up and down again, so the button ends at
		// the scale it started from.
		_btnTween = _playBtnRect.DOScale(Vector3.one * 1.05f, 0.75f).SetLoops(4, LoopType.Yoyo).SetEase(Ease.InQuad);
		Services.Sound.VOChannel.Play(Sounds.vo_gen_tapplay);
	}

	public override void UpdateLoop()
	{
		base.UpdateLoop();
		
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Webview page
			if (_webView.ShowingPage())
			{
				_webView.ExternalClose();	
			}
	
			// Modal view active in title view
			else if (Services.View.GetOverlay<PauseOverlay>() != null 
					|| Services.View.GetOverlay<ParentsGate>() != null 
					|| Services.View.GetOverlay<HelpOverlay>() != null)
			{
				Services.View.RequestOverlayClose<PauseOverlay>();
				Services.View.RequestOverlayClose<ParentsGate>();
				Services.View.RequestOverlayClose<HelpOverlay>();
			}
			
			// Quit
			else
			{
				Application.Quit();
			}
		}
	}

	public override void OnHideStart()
	{
		Services.Scene.OverrideBackButton(false);
		RequestOverlayClose<WebViewOverlay>();
		
		// Kill(false) stops the tween where it is instead of jumping to its end value.
		if (_btnTween != null)
			_btnTween.Kill(false);
		_btnTween = null;
		base.OnHideStart();
	}
	
	public override void OnHideComplete()
	{
		_webView.PageClosed -= MoreGamesPageClosed;
		
		base.OnHideComplete();
	}

	public override void HandleGamePaused()
	{
		base.HandleGamePaused();
		
		Animation anim = GetComponent<Animation>();
		// Setting every legacy animation state's speed to 0 freezes it; HandleGameResumed restores
		// speed 1.
		foreach(AnimationState state in anim)
		{
			state.speed = 0;
		}
	}
	
	public override void HandleGameResumed()
	{
		base.HandleGameResumed();

		Animation anim = GetComponent<Animation>();
		foreach(AnimationState state in anim)
		{
			state.speed = 1;
		}
	}
	
	void HandleMoreGames()
	{
		SObject data = new SObject();
		// ParentsGate reads this key in OnShowStart and, on a correct answer, calls OpenMoreGames
		// instead of moving to the parents area.
		data.AddAction("CompleteCallback", OpenMoreGames);
		SendDataToView<ParentsGate>(data);
		RequestOverlay<ParentsGate>(true);
	}

	void OpenMoreGames()
	{
		RequestOverlayClose<ParentsGate>();
		if (_webView != null)
		{
			_webView.LoadPage(WebViewOverlay.Pages.MoreGames);
			_webView.ShowLoading();
			
			// These inputs stay disabled until MoreGamesPageClosed runs from the PageClosed event
			// hooked in OnShowStart.
			ToggleEnabledInputs(false);
			Services.View.GetOverlay<UIOverlay>().ToggleEnabledInputs(false);
		}
	}
	
	void MoreGamesPageClosed()
	{
		ToggleEnabledInputs(true);
		Services.View.GetOverlay<UIOverlay>().ToggleEnabledInputs(true);
	}

	void TitleIntroComplete()
	{
		_ctaBtn.Show();
	}
}
