using System;
using System.Collections;
using System.Collections.Generic;
using ValnoNor;
using Scaffolding;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Gallery of four screenshot frames per location, cycling through locations 1 to 5 with next and
/// back.
/// </summary>
public class PhotoGallery : BaseScaryBestiesView
{
	public Vector2 Center;
	public Vector2 Offset;
	
	GameObject _photoHolder;
	List<tk2dSlicedSprite> _holders;
	Camera _camera;
	List<ScreenshotButton> _buttons;
	Text _title;
	Image _overlay;
	
	const int NUM_OF_ACTIVE_LOCATIONS = 5;
	/// <summary>
	/// Location numbers are 1-based; they are cast to LocationType and appended to the title string
	/// key.
	/// </summary>
	int _currentLocation = 1;
	
	Canvas _canvas;
	
	public PhotoGallery()
	{
	}
	
	public override void Setup(ViewManagerBase manager)
	{
		_canvas = transform.Find("Canvas").GetComponent<Canvas>();
		_photoHolder = transform.Find("Canvas/PhotoHolder").gameObject;
		_holders = new List<tk2dSlicedSprite>();
		_camera = GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>();
		_title = transform.Find("Canvas/Title").GetComponent<Text>();
		_overlay = transform.Find("Canvas/Overlay").GetComponent<Image>();
		// Starts fully transparent; the alpha is raised to dim the gallery while a screenshot is
		// selected.
		_overlay.color = new Color(0, 0, 0, 0);
		
		_buttons = new List<ScreenshotButton>();
			
		base.Setup(manager);
	}	
	
	void GameService_Sound_VOChannel_OnAudioStarted(AudioVO vo)
	{
		(GetButtonForName("NextButton") as ScaffoldingUGUIButton).Button.animator.Play("Idle");
		_canPlayIdle = true;
	}

	void Pressed()
	{
	}
	
	public override void PlayIdle ()
	{
	}
	
	public override void OnShowStart (SObject data)
	{
		base.OnShowStart (data);
		Services.View.GetOverlay<UIOverlay>().SetButtonsEnabled(false, true, false, true, true, false);
		
	}
	public override void OnShowComplete ()
	{
		base.OnShowComplete ();
		
		// Create all the needed photos
		CreatePhotos();
		// The template is destroyed after the four copies are made so it doesn't appear as a fifth
		// frame.
		Destroy(_photoHolder.gameObject);
		
		// Load the images of the screenshots
		LoadScreenshots();
		ChangeTitle();
		
		// Button actions
		GetButtonForName("NextButton").AddButtonPressedHandlerNoButton(HandleNextButtonPressed);
		GetButtonForName("BackButton").AddButtonPressedHandlerNoButton(HandleBackButtonPressed);
		
		// Buttons are shown only after a frame so the photos are laid out and visible first.
		StartCoroutine(WaitForFrame());
	}	
	
	// Wait a frame to show the buttons
	// Ensures that all the photos are visible before showing buttons
	IEnumerator WaitForFrame()
	{
		yield return new WaitForEndOfFrame();
		ShowButtons();
	}
	
	// Handles next location button
	void HandleNextButtonPressed()
	{
		_currentLocation++;
		
		// Wraps from 5 back to 1, and the back button wraps from 1 to 5.
		if (_currentLocation > NUM_OF_ACTIVE_LOCATIONS)
			_currentLocation = 1;
		
		HideButtons();
	}

	// Handles the back location button
	void HandleBackButtonPressed()
	{
		_currentLocation--;
		
		if (_currentLocation <= 0)
			_currentLocation = NUM_OF_ACTIVE_LOCATIONS;
		
		HideButtons();
	}
	
	// Hide the screenshot buttons
	void HideButtons()
	{
		EnableUI(false);
		
		for (int i = 0; i < _buttons.Count; i++)
		{
			// Only the last button gets the callback, so the reload starts once after the final
			// hide.
			if (i == _buttons.Count - 1)
				_buttons[i].Hide(i, ButtonsHidden);
			else
				_buttons[i].Hide(i);
		}
	}
	
	// When the buttons are completely hidden
	void ButtonsHidden()
	{
		LoadScreenshots();
		ChangeTitle();
		ShowButtons();
	}
	
	// Shows the buttons for the screenshots
	void ShowButtons()
	{
		// Shows the screenshot buttons
		for (int i = 0; i < _buttons.Count; i++)
		{
			if (i == _buttons.Count - 1)
				_buttons[i].Show(i, ShowButtonsComplete);
			else
				_buttons[i].Show(i);
		}
	}
	
	void ShowButtonsComplete()
	{
		EnableUI(true);
	}
	
	// Changes the title accordingly
	void ChangeTitle()
	{
		// Requires a Strings member named LocationTitle1 to LocationTitle5; Enum.Parse throws on
		// any other location.
		Strings number = (Strings)Enum.Parse(typeof(Strings), "LocationTitle" + _currentLocation, true);
		_title.text = Services.CMS.GetText(number);
	}

	#region Photo holders

