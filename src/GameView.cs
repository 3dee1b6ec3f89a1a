/*
 * Runs a snowman minigame as a fixed sequence of sections tracked in _currentSection: an intro
 * that runs the snowball roller, then decorate, scarf, hat, admire with a photo, and finally the
 * bundle upsell. Each section has two phases. StartSection plays the section's transition
 * animation on the Animator, then SectionTransitionComplete starts the section's gameplay and its
 * intro voice-over. Section components raise completion events, and the handlers call
 * CompleteSection and set the next section. The outro voice-over that CompleteSection plays then
 * calls StartSection. The restart button or the back-button confirmation leaves the scene.
 */
using Scaffolding; 
using UnityEngine;
using ValnoNor;
using ValnoNor.Utils;
using UnityEngine.UI;
using DG.Tweening;

public class GameView : BaseDrareViaView
{
	public delegate void GameViewEvent ();
	public event GameViewEvent GameButtonPressed;
	
	private UnityEngine.UI.Image _flashOverlay;
	private GameVoiceOver _voManager;
	private Animator _transitionAnimator;

	private const int SECTION_INTRO = 0;
	private const int SECTION_SNOWBALL = 1;
	private const int SECTION_DECORATE = 2;
	private const int SECTION_SCARF = 3;
	private const int SECTION_HAT = 4;
	private const int SECTION_ADMIRE = 5;
	private const int SECTION_UPSELL = 6;

	/// <summary>
	/// Starts at SECTION_INTRO (0). The intro section itself runs the snowball roller, and its
	/// completion moves straight to SECTION_DECORATE.
	/// </summary>
	private int _currentSection;

	private SnowballRoller _snowballRollingSection;
	private SnowmanDecorator _snowmanDecorator;
	private AdmireGameSection _admireGameSection;
	private GameObject _snowman;

	public GameCharacterAnimator Sarah;
	public GameCharacterAnimator Duck;
	public ShallotsAnimator Shallots;
	private ScaffoldingUGUIButton _restartButton;
			
	public override void Setup ( ViewManagerBase manager )
	{
		base.Setup ( manager );

		_transitionAnimator = GetComponent<Animator>();

		_flashOverlay = transform.Find("Canvas/FlashOverlay").GetComponent<UnityEngine.UI.Image>();
		_flashOverlay.gameObject.SetActive(false);

		_snowman = transform.Find("GameElements/Snowman").gameObject;

		_snowballRollingSection = transform.Find("GameElements/SnowballRoller").GetComponent<SnowballRoller>();
		_snowballRollingSection.SectionComplete += SnowballSectionComplete;

		_admireGameSection = GetComponentInChildren<AdmireGameSection>();

		_snowmanDecorator = transform.Find("Canvas/SnowmanDecorator").GetComponent<SnowmanDecorator>();
		_snowmanDecorator.SectionComplete += DecoratingSectionComplete;
		_snowmanDecorator.DecorationsComplete += DecorationsComplete;
		_snowmanDecorator.OnDecorationPlaced += DecorationPlaced;

		_restartButton = (ScaffoldingUGUIButton)GetButtonForName("RestartButton");
		_restartButton.AddButtonPressedHandlerNoButton(FinishGame);

		_voManager = GetComponent<GameVoiceOver>();

		// Shallots is a public field that may be left unassigned, so its VO events are hooked only
		// when it is present; OnDestroy repeats the same check when unhooking.
		if(Shallots != null)
		{
			Shallots.OnShallotVOStarted += StartShallotsAnimation;
			Shallots.OnShallotVOComplete += StopShallotsAnimation;
		}

		// Snowball encourage cues go straight to the voice-over manager. SnowballSectionComplete
		// removes this handler once the roller finishes.
		_snowballRollingSection.OnSnowballEncourageTrigger += _voManager.PlaySectionEncourage;
	}

	public override void OnShowStart(SObject data ) 
	{
		base.OnShowStart(data);
        // Enables only the first two overlay buttons and routes the back button to
        // HandleBackButton until the next scene load.
        ValnoNor.Services.View.GetOverlay<UIOverlay>().SetButtonsEnabled(true,true,false,false,false,false);
        Services.Scene.OverrideBackButton(false, HandleBackButton, SceneManager.CustomBackActionType.NULLIFY_ON_SCENE_LOAD);

		UIOverlay ui = ValnoNor.Services.View.GetOverlay<UIOverlay>();
		if (ui != null) {
			SObject data2 = new SObject();
			// Hands the overlay the Yes/No callbacks for its leave confirmation; OnHideStart later
			// clears this key with null.
			data2.AddObject("SObjAreYouSure", GetAreYouSurePopupConfigObject());
			ui.SetData( data2 );
		}
	}

