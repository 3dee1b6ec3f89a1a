/*
 * Loads the snowman help display prefab from Resources and parents it under the panel at unit
 * scale and zero local position. The display is shown once the overlay has finished showing and
 * hidden when hiding starts. Closing requests this overlay's close and logs a tracking event.
 */
using Scaffolding;
using ValnoNor;
using UnityEngine;

public class HelpOverlay : BaseDrareViaView
{
	private GameObject _helpHolder;
	private HelpDisplay _helpDisplay;

    public override void Setup( ViewManagerBase manager )
    {
        base.Setup( manager );

		_helpHolder = transform.Find("Canvas/panel/Help").gameObject;

		_helpDisplay = GameObject.Instantiate(Resources.Load<HelpDisplay>("Help/Minigame/Snowman"));
		_helpDisplay.transform.SetParent(_helpHolder.transform);
		_helpDisplay.transform.localScale = Vector3.one;
		_helpDisplay.transform.localPosition = Vector3.zero;
		_helpDisplay.Setup();
    }
	
	public override void OnShowStart(SObject data)
	{
		base.OnShowStart(data);
	}

    public override void OnShowComplete()
    {
		base.OnShowComplete();

		GetButtonForName("CloseButton").AddButtonPressedHandlerNoButton(Close);

		_helpDisplay.Show();
    }
	
	void Close ()
	{
		RequestOverlayClose<HelpOverlay>();
		Services.Tracking.LogPopupEvent(this, "optionClose");
	}


    public override void OnHideStart()
	{
		_helpDisplay.Hide();

		base.OnHideStart();
	}

    public override void OnHideComplete()
    {
		// After hiding, the game is unpaused only if the pause overlay is not also open, so it
		// stays paused beneath it.
		if(!Services.View.IsOverlayShowing<PauseOverlay>())
		{
			Services.State.PauseGame(false);
		}

		base.OnHideComplete();
    }
}