	// Creates the photo holders
	void CreatePhotos()
	{
		// For instiating all the photo frames
		for (int i = 0; i < 4; i++)
		{
			GameObject obj = Instantiate(_photoHolder);
			obj.transform.SetParent(_photoHolder.transform.parent);
			obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			
			// Gets the photo frame sprite
			tk2dSlicedSprite holderSprite = obj.transform.Find("Sprite").GetComponent<tk2dSlicedSprite>();
			
			// Adds it to the list for later usage
			_holders.Add(holderSprite);
			
			// Scale the holder to the appropriate size
			Vector2 canvasSize = _canvas.GetComponent<RectTransform>().sizeDelta;
			// e.g. a 1024x768 canvas gives 341.33x256 frames.
			holderSprite.dimensions = new Vector2(canvasSize.x/3, canvasSize.y/3);
			
			// Button stuff
			RectTransform r = obj.GetComponent<RectTransform>();
			ScreenshotButton b = obj.GetComponent<ScreenshotButton>();
			b.Setup(this);
			b.SetDimensions(canvasSize);
			b.ToggleEnabledInput(true);
			b.AddButtonPressedHandler(HandleScreenshotButtonPressed);
			b.Hide();
			_buttons.Add(b);
			
			// Scale the Rect Transform
			r.sizeDelta = holderSprite.dimensions;
			
			// Positions the holders to the appropriate location
			if (i == 0)
				r.anchoredPosition = new Vector2(Center.x - holderSprite.dimensions.x/2 - Offset.x, Center.y + holderSprite.dimensions.y/2 + Offset.y);
			if (i == 1)
				r.anchoredPosition = new Vector2(Center.x + holderSprite.dimensions.x/2 + Offset.x, Center.y + holderSprite.dimensions.y/2 + Offset.y);
			if (i == 2)
				r.anchoredPosition = new Vector2(Center.x - holderSprite.dimensions.x/2 - Offset.x, Center.y - holderSprite.dimensions.y/2 - Offset.y);
			if (i == 3)
				r.anchoredPosition = new Vector2(Center.x + holderSprite.dimensions.x/2 + Offset.x, Center.y - holderSprite.dimensions.y/2 - Offset.y);
		}
	}

	// Loads all the required screenshots
	void LoadScreenshots()
	{
		LocationType type = (LocationType)_currentLocation;
		for (int i = 0; i < _holders.Count; i++)
		{
			tk2dSlicedSprite sprite = _holders[i];
			
			// Checks if the holder already has any sprite placed
			Transform screenshot = sprite.transform.Find("Image");
			
			// If holder already has a sprite, remove it
			if (screenshot)
			{
				// The texture is destroyed explicitly, since destroying the object alone does not
				// free it.
				Destroy(screenshot.GetComponent<SpriteRenderer>().sprite.texture);
				Destroy(screenshot.gameObject);
			}
			
			// Set the button empty
			_buttons[i].SetEmpty();
			
			// The callback's index is used, not the loop's i, which is captured once for the whole
			// loop.
			GameService.Screenshot.LoadScreenshot(type, i, delegate(Texture2D tex, int index) {
				
				// Screenshot not empty, add button functionality
				_buttons[index].SetFull();
				
				GameObject image = new GameObject();
				SpriteRenderer renderer = image.AddComponent<SpriteRenderer>();
				// Pivot at the centre and one pixel per unit, so localScale below maps texture
				// pixels to frame size.
				renderer.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f, 1.0f);
				image.transform.position = new Vector3(sprite.transform.position.x, sprite.transform.position.y);
				image.transform.SetParent(sprite.transform);
				image.name = "Image";
				
				// Scaling the image
				image.transform.localScale = new Vector3(sprite.dimensions.x / tex.width * 0.95f, sprite.dimensions.y / tex.height * 0.933f);
				
				// Setting the layers
				renderer.sortingLayerName = "UI";
				renderer.sortingOrder = 0;
				image.layer = LayerMask.NameToLayer("UI");
				
				// Cleaning up
				tex = null;
			});
		}
	}
	#endregion
	
	// Image has been pressed
	void HandleScreenshotButtonPressed(AbstractButton button)
	{
		bool anyEnabled = false;
		
		// Disable all the other buttons so nothing else can be accessed
		for (int i = 0; i < _buttons.Count; i++)
		{
			if (_buttons[i] == button)
			{
				continue;
			}

			// Each pass overwrites the value, so only the last other button decides whether the
			// dim overlay fades out.
			anyEnabled = _buttons[i].Enabled == false;
			_buttons[i].ToggleEnabledInput(_buttons[i].Enabled == false);
		}
		
		// Toggle UI overlay
		DOTween.To(()=> _overlay.color.a, (float alpha) => _overlay.color = new Color(_overlay.color.r, _overlay.color.g, _overlay.color.b, alpha), anyEnabled ? 0.0f : 0.5f, 0.5f).SetEase(Ease.InQuad);
		EnableUI(anyEnabled);
	}

	// Control the UI button interaction
	void EnableUI(bool enabled)
	{
		// Toggle UI location areas
		GetButtonForName("NextButton").ToggleEnabledInput(enabled);
		GetButtonForName("BackButton").ToggleEnabledInput(enabled);
		Services.View.GetOverlay<UIOverlay>().ToggleEnabledInputs(enabled);
	}
	
	public override void OnHideStart()
	{
		base.OnHideStart ();
	}
	
	public override void OnHideComplete ()
	{
		base.OnHideComplete ();
	}
}