	public override void OnShowComplete()
	{	
		base.OnShowComplete();

		ScaffoldingUGUIButton buttonSnap = GetButtonForName("TakePhotoButton") as ScaffoldingUGUIButton;
		ScaffoldingUGUIButton buttonTick = GetButtonForName("TickButton") as ScaffoldingUGUIButton;

		buttonSnap.AddButtonPressedHandlerNoButton(HandleSnapshotButtonSelected);
		buttonTick.AddButtonPressedHandlerNoButton(HandleTickButtonPressed);

        ValnoNor.Services.View.GetOverlay<UIOverlay>().ToggleEnabledInputs(true);
		PlayMusic();

		// Idle voice-over stays blocked until the intro VO ends and IntroVOComplete sets the flag
		// again.
		_canPlayIdle = false;
		_voManager.PlayGameIntroVO();

		// On this first call _currentSection is still SECTION_INTRO, so the intro transition
		// plays.
		StartSection();
	}

	private void RevealSnowman()
	{
		_snowmanDecorator.RevealSnowman();
	}

	private void ShowBuyBundleOverlay()
	{
		RequestOverlay<BuyItNowOverlay>();
	}

	private void SnowballSectionComplete ()
	{
		_snowballRollingSection.OnSnowballEncourageTrigger -= _voManager.PlaySectionEncourage;
		CompleteSection();

		// This is set after CompleteSection. StartSection runs as the outro VO callback and
		// switches on _currentSection, so the new value must be in place before that callback
		// fires.
		_currentSection = SECTION_DECORATE;
	}

	private void DecoratingSectionComplete()
	{
		CompleteSection();

		// One handler serves both decorator steps: SCARF moves to HAT, and HAT moves to ADMIRE. In
		// any other section only CompleteSection runs and the section is unchanged.
		if(_currentSection == SECTION_SCARF)
		{
			_currentSection = SECTION_HAT;
		}
		else if(_currentSection == SECTION_HAT)
		{
			// After the hat step, placing a decoration no longer plays encourage VO.
			_snowmanDecorator.OnDecorationPlaced -= DecorationPlaced;
			_currentSection = SECTION_ADMIRE;
		}
	}

	private void DecorationPlaced()
	{
		_voManager.PlaySectionEncourage();
	}

	private void AdmireSectionComplete()
	{
		Services.Sound.SFXChannel.Play("SndSectionComplete");

		_admireGameSection.CompleteSection();

		CompleteSection();
		_currentSection = SECTION_UPSELL;
	}

	/// <summary>
	/// Shared ending for every section. It blocks idle VO, plays both characters' encourage
	/// animations, and starts an outro whose completion starts the next section.
	/// </summary>
	private void CompleteSection()
	{
		_canPlayIdle = false;

		Sarah.PlayEncourageAnim();
		Duck.PlayEncourageAnim();
		StopShallotsAnimation();

		_voManager.PlaySectionOutro(StartSection);
	}

	private void StartShallotsAnimation(){
	}

	private void StopShallotsAnimation(){
	}

	private void DecorationsComplete(GameObject obj)
	{
		CompleteSection();

		GameObject placedObjects = _snowman.transform.Find("PlacedObjects").gameObject;
		// Each pass moves child 0, which lowers childCount and shifts the remaining children down.
		// Three decorations take three passes and leave obj empty, with all three under
		// Snowman/PlacedObjects.
		while(obj.transform.childCount > 0)
		{
			GameObject go = obj.transform.GetChild(0).gameObject;
			go.transform.parent = placedObjects.transform; 
		}
		
		_currentSection = SECTION_SCARF;
	}

	private void FinishGame()
	{
		// Closes the upsell overlay only if it is open, then fades the music over 0.75 s and loads
		// the main app scene.
		if(ValnoNor.Services.View.GetOverlay<BuyItNowOverlay>() != null) {
			RequestOverlayClose<BuyItNowOverlay>();
		}

        Services.Sound.BGChannel.FadeOutAndStop(0.75f, 0, 0);
		Services.Scene.MoveToScene( SBScene.MainApp, false, false );
	}

