using UnityEngine;
using System;
using UnityEngine.UI;
using DG.Tweening;
using ValnoNor;
using Scaffolding;

/// <summary>
/// Pause menu; the flags decide on hide whether the game resumes, whether to animate, and which
/// overlay opens next.
/// </summary>
public class PauseOverlay : AbstractView
{
	private Type _viewToOpenOnClose = null;
	private bool _shouldResumeGame = true;
	private bool _shouldAnimate = true;
	
	public PauseOverlay()
	{
	}
	
	public override void Setup(ViewManagerBase manager)
	{
		base.Setup(manager);
	}
	
	public override void OnShowStart(SObject data)
	{
		base.OnShowStart(data);
		
	}
	
	public override void OnShowComplete()
	{
		base.OnShowComplete();
		GetButtonForName("CloseButton").AddButtonPressedHandlerNoButton(HandleCloseButtonPressed);
		GetButtonForName("PlayButton").AddButtonPressedHandlerNoButton(HandleCloseButtonPressed);
		GetButtonForName("MusicButton").AddButtonPressedHandlerNoButton(HandleMuteButtonPressed);
		GetButtonForName("ParentsAreaButton").AddButtonPressedHandlerNoButton(HandleParentsAreaButtonPressed);
		GetButtonForName("HelpButton").AddButtonPressedHandlerNoButton(HandleHelpButtonPressed);
		GetButtonForName("MenuButton").AddButtonPressedHandlerNoButton(HandleExitButtonPressed);
	}

	void HandleCloseButtonPressed()
	{
		RequestOverlayClose<PauseOverlay>();
		Services.Tracking.LogPopupEvent(this, "optionClose");
		
		_shouldResumeGame = true;
	}
	
	void HandleMuteButtonPressed()
	{
		Services.State.MuteAudio(!Services.State.IsMuted(), true);
	}

	void HandleParentsAreaButtonPressed()
	{
		// Opened from OnHideComplete once this overlay has finished hiding, rather than
		// immediately.
		_viewToOpenOnClose = typeof(ParentsGate);
		
		// Keeps the game paused because another overlay follows.
		_shouldResumeGame = false;
		
		// Not really closing it, just close it to go to the parents area once closed,
		// while removing the overlay we don't require to be showing anymore
		RequestOverlayClose<PauseOverlay>();
	}
	
	void HandleHelpButtonPressed()
	{
		_viewToOpenOnClose = typeof(HelpOverlay);
		
		_shouldResumeGame = false;
		
		// Not really closing it, just close it to go to the help overlay once closed,
		// while removing the overlay we don't require to be showing anymore
		RequestOverlayClose<PauseOverlay>();
	}

	void HandleExitButtonPressed()
	{
		Services.Scene.GoBack(false);
		
		_shouldResumeGame = true;
		// Skips the hide animation so the overlay goes straight to OnHideComplete as the scene
		// changes.
		_shouldAnimate = false;
		RequestOverlayClose<PauseOverlay>();
	}
	
	void HandleResetButtonPressed()
	{
		SObject data = new SObject();
		data.AddAction("TickCallback", TickButtonCallback);
		SendDataToView<AreYouSurePopup>(data);
		RequestOverlay<AreYouSurePopup>();
	}

	void TickButtonCallback()
	{
		GameService.Data.ResetData(false);
		RequestOverlayClose<AreYouSurePopup>();
		
		_shouldResumeGame = true;
		_shouldAnimate = false;
		
		Services.Scene.MoveToScene(SBScene.MainApp);

		RequestOverlayClose<PauseOverlay>();
	}
	
	// Gets the hide started
	public override void OnHideStart()
	{
		// Without animation OnHideComplete is called directly, so the resume or next-overlay step
		// still runs.
		if (_shouldAnimate)
			base.OnHideStart();
		else
			OnHideComplete();
	}

	// When hide is completed
	public override void OnHideComplete()
	{
		// Exactly one path runs: resume, or open _viewToOpenOnClose, which is set only by the
		// parents area and help handlers.
		if (_shouldResumeGame)
			Services.State.PauseGame(false); // Allows for working animations
		
		// Opens the next requested overlay
		else 
			RequestOverlay(_viewToOpenOnClose, true);
		base.OnHideComplete();
	}
}
