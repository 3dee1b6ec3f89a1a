/*
 * A UI button that fires ButtonReleased after a second tap or after being dragged up out of its
 * slot. OnPointerDown starts a press. Each UpdateLoop then checks how far the pointer has risen
 * above the stored _worldPosition; past DRAG_OUT_DIST it starts a drag and moves _draggingTarget
 * with the pointer. A pointer up without a drag only selects the button. A pointer up after a drag
 * fires it, unless the pointer is back within RELEASE_OVER_DIST, which cancels through Reset.
 * HandleInputUp also lets a button that is not being pressed fire when a touch ends near it, so it
 * can act as a drop target.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using static ValnoNor.Services;

public class DragOutTapButton : ValnoNor.ScaryBehaviour,UnityEngine.EventSystems.IPointerDownHandler, UnityEngine.EventSystems.IPointerUpHandler
{
	/// <summary>
	/// The pointer must rise this far in screen units above the stored y of _worldPosition before a
	/// press becomes a drag.
	/// </summary>
	private const float DRAG_OUT_DIST = 100;

	public delegate void DragOutTapEvent(DragOutTapButton button);
	public event DragOutTapEvent ButtonReleased;
	public GameType Game;
	public string SelectedSprite;
	/// <summary>
	/// Radius in screen units around _worldPosition; a release closer than this counts as being
	/// over the button.
	/// </summary>
	public float RELEASE_OVER_DIST = 40;

	private string _name;
	private Button _button;
	private Selectable.Transition _buttonTransition;
	protected bool _enabled;
	protected bool _canReceiveDrops;
	private tk2dSprite _sprite;
	/// <summary>
	/// Sprite id read in Setup and restored when the button is released or dragged.
	/// </summary>
	private int _defaultSprite;
	private bool _pointerDown;
	private bool _waitingForRelease;
	private Camera _UICamera;
	protected Vector2 _startPos;
	protected bool _dragging;
	protected bool _selected;
	/// <summary>
	/// Set by OnPointerDown and cleared in HandleInputUp; while set, HandleInputDown does not take
	/// the second-tap path.
	/// </summary>
	private bool _pressingButton;
	private RectTransform _rect;
	private Vector3 _worldPosition;
	/// <summary>
	/// The transform moved during a drag: the whole button unless a subclass points it at a child.
	/// </summary>
	protected Transform _draggingTarget;

	public override void Setup ()
	{
		base.Setup ();

		_button = GetComponent<Button>();
		_buttonTransition = _button.transition;
		_sprite = transform.Find("Button").GetComponent<tk2dSprite>();
		_defaultSprite = _sprite.spriteId;
		_canStartOverUI = true;
		_name = transform.name;

		// Setup needs an object tagged "UICamera" that has a Camera, plus a child named "Button"
		// that has a tk2dSprite; without either, these lookups fail.
		_UICamera = GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>();
		_rect = GetComponent<RectTransform>();
		// Anchored position that PutBack restores on input up.
		_startPos = _rect.anchoredPosition;

		_draggingTarget = transform;
	}

	public bool IsDragging()
	{
		return _dragging;
	}

	private void DelayedStart ()
	{
	}

	/// <summary>
	/// Waits for the end of the frame, then fires the release if one is still pending.
	/// </summary>
	private IEnumerator WaitForFrame ()
	{
		yield return new WaitForEndOfFrame();

		if (_waitingForRelease)
		{
			ButtonHasBeenReleased();
		}
	}

	public override void HandleInputDown (Scaffolding.InputTracker tracker)
	{
		base.HandleInputDown (tracker);

		//On the second touch of a selected button, make it trigger it's action
		if (_enabled && _selected && !_pressingButton)
		{
			ButtonHasBeenReleased();
		}
	}

	public override void HandleInputUp (Scaffolding.InputTracker tracker)
	{
		base.HandleInputUp (tracker);

		// A disabled button still reacts here if it accepts drops.
		if (_enabled || _canReceiveDrops)
		{
			// Without a press on this button, a touch ending near it counts as a release over it.
			// y is forced to DRAG_OUT_DIST, so a button at screen x 300 stores (300, 100). A
			// release at (320, 110) is about 22 units away, under 40, and fires.
			if (!_pointerDown && _UICamera != null)
			{
				Vector3 currentUIPos = tracker.Position;
				currentUIPos.z = 0;

				_worldPosition = _UICamera.WorldToScreenPoint(transform.position);
				_worldPosition.z = 0;
				_worldPosition.y = DRAG_OUT_DIST;

				if (Vector3.Distance(currentUIPos,_worldPosition) < RELEASE_OVER_DIST)
				{
					ButtonHasBeenReleased();
				}
			}

			// The anchored position snaps back whether or not anything fired.
			PutBack();
			_pressingButton = false;
		}
	}

	public void OnPointerDown(UnityEngine.EventSystems.PointerEventData data)
	{
		// While disabled or paused, a press is ignored, so neither a drag nor a selection can
		// start.
		if (_enabled && !_paused)
		{
			_pointerDown = true;
			_pressingButton = true;
			// Needs a parent transform, because the parent's name is passed to Tracking.
			Tracking.LogButtonPressed(transform.parent.name);
		}
	}

	public void OnPointerUp(UnityEngine.EventSystems.PointerEventData data)
	{
		if (_enabled && !_paused)
		{
			// After a drag, letting go near _worldPosition cancels through Reset; letting go
			// farther away fires the button.
			if (_dragging)
			{
				Vector3 currentUIPos = _currentTracker.Position;
				currentUIPos.z = 0;

				if (Vector3.Distance(currentUIPos,_worldPosition) < RELEASE_OVER_DIST)
				{
					Reset();
				}
				else
				{
					ButtonHasBeenReleased();
				}
			}
			else
			{
				// A press without a drag only selects the button; it fires on the next input down.
				SetButtonAsSelected();
			}
		
			PutBack();
		}
	}

	public virtual void SetButtonAsSelected ()
	{
		_selected = true;

		// If a selected sprite is named, the button switches to it, plays a sound and grows to 1.2
		// scale until ButtonHasBeenReleased sets it back.
		if (SelectedSprite != string.Empty)
		{
			Sound.UIChannel.Play(Sounds.SndButton2);
			_sprite.SetSprite(SelectedSprite);
			_sprite.transform.localScale = new Vector3(1.2f,1.2f,1.2f);
		}
	}

	public virtual void DraggingItem()
	{
		Sound.UIChannel.Play(Sounds.SndButton2);

		_selected = true;
		// Switches back from the selected sprite to the default one once dragging begins.
		_sprite.SetSprite(_defaultSprite);
	}

	public override void UpdateLoop()
	{
		if (_enabled && _pointerDown && _currentTracker != null)
		{
			Vector3 currentUIPos = _currentTracker.Position;
			currentUIPos.z = 0;
			// Example: with a stored y of 100, the pointer must pass y 200. Because of the check
			// on _dragging, DraggingItem runs just on the frame the drag begins.
			if (currentUIPos.y - _worldPosition.y > DRAG_OUT_DIST)
			{
				if (!_dragging)
				{
					DraggingItem();
				}
				
				_dragging = true;
			}
			
			if (_dragging)
			{
				Vector3 worldPosition = _UICamera.ScreenToWorldPoint(_currentTracker.Position);
				worldPosition.z = 0;
				
				Vector3 viewPos = _UICamera.WorldToViewportPoint(_UICamera.ScreenToWorldPoint(_currentTracker.Position));
				// The target moves only while the pointer is within the middle 80% of the UI
				// camera's width, so it stops near the side edges.
				if (viewPos.x > 0.1f && viewPos.x < 0.9f)
				{
					_draggingTarget.position = worldPosition;
				}
			}
		}

		base.UpdateLoop ();
	}

	public void ReleasedOverButton ()
	{
		ButtonHasBeenReleased ();
	}

	/// <summary>
	/// Resets the look, raises ButtonReleased with this button, then clears press, selection and
	/// drag state. An override that skips the base method also skips the event.
	/// </summary>
	public virtual void ButtonHasBeenReleased ()
	{
		//Reset sprite
		_sprite.SetSprite(_defaultSprite);
		_sprite.transform.localScale = Vector3.one;

		//Raise click event
		if (ButtonReleased != null) ButtonReleased(this);

		//Reset state
		_pointerDown = false;
		_waitingForRelease = false;
		_selected = false;
		_dragging = false;
	}

	private void PutBack ()
	{
		_rect.anchoredPosition = _startPos;
	}

	public virtual void Reset ()
	{
		_pointerDown = false;
		_waitingForRelease = false;
		_selected = false;
		_dragging = false;
	}

	/// <summary>
	/// canDrag gates the input handlers, enabled drives the Unity Button and its graphic, and
	/// getDrops lets HandleInputUp fire while the button is disabled. The transition saved in Setup
	/// comes back when the button is enabled.
	/// </summary>
	public void ToggleEnabled(bool canDrag,bool enabled, bool getDrops = false)
	{
		_button.transition = enabled ? _buttonTransition : Selectable.Transition.None;
		_button.interactable = enabled;
		_button.enabled = enabled;
		if (_button.targetGraphic != null)
		{
			_button.targetGraphic.enabled = enabled;
		}
		_canReceiveDrops = getDrops;
		_enabled = canDrag;
	}
}