	#region TRANSITIONS

	/// <summary>
	/// Only plays the transition animation. SECTION_SNOWBALL has no case, so no animation plays for
	/// it.
	/// </summary>
	private void StartSection()
	{
		switch(_currentSection)
		{
			case SECTION_INTRO:
				_transitionAnimator.Play("GameSectionIntro");
				break;
			
			case SECTION_DECORATE:
				_transitionAnimator.Play("GameSectionDecorate");
				break;
			
			case SECTION_SCARF:
				_transitionAnimator.Play("GameSectionScarf");
				break;
			
			case SECTION_HAT:
				_transitionAnimator.Play("GameSectionHat");
				break;
			
			case SECTION_ADMIRE:
				// Admire activates its section object and plays its intro VO here, at the start of
				// the transition. That is why the tail of SectionTransitionComplete skips
				// SECTION_ADMIRE.
				_admireGameSection.gameObject.SetActive(true);
				_transitionAnimator.Play("GameSectionAdmire");

				_admireGameSection.StartAnimation();
				_voManager.SetCurrentSection(_currentSection);
				_voManager.PlaySectionIntro(IntroVOComplete);
				break;

			case SECTION_UPSELL:
				_transitionAnimator.Play("GameSectionGetBundle");
				break;
		}
	}

	public void StartCharacters()
	{
		Sarah.PlaySpriteAnim("Walk");
		Duck.PlaySpriteAnim("Walk");
	}

	public void StopCharacters()
	{
		Sarah.PlaySpriteAnim("Stop");
		Duck.PlaySpriteAnim("Stop");
	}

	public void SectionTransitionComplete()
	{
		switch(_currentSection)
		{
			case SECTION_INTRO:
				_snowballRollingSection.StartSection();
				break;
			
			case SECTION_DECORATE:
				_snowmanDecorator.StartDecorating();
				break;
			
			case SECTION_SCARF:
				_snowmanDecorator.StartScarfs(_snowman.transform.Find("Scarf").gameObject.GetComponent<tk2dBaseSprite>());
				break;
			
			case SECTION_HAT:
				_snowmanDecorator.StartHats(_snowman.transform.Find("Hat").gameObject.GetComponent<tk2dBaseSprite>());
				break;
			
			case SECTION_ADMIRE:
				_admireGameSection.StartSection();
				break;

			case SECTION_UPSELL:
				RectTransform rt = _restartButton.GetComponent<RectTransform>();
				var start = rt.anchoredPosition3D;
				// Slides the restart button 90 units left from its current anchored position over
				// 0.5 s with an exponential ease-out.
				rt.DOAnchorPos3D(start + Vector3.left*90, 0.5f, false).SetEase(Ease.OutExpo);
				break;
		}

		// Intro, decorate, scarf and hat start their intro VO after the transition. The VO manager
		// is given the section first so that it plays that section's lines.
		if(_currentSection != SECTION_ADMIRE && _currentSection != SECTION_UPSELL)
		{
			_voManager.SetCurrentSection(_currentSection);
			_voManager.PlaySectionIntro(IntroVOComplete);
		}
	}

	#endregion

	/// <summary>
	/// Runs when a section's intro VO ends. It calls ResetIdle and then lets idle VO play again.
	/// </summary>
	protected virtual void IntroVOComplete() 
	{
		ResetIdle();
		_canPlayIdle = true;
	}

    public override void UpdateLoop()
    {
        base.UpdateLoop();
    }

    /// <summary>
    /// Plays the current section's idle VO, then calls ResetIdle, the same reset IntroVOComplete
    /// uses.
    /// </summary>
    public override void PlayIdle()
    {
        PlayIdleVO();
        ResetIdle();
    }

    protected void PlayIdleVO()
    {
        _voManager.PlaySectionIdle();
    }

    public void HideAllButtons()
    {
    }

    public void ShowAllButtons()
    {
    }

	private void HandleCarouselClose()
	{
	}

	private void HandleClickedOnLockedItem()
	{
	}

    #region business logic
    
    private void PlayMusic()
    {
        Services.Sound.BGChannel.FadeInAndPlay(Sounds.RainbowLemon, 1f,1f,true);
    }

	private void HandleSnapshotButtonSelected()
	{
		PrepareScreenshot();
	}

	private void HandleTickButtonPressed()
	{
		_admireGameSection.FinishPhotoPose();
		DisableFlash();
	}

