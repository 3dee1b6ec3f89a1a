/*
 * Drives six overlay buttons (pause, back, help, parents area, music and menu). Their handlers
 * pause the game and open another overlay, go back a scene, or toggle mute. Setup finds the
 * buttons by child name, records their starting anchored positions and hides them all; OnShowStart
 * then attaches the press handlers and takes optional popup data. SetButtonsEnabled restores the
 * recorded positions before switching buttons on or off, so a layout shift such as SetOnlyMute
 * lasts only until the next call. ForcePress lets other code trigger a handler by name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Scaffolding;
using ValnoNor;
using ValnoNor.Utils;

public class UIOverlay : AbstractView
{
	/// <summary>
	/// Key in the show data under which an SObject for AreYouSurePopup may be passed.
	/// </summary>
	public const string SOBJ_ARE_YOU_SURE			= "SObjAreYouSure";

	/// <summary>
	/// Names accepted by ForcePress; they differ from the child names GetButtons looks up.
	/// </summary>
	public const string BACK_BUTTON					= "backButton";
	public const string PAUSE_BUTTON				= "pauseButton";
	public const string HELP_BUTTON					= "helpButton";
	public const string PARENTS_BUTTON				= "parentsButton";
	public const string MUSIC_BUTTON				= "musicButton";
	public const string MENU_BUTTON					= "menuButton";

	private AbstractButton _backButton				= null;
	private AbstractButton _pauseButton				= null;
	private AbstractButton _helpButton				= null;
	private AbstractButton _parentsAreaButton		= null;
	private AbstractButton _musicButton				= null;
	private AbstractButton _menuButton				= null;

	/// <summary>
	/// Starting anchored positions in the order SetButtonPositions adds them: 0 pause, 1 back, 2
	/// help, 3 parents, 4 music, 5 menu.
	/// </summary>
	private List<Vector3> _positions;

	private SObject _areYouSurePopupSObj;

	public override void Setup(ViewManagerBase manager)
	{
		base.Setup(manager);

		// Buttons must be found before their positions are read, and positions must be recorded
		// before SetButtonsEnabled, which resets the buttons to them.
		GetButtons();
		_positions = new List<Vector3>();
		SetButtonPositions();
		SetButtonsEnabled(false,false,false,false,false,false);
	}

	public override void OnShowStart (SObject data)
	{
		base.OnShowStart(data);

		// Handlers are attached on each show, not in Setup.
		_pauseButton.AddButtonPressedHandlerNoButton(HandlePausedButtonPressed);
		_backButton.AddButtonPressedHandlerNoButton(HandleBackButtonPressed);
		_helpButton.AddButtonPressedHandlerNoButton(HandleHelpButtonPressed);
		_parentsAreaButton.AddButtonPressedHandlerNoButton(HandleParentsAreaButtonPressed);
		_musicButton.AddButtonPressedHandlerNoButton(HandleMusicButtonPressed);
		_menuButton.AddButtonPressedHandlerNoButton(HandleMenuButtonPressed);

		SetData(data);
	}

	public void SetData(SObject data)
	{
		if(data != null)
		{
			// Without the key, any popup data from an earlier show is kept.
			if(data.HasKey(SOBJ_ARE_YOU_SURE))
			{
				_areYouSurePopupSObj = (SObject)data.GetObject(SOBJ_ARE_YOU_SURE);
			}
		}
	}

	public void SetButtonsEnabled(bool pause, bool back, bool help, bool parents, bool music, bool menu)
	{
		ResetButtonPositions();
		
		// Each flag drives both the button's GameObject active state and its input.
		_pauseButton.gameObject.SetActive(pause);
		_pauseButton.ToggleEnabledInput(pause);

		_backButton.gameObject.SetActive(back);
		_backButton.ToggleEnabledInput(back);

		_helpButton.gameObject.SetActive(help);
		_helpButton.ToggleEnabledInput(help);

		_parentsAreaButton.gameObject.SetActive(parents);
		_parentsAreaButton.ToggleEnabledInput(parents);

		_musicButton.gameObject.SetActive(music);
		_musicButton.ToggleEnabledInput(music);

		_menuButton.gameObject.SetActive(menu);
		_menuButton.ToggleEnabledInput(menu);
	}

	public void SetOnlyMute()
	{
		SetButtonsEnabled(false,false,false,false, true,false);
		// Moves the music button into the slot recorded for the parents area button, index 3.
		_musicButton.GetComponent<RectTransform>().anchoredPosition = _positions[3];

	}

	private void SetButtonPositions()
	{
		_positions = new List<Vector3>();
		_positions.Add(_pauseButton.GetComponent<RectTransform>().anchoredPosition);
		_positions.Add(_backButton.GetComponent<RectTransform>().anchoredPosition);
		_positions.Add(_helpButton.GetComponent<RectTransform>().anchoredPosition);
		_positions.Add(_parentsAreaButton.GetComponent<RectTransform>().anchoredPosition);
		_positions.Add(_musicButton.GetComponent<RectTransform>().anchoredPosition);
		_positions.Add(_menuButton.GetComponent<RectTransform>().anchoredPosition);
	}
	
	private void ResetButtonPositions()
	{
		_pauseButton.GetComponent<RectTransform>().anchoredPosition = _positions[0];
		_backButton.GetComponent<RectTransform>().anchoredPosition = _positions[1];
		_helpButton.GetComponent<RectTransform>().anchoredPosition = _positions[2];
		_parentsAreaButton.GetComponent<RectTransform>().anchoredPosition = _positions[3];
		_musicButton.GetComponent<RectTransform>().anchoredPosition = _positions[4];
		_menuButton.GetComponent<RectTransform>().anchoredPosition = _positions[5];
	}

	public bool CanShowPause()
	{
		// Reports only whether the pause button's own object is active, not whether its parents
		// are.
		return _pauseButton.gameObject.activeSelf;
	}	

	public override void OnShowComplete ()
	{
		base.OnShowComplete();
	}

	#region Button setup

	private void GetButtons()
	{
		_backButton = 			GetButtonForName("BackButton");
		_pauseButton = 			GetButtonForName("PauseButton");
		_helpButton = 			GetButtonForName("HelpButton");
		_parentsAreaButton = 	GetButtonForName("ParentsAreaButton");
		_musicButton = 			GetButtonForName("MusicButton");
		_menuButton = 			GetButtonForName("MenuButton");
	}

	#endregion

	#region Button handlers

	private void HandlePausedButtonPressed()
	{
		// Pause and help each close the other's overlay before opening their own, so pressing one
		// replaces the other.
		if(Services.View.GetOverlay<HelpOverlay>() != null)
		{
			RequestOverlayClose<HelpOverlay>();
		}

		Services.State.PauseGame(true);
		RequestOverlay<PauseOverlay>(true);
	}
	
	private void HandleBackButtonPressed()
	{
		Services.Scene.GoBack(false, false);
	}
	
	private void HandleHelpButtonPressed()
	{
		if(Services.View.GetOverlay<PauseOverlay>() != null)
		{
			RequestOverlayClose<PauseOverlay>();
		}

		Services.State.PauseGame(true);
		RequestOverlay<HelpOverlay>(true);
	}
	
	private void HandleParentsAreaButtonPressed()
	{
		RequestOverlay<ParentsGate>(true);
		Services.State.PauseGame(true);
	}

	private void HandleMusicButtonPressed()
	{
		Services.State.ToggleMuteAudio();
	}
	
	private void HandleMenuButtonPressed()
	{
		// Popup data is sent before the popup is requested; without stored data nothing is sent.
		if(_areYouSurePopupSObj != null)
		{
			SendDataToView<AreYouSurePopup>(_areYouSurePopupSObj);
		}

		RequestOverlay<AreYouSurePopup>(true);
		Services.State.PauseGame(true);
	}

	#endregion

	public void ForcePress(string btn)
	{
		// Unknown names fall through to the default case and do nothing.
		switch(btn)
		{
			case BACK_BUTTON:
				HandleBackButtonPressed();
				break;
			case PAUSE_BUTTON:
				HandlePausedButtonPressed();
				break;
			case HELP_BUTTON:
				HandleHelpButtonPressed();
				break;
			case PARENTS_BUTTON:
				HandleParentsAreaButtonPressed();
				break;
			case MUSIC_BUTTON:
				HandleMusicButtonPressed();
				break;
			case MENU_BUTTON:
				HandleMenuButtonPressed();
				break;
			default:
				break;
		}
	}

	public override void OnHideStart ()
	{
		base.OnHideStart();
	}

	public override void OnHideComplete ()
	{
		base.OnHideComplete();
	}

}
