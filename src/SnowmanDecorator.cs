/*
 * Runs a three-stage snowman dressing section: decorations are dragged freely into the scene, then
 * a scarf and then a hat are chosen. All three come from a carousel that UpdateLoop slides on and
 * off through its RectTransform. Input comes from HandleInputDown/HandleInputUp plus per-frame
 * polling, and one reusable _dragItem follows the pointer during a drag and is parked off-screen
 * otherwise. After Start, outside code moves through the stages with StartDecorating, StartScarfs
 * and StartHats, and the tick button ends each stage.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;
using Scaffolding;

public class SnowmanDecorator : SnowballGameSection {

	/// <summary>
	/// Raised by the tick in the decorating stage, passing the PlacedObjects holder.
	/// </summary>
	public event DecoratingEvent DecorationsComplete;
	public delegate void DecoratingEvent(GameObject decorations);

	public Camera PlacementCamera;

	private const int STAGE_DECORATING       = 0;
	private const int STAGE_SCARF            = 1;
	private const int STAGE_HAT              = 2;
	private const int STAGE_COMPLETE         = 3;

	/// <summary>
	/// Number of sprite variants per stage; item i is named prefix plus i+1, e.g. scarf_1 to
	/// scarf_17.
	/// </summary>
	private const int MAX_SCARFS             = 17;
	private const int MAX_HATS               = 24;

	private const int MAX_DECORATIONS        = 43;

	/// <summary>
	/// Raised after a decoration is placed or a scarf or hat is chosen by a tap, but not after a
	/// scarf or hat is dropped.
	/// </summary>
	public Action OnDecorationPlaced;

	private int _decoratingStage;

	private SB_BaseCarousel _carousel;
	public GameObject _carouselContentHolder;

	private float _carouselHeight;
	private float _carouselWidth;
	private float _carouselTop;
	/// <summary>
	/// Slide speed in units per second, about 8.3 units a frame at 60 fps.
	/// </summary>
	private float _carouselSpeed = 500f;

	/// <summary>
	/// Whether the pointer was in the carousel on the previous frame, used to spot a held press
	/// leaving it.
	/// </summary>
	private bool _inCarousel;

	List<GameObject> _carouselItems = new List<GameObject>();

	/// <summary>
	/// Marks the tick corner: a press that leaves the carousel with x at least _tickBounds.x and y
	/// at most _tickBounds.y starts no drag.
	/// </summary>
	private Vector2 _tickBounds;

	private float _screenWidth;
	private float _screenHeight;
	private bool _bringCarouselOn;
	private bool _bringCarouselOff;

	RectTransform _carouselRect;

	bool _dragging;
	GameObject _dragItem;
	/// <summary>
	/// Grab point relative to the item's centre, so a picked-up decoration does not jump; it is
	/// zero for carousel items.
	/// </summary>
	Vector2 _dragOffset;

	bool _touchDown;

	GameObject _placedObjects;
	List<GameObject> _placedObjectList = new List<GameObject>();
	List<GameObject> _placedHitAreas = new List<GameObject>();


	const int MAX_PLACED_OBJECTS = 100;

	private AbstractButton _tickButton; 
	private Animator _tickAnimator;

	private tk2dBaseSprite _scarfSprite;
	private tk2dBaseSprite _hatSprite;

    public Animator SnowmanAnimator;

    // Placement variations
    private float _placementScale = 1f;

	// mouse pos tracking for clicks. This is to prevent clicks being registered by the dragging items
	private Vector3 startClickPos;
	private float startClickTime;
	/// <summary>
	/// A tap means a release within 0.5s and 5 carousel-camera units of the press.
	/// </summary>
	private const float CLICK_SPEED = 0.5f;
	private const float CLICK_DIST = 5f;

	public override void Start() {

		_placedObjects = transform.Find("DecorationLayer/PlacedObjects").gameObject;
		GameObject hitAreaHolder = transform.Find("DecorationLayer/HitPoints").gameObject;
		for(int i = 0; i < hitAreaHolder.transform.childCount; i++) {
			_placedHitAreas.Add(hitAreaHolder.transform.GetChild(i).gameObject);
		}

		// Only the parent's x scale is read, and it scales both axes of placed decorations.
		_placementScale = transform.parent.localScale.x;

		_tickButton = transform.Find("Carousel/Carousel/CarouselTickButton").GetComponent<AbstractButton>();
		_tickAnimator = _tickButton.GetComponent<Animator>();
		_tickButton.AddButtonPressedHandlerNoButton(TickPressed);

		HideButton();

		SetupCarousel();

		base.Start();
	}

	private void SetupCarousel() {

		_screenWidth = tk2dCamera.Instance.ScreenExtents.size.x;
		_screenHeight = tk2dCamera.Instance.ScreenExtents.size.y;

		_carousel = transform.Find("Carousel/Carousel").gameObject.GetComponent<SB_BaseCarousel>();
		_carouselContentHolder = transform.Find("Carousel/Carousel/Content").gameObject;

		tk2dBaseSprite carouselBackground = transform.Find("Carousel/Carousel/CarouselBackground").gameObject.GetComponent<tk2dBaseSprite>();
		_carouselWidth = carouselBackground.GetBounds().size.x;
		_carouselHeight = 100;

		float contentPos = _screenHeight - _carouselHeight;

		float xFence = (_carouselWidth - _screenWidth) / 2;
		float yFence = (_carouselHeight - _screenHeight) / 2;

		// With a 768-high screen this is -384 + 100 = -284.
		_carouselTop = 0f - _screenHeight / 2 + _carouselHeight;

		_carouselRect = _carousel.GetComponent<RectTransform>();
		// Puts the carousel one full height below its resting y of 0 until a stage brings it on.
		_carouselRect.anchoredPosition = new Vector2(0f, -_carouselRect.sizeDelta.y);

		_dragItem = transform.Find("Carousel/DragItem").gameObject;

		// Example: a 1024 by 768 screen gives yFence -334 and tick bounds (462, -234).
		_tickBounds = new Vector2(_screenWidth / 2 - 50, yFence + _carouselHeight);

		_carousel.PlaceAtXPos(0f);
		_carousel.Disable();
		_carousel.ClearCarousel();
	}

	/// <summary>
	/// Appends items for the current stage, so switching stage needs ClearCarousel first, as
	/// StartScarfs and StartHats do; STAGE_COMPLETE builds no items.
	/// </summary>
	private void SetupCarouselItems() {

		GameObject baseCarouselItem = transform.Find("Carousel/CarouselItem").gameObject;

		string spriteNamePrefix = "";
		int imgLimit = 0;
		switch(_decoratingStage) {
			case STAGE_DECORATING:
				spriteNamePrefix += "decoration_";
				imgLimit = MAX_DECORATIONS;
				_carousel.SetWidthAdjust(105);
				break;
			case STAGE_SCARF:
				spriteNamePrefix += "scarf_";
				imgLimit = MAX_SCARFS;
				_carousel.SetWidthAdjust(10);
				break;
			case STAGE_HAT:
				spriteNamePrefix += "hat_";
				imgLimit = MAX_HATS;
				_carousel.SetWidthAdjust(50);
				break;
			default:
				break;
		}

		for(int i = 0; i < imgLimit; i++) {
			GameObject carouselItem = Instantiate(baseCarouselItem);
			tk2dBaseSprite itemSprite = carouselItem.GetComponent<tk2dBaseSprite>();
			SB_CarouselDataItem itemData = carouselItem.GetComponent<SB_CarouselDataItem>();

			// For scarf i = 2 this gives objectRef scarf_3, objectId 2 and carousel sprite
			// c_scarf_3; the unprefixed name is the one placed or worn.
			string useName = spriteNamePrefix + (i + 1);

			itemData.objectRef = useName;
			itemData.objectId = i;

			itemSprite.SetSprite("c_"+useName);

			_carouselItems.Add(carouselItem);
		}
		_carousel.SetupItems(_carouselItems);

		_carousel.PlaceAtXPos(1000f);
	}

	private void ClearCarousel() {
		_carousel.ClearCarousel();
		while(_carouselItems.Count > 0) {
			_carouselItems.RemoveAt(0);
		}
	}

	private void CarouselOn() {
		// UpdateLoop then raises the carousel one step per frame and calls ScrollCarouselOn just
		// before it reaches y 0.
		_bringCarouselOn = true;
	}		

    public void RevealSnowman()
    {
        SnowmanAnimator.Play("SnowmanIntro");
    }

	public void StartDecorating() {
		SetupCarouselItems();
		_sectionActive = true;
		CarouselOn();
	}

	public void StartScarfs(tk2dBaseSprite scarfSprite) {
		_scarfSprite = scarfSprite;
		ClearCarousel();
		_decoratingStage = STAGE_SCARF;
		SetupCarouselItems();
		_carousel.buttonMode = true;
		_sectionActive = true;
		ScrollCarouselOn();
	}

	public void StartHats(tk2dBaseSprite hatSprite) {
		_hatSprite = hatSprite;
		ClearCarousel();
		_decoratingStage = STAGE_HAT;
		SetupCarouselItems();
		_carousel.buttonMode = true;
		_sectionActive = true;
		ScrollCarouselOn();
	}

	private void ScrollCarouselOn() {

		// Snaps to y 0 and clears _bringCarouselOn to stop the slide. The tick starts growing at
		// 0.75s, after the 0.5s item scroll.
		_carouselRect.anchoredPosition = new Vector2(_carouselRect.anchoredPosition.x, 0);

		_carousel.Enable();
		_carousel.SetupBounds();
		_bringCarouselOn = false;
		_carousel.ScrollOn(SB_BaseCarousel.POSITION_RIGHT, 0.5f);

		ShowButton(0.75f);
	}

	private void ShowButton(float delay = 0f) {
		// The Animator stays off while DOTween scales the button and is switched back on only in
		// ButtonShown, so the two never drive the transform together.
		_tickAnimator.enabled = false;
		_tickButton.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).SetDelay(delay).OnComplete(ButtonShown);
	}
	private void ButtonShown() {
		_tickAnimator.Play("Idle");
		_tickAnimator.enabled = true;
	}

	public void HideButton(float delay = 0f) {
		_tickAnimator.enabled = false;
		_tickButton.transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack).SetDelay(delay);
	}

	public override void UpdateLoop() {


		base.UpdateLoop();
		if (_sectionActive == true) {

			if (_bringCarouselOff) {
					Debug.LogError(_carouselRect.anchoredPosition.y + " " + ((0 - _screenHeight / 2)+_carouselTop));
					// Only the hat-stage tick sets _bringCarouselOff; the slide ends at y
					// -_carouselHeight and closes the section.
					if (_carouselRect.anchoredPosition.y > -_carouselHeight) {
						_carouselRect.anchoredPosition = new Vector2(_carouselRect.anchoredPosition.x, _carouselRect.anchoredPosition.y - (_carouselSpeed * Time.deltaTime));
				} else {
					_sectionActive = false;
					_bringCarouselOff = false;
				 }
			} else {
			  if (_bringCarouselOn) {
				// Checking the next position stops the slide at 0: from y -5 a step of 8.3 would
				// overshoot, so ScrollCarouselOn snaps instead.
				if (_carouselRect.anchoredPosition.y + _carouselSpeed * Time.deltaTime < 0f) {
					_carouselRect.anchoredPosition = new Vector2(_carouselRect.anchoredPosition.x, _carouselRect.anchoredPosition.y + (_carouselSpeed * Time.deltaTime));
				} else {
					ScrollCarouselOn();
				}
			  } else {
				if (_decoratingStage == STAGE_DECORATING ||
					_decoratingStage == STAGE_SCARF ||
					_decoratingStage == STAGE_HAT) {
					if (_dragging == true) {
						DraggingState();
					} else {
						CheckForCarouselInput();
					}
				}
			}
		  }
		}
	}

	public override void HandleInputDown(InputTracker tracker){
		base.HandleInputDown(tracker);
		startClickPos = _carousel.InputCamera.ScreenToWorldPoint(tracker.Position);
		startClickTime = Time.time;
		_touchDown = true;
	}

	public override void HandleInputUp(InputTracker tracker){
		this._touchDown = false;
		base.HandleInputUp(tracker);
		Vector2 inputPos = _carousel.InputCamera.ScreenToWorldPoint(tracker.Position);
		if(_decoratingStage == STAGE_DECORATING){
			if (_dragging) {
				// A drop over the carousel returns the decoration instead of placing it.
				if(!_carousel.IsInCarousel(inputPos)){
					PlaceDragItem();
				}else{
					ValnoNor.Services.Sound.SFXChannel.Play("SndCarouselReturn");
				}
				StopDrag();
			}else{
				// Place item only if below carousel
				if(!_carousel.IsInCarousel(inputPos)){
					// With an item already selected, a release in the scene places it at that
					// point by running StartDrag, PlaceDragItem and StopDrag at once.
					SB_CarouselDataItem data = _carousel.GetSelected();
					if(data != null){
						Vector2 mousePos = Camera.main.ScreenToWorldPoint(tracker.Position);
						StartDrag(data, mousePos);
						PlaceDragItem();
						StopDrag();
						_carousel.UnselectItem();
					}
				}
			}
		} else{
			if (_dragging) {
				if(!_carousel.IsInCarousel(inputPos)){
					if(_decoratingStage == STAGE_SCARF){
						// The unprefixed name goes on the snowman; a drop over the carousel
						// changes nothing.
						_scarfSprite.SetSprite(_dragItem.GetComponent<SB_CarouselDataItem>().objectRef);
					}else if(_decoratingStage == STAGE_HAT){
						_hatSprite.SetSprite(_dragItem.GetComponent<SB_CarouselDataItem>().objectRef);
					}
				}
				StopDrag();
			}else{
				// Example: a release 0.3s after the press and 2 units away picks the selected
				// item, while 0.6s or 8 units does not.
				if( (Time.time - startClickTime < CLICK_SPEED) && Vector2.Distance(inputPos, startClickPos) < CLICK_DIST){
					SB_CarouselDataItem data = _carousel.GetSelected();
					if(data != null){
						if(_decoratingStage == STAGE_SCARF){
							_scarfSprite.SetSprite(data.objectRef);
							ValnoNor.Services.Sound.SFXChannel.Play("SndCarouselPlace");
						}else if(_decoratingStage == STAGE_HAT){
							_hatSprite.SetSprite(data.objectRef);
							ValnoNor.Services.Sound.SFXChannel.Play("SndCarouselPlace");
						}
						if(OnDecorationPlaced != null){
							OnDecorationPlaced();
						}
					}
				}
			}
		}
	}

	private void CheckForCarouselInput() {

		Vector3 pos = _carousel.InputCamera.ScreenToWorldPoint(Input.mousePosition);
		Vector3 worldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);

		if (_touchDown) {
			ResetIdle ();
			// A held press that was in the carousel last frame and is now outside it drags the
			// selected item, if there is one, unless the pointer is in the tick corner.
			if (_inCarousel && !_carousel.IsInCarousel(pos)) {
				if (pos.x < _tickBounds.x || pos.y > _tickBounds.y) {
					SB_CarouselDataItem data = _carousel.GetSelected();
					if (data != null) {
						StartDrag(data, worldPoint);
						_dragOffset = new Vector2(0, 0);
					}
				}
			} else if(!_carousel.IsInCarousel(pos) && _decoratingStage == STAGE_DECORATING) {

				// Pressing a placed decoration picks up the topmost one: it is destroyed and its
				// data moves to _dragItem, so a drop makes a fresh clone.
				GameObject item = GetItemAtPosition(worldPoint);
				if (null != item) {
					_dragOffset = new Vector2(worldPoint.x - item.transform.position.x,  worldPoint.y - item.transform.position.y);
					StartDrag(item.GetComponent<SB_CarouselDataItem>(), item.transform.position);
					_placedObjectList.Remove(item);
					Destroy(item);
				}

			}
		}
		_inCarousel = _carousel.IsInCarousel(pos);
	}

	private void DraggingState() {
		if (_dragItem != null) {
			Vector3 worldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);

			// Need this to be in world space
			worldPoint = new Vector3(worldPoint.x - _dragOffset.x, worldPoint.y - _dragOffset.y, worldPoint.z);
			// A z of -1 keeps the dragged item in front of placed decorations, which sit at z 1.
			_dragItem.transform.position = new Vector3(worldPoint.x, worldPoint.y, -1);
		}
		ResetIdle();
	}

	private void StartDrag(SB_CarouselDataItem item, Vector2 pos) {
		_carousel.Disable();
		SB_CarouselDataItem dragItemData = _dragItem.GetComponent<SB_CarouselDataItem>();
		dragItemData.objectId = item.objectId;
		dragItemData.objectRef = item.objectRef;

		_dragItem.transform.localScale = new Vector2(3.4f, 3.4f);

		tk2dBaseSprite spr = _dragItem.GetComponent<tk2dBaseSprite>();
		spr.SetSprite(item.objectRef);
		// 1001 sits above all placed decorations, whose orders run from 10 to 109.
		spr.SortingOrder = 1001;

		_dragItem.transform.position = pos;
		_dragging = true;

		ValnoNor.Services.Sound.SFXChannel.Play("SndCarouselPlace");
	}

	private void StopDrag() {
		// _dragItem is reused, so it is parked 1000 units down rather than hidden.
		_dragItem.transform.position = new Vector3(0, -1000, 0);
		_dragging = false;
		_carousel.Enable();
	}

	private void PlaceDragItem() {

		SB_CarouselDataItem dragItemData =  _dragItem.GetComponent<SB_CarouselDataItem>();
		GameObject newObj = Instantiate(_dragItem);
		SB_CarouselDataItem newItemData = newObj.GetComponent<SB_CarouselDataItem>();
		newItemData.objectId = dragItemData.objectId;
		newItemData.objectRef = dragItemData.objectRef;

		// With parent scale 0.5, a drop at (200, 100) lands at (100, 50) with scale 1.7.
		newObj.transform.position = new Vector3(_placementScale*newObj.transform.position.x, _placementScale*newObj.transform.position.y, 1);
		newObj.transform.localScale = new Vector3(_placementScale*_dragItem.transform.localScale.x, _placementScale*_dragItem.transform.localScale.y, _placementScale);

		newObj.transform.parent = _placedObjects.transform;
		_placedObjectList.Add(newObj);
		// Index 0 is the earliest placement still present, so the 101st drop destroys it.
		if(_placedObjectList.Count > MAX_PLACED_OBJECTS) {
			GameObject objToRemove = _placedObjectList[0];
			_placedObjectList.RemoveAt(0);
			Destroy(objToRemove);
		}


		if(OnDecorationPlaced != null){
			OnDecorationPlaced();
		}

		ZOrderPlacedItems();

		ValnoNor.Services.Sound.SFXChannel.Play("SndCarouselPlace");
	}

	/// <summary>
	/// Later list entries draw on top, and a decoration that is picked up and dropped again moves
	/// to the end.
	/// </summary>
	private void ZOrderPlacedItems() {
		// We have to do this as anything which enters the z space of the placed items will block the dragging
		// which is not the desired behaviour as straight after placing a parent will overlap other items in the same area

		for(int i = 0; i < _placedObjectList.Count; i++) {
			tk2dBaseSprite spr = _placedObjectList[i].GetComponent<tk2dBaseSprite>();
			spr.SortingOrder = 10 + i;
		}
	}

	/// <summary>
	/// Returns the hit decoration with the highest SortingOrder, or null if none is hit; a hit uses
	/// the sprite bounds scaled by local scale around its position.
	/// </summary>
	public GameObject GetItemAtPosition(Vector3 pos) {

		GameObject retObj = null;
		int zDepth = 0;

		for(int i = 0; i < _placedObjectList.Count; i++) {

			tk2dBaseSprite itemAnim = _placedObjectList[i].GetComponent<tk2dBaseSprite>();

			GameObject theParent = _placedObjectList[i];

			float xPos = theParent.transform.position.x;
			float xBaseOffset = itemAnim.GetBounds().size.x / 2;
			float xOffset = xBaseOffset * theParent.transform.localScale.x;

			float yPos = theParent.transform.position.y;
			float yBaseOffset = itemAnim.GetBounds().size.y / 2;
			float yOffset = yBaseOffset * theParent.transform.localScale.y;

			// Example: bounds 40 wide at scale 1.7 give a half-width of 34, so x must lie strictly
			// within 34 of the centre.
			if (pos.x > xPos - xOffset && pos.x < xPos + xOffset && pos.y > yPos - yOffset && pos.y < yPos + yOffset) {
				if(itemAnim.SortingOrder > zDepth) {
					retObj = theParent;
					zDepth = itemAnim.SortingOrder;
				}
			}
		}

		return retObj;
	}

	private void TickPressed() {
		if (_sectionActive) {
			switch(_decoratingStage) {
				case STAGE_DECORATING:

					if(DecorationsComplete != null) {
						DecorationsComplete(_placedObjects);
					}

					_sectionActive = false;
					_carousel.Disable();
					_carousel.ScrollToPoint(1000, 0.2f);
				break;
				case STAGE_SCARF:
					CompleteSection();
					_sectionActive = false;
					_carousel.Disable();
					_carousel.ScrollToPoint(1000, 0.2f);
				break;
				case STAGE_HAT:
					CompleteSection();
					// Keeping the section active lets UpdateLoop run the slide-off, which then
					// clears it; STAGE_COMPLETE stops all input handling.
					_sectionActive = true;
					_decoratingStage = STAGE_COMPLETE;
					_bringCarouselOff = true;
					ClearCarousel();
					_carousel.Disable();
					_carousel.ScrollToPoint(1000, 0.2f);
					break;
			}

			HideButton();
			ValnoNor.Services.Sound.SFXChannel.Play("SndSectionComplete");
		}
	} 
}