	private void PrepareScreenshot()
	{
		// Pause stays disabled from here until DisableFlash, which the photo-finish, access-denied
		// and tick handlers all lead to.
		Services.State.TempDisablePause(true);

		Services.NativeUtils.HasCameraRollAccessAndRequest(HandleCameraRollAccessGranted, HandleCameraRollAccessDenied);
	}

	private void HandleCameraRollAccessGranted()
	{
		_admireGameSection.PoseCharacters();

		Services.Sound.SFXChannel.Play("SndCamera");
		// This is a one-shot subscription: HandlePhotoFinish removes itself on the first save
		// event.
		GameService.ScreenshotIO.ImageFinishedSaving += HandlePhotoFinish;
		Vector2 size = new Vector2(Screen.width, Screen.height);
		Vector2 offset = Vector2.zero;
		// Captures the whole screen, from the origin to Screen.width by Screen.height, named
		// snowman_ followed by the screenshot counter.
		GameService.ScreenshotIO.SaveScreenAreaToPhotoGallery(new Rect(offset, size), "snowman_" + GameService.ScreenshotIO.ScreenShotNumber, "MyScreenshots",true);
	}

	private void HandlePhotoFinish(string fileName)
	{
		GameService.ScreenshotIO.ImageFinishedSaving -= HandlePhotoFinish;
		_admireGameSection.FinishPhotoPose();

		_flashOverlay.gameObject.SetActive(true);
		// The flash starts as opaque white and fades alpha to 0 over 1.2 s, then hides itself
		// through DisableFlash.
		_flashOverlay.color = new Color(1,1,1,1);
		_flashOverlay.DOFade(0, 1.2f).SetEase(Ease.OutSine).OnComplete(DisableFlash);
	}
	
	private void HandleCameraRollAccessDenied()
	{
		_admireGameSection.FinishPhotoPose();
		Services.NativeUtils.ShowNativePopup(Strings.cameraRollAccessDenied, Strings.cameraRollPopupOK, DisableFlash);
	}

	/// <summary>
	/// Common exit for the photo and tick paths. It hides the flash, restores pausing, and
	/// completes the admire section, which moves the game on to the upsell.
	/// </summary>
	private void DisableFlash()
	{
		_flashOverlay.gameObject.SetActive(false);

		Services.State.TempDisablePause(false);

		AdmireSectionComplete();
	}

    #endregion

	#region overlay logic
	
	public override void OnHideStart()
	{
		if(ValnoNor.Services.View.GetOverlay<BuyItNowOverlay>() != null) {
			RequestOverlayClose<BuyItNowOverlay>();
		}

		UIOverlay ui = ValnoNor.Services.View.GetOverlay<UIOverlay>();
		if (ui != null) {
			SObject data2 = new SObject();
			// Null clears the confirmation config given in OnShowStart.
			data2.AddObject("SObjAreYouSure", null);
			ui.SetData( data2 );
		}

		base.OnHideStart();
    }

	public void HandleBackButton()
	{
		UIOverlay ui = ValnoNor.Services.View.GetOverlay<UIOverlay>();
		// The back button behaves exactly like a press on the overlay's menu button.
		ui.ForcePress("menuButton");
	}

	private SObject GetAreYouSurePopupConfigObject()
	{
		SObject config = new SObject();
		config.AddAction("YesCallback", HandleLeaveGameYes);
		config.AddAction("NoCallback", HandleLeaveGameNo);
		return config;
	}

	private void HandleLeaveGameYes()
	{
		// Drops the back-button override set in OnShowStart before going back to the previous
		// scene.
		Services.Scene.OverrideBackButton(false, null, SceneManager.CustomBackActionType.NULLIFY_ON_SCENE_LOAD);
		Services.Scene.GoBack(false,false);
	}
	
	private void HandleLeaveGameNo()
	{
		// do nothing as the overlay has already been closed.
    }
	
	public override void OnHideComplete()
	{
		base.OnHideComplete();
	}
	#endregion


	#region cleanup

	protected override void OnDestroy() 
	{
		if(Shallots != null)
		{
			Shallots.OnShallotVOStarted -= StartShallotsAnimation;
			Shallots.OnShallotVOComplete -= StopShallotsAnimation;
		}
		Shallots = null;
		_voManager = null;
		_transitionAnimator = null;
		_admireGameSection = null;


        base.OnDestroy();
	}
	#endregion
	
}
