/*
 * Runs the splash credits: Setup finds the credits manager under "Credits" and subscribes to its
 * completion event, OnShowStart disables every UI overlay button and starts the credits, each
 * input release skips to the next logo, and when the credits finish the view moves to the main app
 * scene.
 */
using ValnoNor;
using Scaffolding;
using UnityEngine;
using UnityEngine.UI;

public class SplashView : BaseScaryBestiesView
{
	private SplashCreditsManager _splashCredits;
	
	public SplashView()
	{ }
	
	public override void Setup(ViewManagerBase manager)
	{
		base.Setup (manager);
		
		_splashCredits = transform.Find("Credits").GetComponent<SplashCreditsManager>();
		_splashCredits.CreditsComplete += CreditsFinished;
	}

	public override void HandleInputUp(InputTracker tracker)
	{
		base.HandleInputUp(tracker);
		_splashCredits.NextLogo();
	}
	
	public override void OnShowStart(SObject data)
	{
		base.OnShowStart(data);
		Services.View.GetOverlay<UIOverlay>().SetButtonsEnabled(false, false, false, false, false, false);
		
		_splashCredits.Init();
	}
	
	void CreditsFinished()
	{
		// Unsubscribing first means a repeated completion event cannot request the scene change
		// twice.
		_splashCredits.CreditsComplete -= CreditsFinished;
		Services.Scene.MoveToScene(SBScene.MainApp);
	}

	public override void OnShowComplete()
	{
		base.OnShowComplete();
	}
	
	
	
	
	public override void OnHideStart()
	{
		base.OnHideStart();
	}
	
	public override void OnHideComplete()
	{
		base.OnHideComplete();
	}
	
	
}
