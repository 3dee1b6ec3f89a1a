using System;
using Scaffolding;
using ValnoNor;

/// <summary>
/// Yes/no popup. The yes and no actions come from the show data ("YesCallback", "NoCallback");
/// either answer closes the popup, and the game resumes once it has hidden.
/// </summary>
public class AreYouSurePopup : AbstractView
{
	Action _yesCallback;
	Action _noCallback;

	public override void OnShowStart(SObject data)
	{
		if (data != null)
		{
			if (data.HasKey("YesCallback")) _yesCallback = data.GetAction("YesCallback");
			if (data.HasKey("NoCallback")) _noCallback = data.GetAction("NoCallback");
		}

		base.OnShowStart(data);
	}

	public override void OnShowComplete()
	{
		base.OnShowComplete();
		GetButtonForName("YesButton").AddButtonPressedHandlerNoButton(HandleYesButtonPressed);
		GetButtonForName("NoButton").AddButtonPressedHandlerNoButton(HandleNoButtonPressed);
	}

	void HandleYesButtonPressed()
	{
		RequestOverlayClose<AreYouSurePopup>();
		Services.Tracking.LogPopupEvent(this, "optionYes");
		if (_yesCallback != null) _yesCallback();
	}

	void HandleNoButtonPressed()
	{
		RequestOverlayClose<AreYouSurePopup>();
		Services.Tracking.LogPopupEvent(this, "optionNo");
		if (_noCallback != null) _noCallback();
	}

	public override void OnHideComplete()
	{
		Services.State.PauseGame(false);
		base.OnHideComplete();
	}
}
