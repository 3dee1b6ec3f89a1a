/*
 * A carousel tile built on DragOutTapButton. Setup caches four named children and makes the
 * "Button" child the one that follows drags. Dragging an unlocked tile shows the drag sprite,
 * marks it selected and raises RemovedFromCarousel; a locked tile raises ClickedOnLockedItem
 * instead. ItemPlacedInCarousel turns it back on and marks it Available. The empty
 * ButtonHasBeenReleased override skips the base sprite reset and the ButtonReleased event.
 */
using UnityEngine;
using static ValnoNor.Services;

public class CarouselItem : DragOutTapButton
{
	public delegate void CarouselItemEvent();
	public event CarouselItemEvent RemovedFromCarousel;
	public event CarouselItemEvent ClickedOnLockedItem;
	public bool Available { get { return _available; } }
	
	private GameObject _mainSprite;
	private GameObject _lockedSprite;
	private GameObject _draggedSprite;
	private GameObject _shadow;
	private Vector3 _draggingStartPos;

	private bool _available;
	private bool _locked;

	public override void Setup ()
	{
		base.Setup ();

		// Raises the release radius from the base default of 40 to 150 screen units.
		RELEASE_OVER_DIST = 150;

		_mainSprite = transform.Find("Button").gameObject;
		_lockedSprite = transform.Find("LockedSprite").gameObject;
		_draggedSprite = transform.Find("DragTargetSprite").gameObject;
		_shadow = transform.Find("Shadow").gameObject;

		_draggingTarget = _mainSprite.transform;
		_draggingStartPos = _mainSprite.transform.localPosition;
	}

	public override void DraggingItem ()
	{
		if (!_locked) {
			_draggedSprite.SetActive (true);
			_selected = true;
			Sound.SFXChannel.Play(Sounds.SndButton3);
			if (RemovedFromCarousel != null) RemovedFromCarousel();
		}
		else
		{
			if (ClickedOnLockedItem != null) ClickedOnLockedItem();
		}
	}

	public override void Reset ()
	{
		base.Reset ();
		// A cancelled drag puts the dragged "Button" child back where Setup found it.
		_mainSprite.transform.localPosition = _draggingStartPos;
	}

	public void ItemPlacedInCarousel ()
	{
		// Restores dragging and button interaction; drops stay off because getDrops defaults to
		// false.
		ToggleEnabled(true,true);
		_mainSprite.SetActive(true);
		_draggedSprite.SetActive(false);
		_lockedSprite.SetActive(false);
		_available = true;
		Sound.SFXChannel.Play(Sounds.SndButton1);
	}

	public override void ButtonHasBeenReleased()
	{
	}
}
