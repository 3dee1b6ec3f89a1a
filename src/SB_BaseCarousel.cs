/*
 * Arranges child GameObjects in a horizontal row under a "Content" child and moves that row in
 * response to pointer input. Start finds the content layer and builds the carousel's bounds,
 * either from a "CarouselBounds" child or from screen offsets, so it has to run before SetupItems
 * lays items out inside those bounds. Every item keeps a target position, and so does the content
 * layer. Update then does one of three things each frame: plays an eased scroll, slides items and
 * content toward their targets, or reads the mouse to drag, fling, bounce, select held items and
 * snap to the item nearest the centre. Layout, width, hit-test and slide steps run only under
 * HORIZONTAL alignment.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ValnoNor.Base;
using ValnoNor.Utils;
using ValnoNor.Tweening;

/** 
* SB_BaseCarousel
* 
* @description Generic Horizontal Carousel Code
**/

/**
 * Carousel
 * 
 * 	Usage:
 * 		Place the carousel in the scene and pass its objects to SetupItems, which sets them up with the proper Width and Alignment.
 * 		- AddObjectAt ( shows the hidden object at the specified position in the Carousel again )
 * 		To remove items from the carousel, use one of the following methods
 * 		- RemoveItem ( removes the given object from the Carousel )
 * 		- RemoveItemAt ( removes object at the specified position in the Carousel )
 */
public class SB_BaseCarousel : SB_Base
{
	public enum AlignmentMode
	{
		HORIZONTAL,
		VERTICAL
	};
	
	public delegate void OnDragItemEvent (GameObject objectReference);
	public delegate void OnSelectItemEvent (GameObject objectReference);
	
	/// <summary>
	/// Relative position markers passed to GetPosition, ScrollToPoint, ScrollFromTo and ScrollOn;
	/// markers with no case in GetPosition resolve to the content layer's current position.
	/// </summary>
	public const int POSITION_TOP = 0;
	public const int POSITION_BOTTOM = 1;
	public const int POSITION_LEFT = 2;
	public const int POSITION_RIGHT = 3;
	public const int POSITION_CENTER = 4;
	public const int POSITION_OFF_TOP = 5;
	public const int POSITION_OFF_BOTTOM = 6;
	public const int POSITION_OFF_LEFT = 7;
	public const int POSITION_OFF_RIGHT = 8;

	/// <summary>
	/// Horizontal space left between neighbouring items; it is also subtracted once from the total
	/// width so that no gap trails the last item.
	/// </summary>
	public float _gap = 10.0f;
	/// <summary>
	/// Widest an item may be after scaling; any value of zero or below turns the width cap in
	/// ScaleObject off.
	/// </summary>
	public float _maxWidth = -1;
	public SB_BaseCarousel.AlignmentMode alignment;
	public Camera InputCamera;
	
	/// <summary>
	/// Holds SB_CarouselDataItem components in display order; indices into this list are the item
	/// numbers used by selection, hit tests and add/remove calls.
	/// </summary>
	private ArrayList _items = new ArrayList();
	/// <summary>
	/// Carousel area in world space; only x and y matter, since the size built from localScale has
	/// a zero z extent.
	/// </summary>
	private Bounds bounds;
	private Bounds unscaledBounds;
	
	/// <summary>
	/// Total scaled width of the active items, minus the trailing gap and _widthAdjust;
	/// SetCarouselWidth recomputes it.
	/// </summary>
	private float _carouselWidth;
	/// <summary>
	/// Set equal to _carouselWidth and used as the content length when clamping scrolls and placing
	/// at markers.
	/// </summary>
	private float _carouselMax;
	private float _carouselMin;
	/// <summary>
	/// Parent of every placed item, so moving it scrolls the whole row at once.
	/// </summary>
	private GameObject _contentLayer;
	
	private bool _scrollable;
	/// <summary>
	/// Position the content layer slides to while _resizing is set.
	/// </summary>
	private Vector3 _targetPos;
	/// <summary>
	/// Per-frame x step applied to the content layer: while dragging it is the pointer's x change
	/// since the previous sample, and after release it decays toward zero.
	/// </summary>
	private float _scrollSpeed;
	
	/// <summary>
	/// Slide speed in world units per second for both items and the content layer during a resize.
	/// </summary>
	private float _snapSpeed = 1000;
	private float _scrollMax = 500;
	private float _dragDist = 50;
	
	/// <summary>
	/// Scroll speed lost per second after release; at 60 fps a speed of 10 drops by about 1.67 per
	/// frame and stops in six frames.
	/// </summary>
	private float _scrollDecel = 100;
	
	private bool _mouseDown;
	private bool _dragging;
	private ArrayList _lastDrags = new ArrayList();
	
	/// <summary>
	/// Largest number of pointer samples kept in _lastDrags.
	/// </summary>
	private int _dragSensitivity = 20;
	
	/// <summary>
	/// Share of the speed kept, with its sign flipped, when a scroll hits a limit: a speed of 15
	/// becomes -3.
	/// </summary>
	public float _bounce = 0.2f;
	
	/// <summary>
	/// Seconds the pointer has stayed over the same item while pressed.
	/// </summary>
	private float _itemHold;
	private GameObject _selectedItem;
	private bool _dragable = true;
	/// <summary>
	/// Hold time needed before the hovered item is selected; it is so small that the second frame
	/// over an item selects it.
	/// </summary>
	private float _itemHoldRate = 0.001f;
	
	/// <summary>
	/// Item under the pointer whose hold time is being counted, or -1.
	/// </summary>
	private int _itemSelected = -1;
	/// <summary>
	/// Index of the selected item, or -1; kept together with _selectedItem.
	/// </summary>
	private int _selectedItemNum = -1;
	
	/// <summary>
	/// Scale multiplier applied to the selected item on top of its base scale.
	/// </summary>
	public float _selectScale = 1.2f;
	
	public CarouselOffsets carouselOffsets;
	
	public ScrollLimits scrollLimits;
	private bool lockOffsetXMin = true;
	private bool lockOffsetXMax = true;
	
	private bool lockOffsetYBottom = true;
	private bool lockOffsetYTop = false;
	
	private SB_CarouselDataItem _centralCarouselDataItem;
	/// <summary>
	/// Item the last snap centred on; while set, further snaps are skipped and ResetItems knows to
	/// undo the spreading.
	/// </summary>
	private GameObject _centralItem;
	
	public bool snapToClosestCentralItem;
	private bool _itemSnapDone;
	
	/// <summary>
	/// Half the scaled width of the last item laid out by SetupItems; the CENTER marker places
	/// content at minus this value.
	/// </summary>
	private float _itemWidth;
	
	public bool buttonMode;
	public bool masked;
	private Vector3 _initialPos;
	/// <summary>
	/// Item pressed at the start of a gesture; set to -1 once the press turns into a drag or leaves
	/// items, so GetTapped reports only clean taps.
	/// </summary>
	private int _intialItem = -1;
	/// <summary>
	/// Pointer travel from the press point, in world units, beyond which a press no longer counts
	/// as a tap.
	/// </summary>
	private float isScrollingDist = 10.0f;
	/// <summary>
	/// Extra amount removed from the computed carousel width.
	/// </summary>
	private float _widthAdjust;

	public event OnSelectItemEvent OnSelectItem;
	
	public event OnDragItemEvent OnDragItem;
	
	private bool _movingToPoint;
	
	private Vector3 _startPos;
	private Vector3 _endPos;
	/// <summary>
	/// Time.time when the eased scroll began.
	/// </summary>
	private float _startTime;
	/// <summary>
	/// Length in seconds of the eased scroll, not an end time.
	/// </summary>
	private float _endTime;
	
	private bool _resizing;
	
	private float baseLockPos = BASE_LOCK_OFF;
	private bool _returning;
	private Vector3 _carouselInitialPos;
	
	/// <summary>
	/// Below -99999 means unset; once SetCarouselHeight gives a real value, IsInCarousel only
	/// checks that y is below it.
	/// </summary>
	private float _carouselHeight = -100000;
	/// <summary>
	/// Y range passed to SetupBoundsWithYVals, kept so CarouselMove rebuilds bounds the same way.
	/// </summary>
	private Vector2? _boundsYVals;
	
	// Use this for initialization
	protected override void Start ()
	{
		// Throws if there is no child named "Content"; every layout and scroll step depends on
		// this layer.
		_contentLayer = transform.Find ("Content").gameObject;
		// ClearCarousel and MoveOutOfCarousel return the content layer here.
		_carouselInitialPos = _contentLayer.transform.position;
		
		SetupBounds ();
	}
	
	/// <summary>
	/// While true, Update returns at once, freezing input, slides and eased scrolls.
	/// </summary>
	public bool Paused;
	
	public bool MouseDown {
		get {
			return _mouseDown;
		}
	}
	
	public int GetItemCount ()
	{
		return _items.Count;
	}
	
	public void SetCarouselHeight (float ch)
	{
		_carouselHeight = ch;
	}
	
	public void SetWidthAdjust (float num)
	{
		_widthAdjust = num;
	}
	
	/**
	*	Re-Setup bounds with new sizes (call if the entire carousel get's resized)
	*/
	public void CarouselMove ()
	{
		// Bounds set from y values are set up again from the same values.
		if (_boundsYVals != null) {
			// Stored y limits are reused so a resize keeps the explicitly given vertical range
			// instead of falling back to offsets.
			SetupBoundsWithYVals (_boundsYVals.Value.x, _boundsYVals.Value.y);
		} else {
			SetupBounds ();
		}
		
		// Making the current positions the targets stops the slide code in Update from pulling
		// anything back to old coordinates.
		_targetPos = _contentLayer.transform.position;
		for (int i = 0; i < _items.Count; i++) {
			SB_CarouselDataItem dataItem = (SB_CarouselDataItem)_items [i];
			dataItem.targetPos = dataItem.item.transform.position;
		}
	}
	
	public void SetupBounds () {
		// The "CarouselBounds" child's position and scale give the default area; it is hidden at
		// the end and only used as a marker.
		GameObject bgo = transform.Find ("CarouselBounds").gameObject;
		
        // define bounds for carousel
		Vector3 bpos = bgo.transform.position;
		Vector3 bscale = new Vector3 (bgo.transform.localScale.x, bgo.transform.localScale.y);
		
		// ScreenExtents comes from the tk2dCamera on InputCamera, so that component must be
		// present when offsets are used.
		float screenSizeWidth = InputCamera.GetComponent<tk2dCamera>().ScreenExtents.width;
		
		if (carouselOffsets.useOffsetX) {
			float carousePosMinX = carouselOffsets.left;
			
			float carousePosMaxX = screenSizeWidth - carouselOffsets.right;
			
			float carouselWidth = carousePosMaxX - carousePosMinX;
			
			// Turns screen-edge offsets into a centre in coordinates centred on the screen: with a
			// width of 1024, left 100 and right 100, the width is 824 and the centre x is 100 +
			// 412 - 512 = 0.
			bpos = new Vector3 (carousePosMinX + (carouselWidth / 2) - (screenSizeWidth / 2), bpos.y, bpos.z);
			bscale = new Vector3 (carouselWidth, bscale.y, bscale.z);
		}
		
		if (carouselOffsets.useOffsetY) {
			float carouselMinY = carouselOffsets.bottom;
			float carouselMaxY = InputCamera.GetComponent<tk2dCamera>().ScreenExtents.height - carouselOffsets.top;
			
			float carouselHeight = carouselMaxY - carouselMinY;
			
            // Same mapping for y: bottom offset plus half the height, moved so the screen's middle
            // is zero.
            bpos = new Vector3 (bpos.x, carouselMinY + (carouselHeight / 2) - (InputCamera.GetComponent<tk2dCamera>().ScreenExtents.height / 2), bpos.z);
            bscale = new Vector3 (bscale.x, carouselHeight, bscale.z);
        }
		print ("set bounds(" + bpos + "," + bscale + ")");
        bounds = new Bounds (bpos, bscale);
        
        // hide object
        bgo.SetActive (false);
	}
	
	/// <summary>
	/// Sets each item's y to the background sprite's y minus its untrimmed height, plus ypos, and
	/// makes that the item's new target so no slide undoes it.
	/// </summary>
	public void LockItemsToBottom (float ypos)
	{
		for (int i = 0; i < _items.Count; i++) {
            SB_CarouselDataItem dataItem = (SB_CarouselDataItem)_items [i];
			Bounds bounds = dataItem.item.GetComponent<SB_CarouselDataItem> ().GetBounds ();
			
			GameObject go = transform.Find ("CarouselBackground").gameObject;
			
			tk2dBaseSprite sprite = go.GetComponent<tk2dBaseSprite> ();
			
			// Background bottom, taken as its position minus its full untrimmed height.
			float posY = go.transform.position.y - sprite.GetUntrimmedBounds().size.y;
			
			(dataItem.item).transform.position = new Vector3 ((dataItem.item).transform.position.x, posY + ypos, (dataItem.item).transform.position.z);
            dataItem.targetPos = dataItem.item.transform.position;
		}
	}
	
	
	public void SetupBoundsWithYVals (float ymin, float ymax)
	{
		// Remembered for CarouselMove; after this call, plain SetupBounds is no longer used on a
		// resize.
		_boundsYVals = new Vector2 (ymin, ymax);
		GameObject bgo = transform.Find ("CarouselBounds").gameObject;
		
        // define bounds for carousel
		Vector3 bpos = bgo.transform.position;
		Vector3 bscale = new Vector3 (bgo.transform.localScale.x, bgo.transform.localScale.y);
		
		float screenSizeWidth = InputCamera.GetComponent<tk2dCamera>().ScreenExtents.width;
		
		if (carouselOffsets.useOffsetX) {
			float carousePosMinX = carouselOffsets.left;
			
			float carousePosMaxX = screenSizeWidth - carouselOffsets.right;
			
			float carouselWidth = carousePosMaxX - carousePosMinX;
			
			bpos = new Vector3 (carousePosMinX + (carouselWidth / 2) - (screenSizeWidth / 2), bpos.y, bpos.z);
			bscale = new Vector3 (carouselWidth, bscale.y, bscale.z);
		}
		
		float carouselMinY = ymin;
		float carouselMaxY = ymax;
		
		float carouselHeight = carouselMaxY - carouselMinY;
		
        // Given y limits are turned into a centre and height the same way as the screen offsets in
        // SetupBounds.
        bpos = new Vector3 (bpos.x, carouselMinY + (carouselHeight / 2) - (InputCamera.GetComponent<tk2dCamera>().ScreenExtents.height / 2), bpos.z);
        bscale = new Vector3 (bscale.x, carouselHeight, bscale.z);

		bounds = new Bounds (bpos, bscale);
		
		// hide object
		bgo.SetActive (false);
	}
	
	
	/**
	*	Place items in carousel based upon the current bounds of the carousel
	*/
	public void SetupItems (List<GameObject> items) {
		
		// Each call appends to _items and starts measuring from zero again, so items from an
		// earlier call keep their places.
		if (alignment == AlignmentMode.HORIZONTAL) {
			float prevWidth = 0;
			
			foreach (GameObject ob in items) {
				SB_CarouselDataItem dataItem = ob.GetComponent<SB_CarouselDataItem> ();
				
				//Note: Scaling the object for this carousel.
				ScaleObject (ob);
				
				// now that we've been scaled, we want to become our initial scale for being visible
				_itemWidth = (dataItem.GetBounds ().size.x * ob.transform.localScale.x) / 2;
				// prevWidth advances by half an item before placement and by the other half plus
				// the gap after, so each item is centred on its slot. Two items 100 wide at scale
				// 1 with a gap of 10 are centred at 50 and 160.
				prevWidth += _itemWidth;
				ob.transform.parent = _contentLayer.transform;
				
				float itemPos_Z_inCarousel = 1.0f;
				if (masked)
					itemPos_Z_inCarousel = 51.0f;
					
				// Subtracting the bounds centre offsets items whose sprite is not centred on their
				// pivot; the position is set in world space after reparenting.
				Vector3 outputPos = ob.transform.position = new Vector3 (prevWidth - ob.GetComponent<SB_CarouselDataItem> ().GetBounds ().center.x, bounds.center.y, itemPos_Z_inCarousel);
				
				// Stores the unscaled width; every later width sum multiplies it by
				// dataItem.scale.
				dataItem.SetCarouselWidth (ob.GetComponent<SB_CarouselDataItem> ().GetBounds ().size.x);
				
				prevWidth += (dataItem.GetBounds ().size.x * ob.transform.localScale.x / 2) + _gap;
				dataItem.item = ob;
				_items.Add (dataItem);
				
				// The scale ScaleObject settled on becomes the item's base scale for resets,
				// selection and width sums.
				dataItem.scale = ob.transform.localScale.x;
				
				// Local position under the content layer, restored by ResetItems after a snap
				// spreads items apart.
				dataItem.defaultPos = ob.transform.localPosition;
				dataItem.targetPos = outputPos;
			}
             
            SetCarouselWidth ();
            // Moves the content so the row's middle sits on the bounds centre: the 200-wide row
            // above starts at centre x minus 100.
            _targetPos = new Vector3 ((bounds.center.x - (_carouselWidth / 2)), _contentLayer.transform.position.y, _contentLayer.transform.position.z);
            _contentLayer.transform.position = _targetPos;
		}
		
		for (int i = 0; i < _items.Count; i++) {
			SB_CarouselDataItem item = ((SB_CarouselDataItem)_items [i]);
			// Renumbers every item and resets every target to its current spot, covering items
			// from earlier calls too.
			item.position = i;
			item.targetPos = item.item.transform.position;
		}
		_targetPos = _contentLayer.transform.position;
	}
	
	/// <summary>
	/// Shows a hidden item again and opens a gap for it by pushing every later item right by its
	/// scaled width plus the gap. An item that is already active is left as is.
	/// </summary>
	public void AddObjectAt (int index, bool doResize = true)
	{
		
		// Index must be within _items, or the ArrayList indexer throws.
		SB_CarouselDataItem item = ((SB_CarouselDataItem)_items [index]);
		if (!item.active) {
		
			if (alignment == AlignmentMode.HORIZONTAL) {
            	float prevWidth = 0.0f;
				for (int i = index; i < _items.Count; i++) {
					SB_CarouselDataItem dataItem = (SB_CarouselDataItem)_items [i];
					Bounds gb = dataItem.item.GetComponent<SB_CarouselDataItem> ().GetBounds ();
					if (i == index) {
						dataItem.active = true;
                        dataItem.item.SetActive (true);
						
						// Uses the base scale stored at setup, before ScaleObject runs again.
						prevWidth = (gb.size.x * dataItem.scale) + _gap;
						
						// scale object based upon old scale
						ScaleObject (dataItem.item);
					} else {
						// Later items move at once, and their targets and default positions move
						// with them; only the content layer is animated afterwards.
						dataItem.item.transform.position = new Vector3 (dataItem.targetPos.x + prevWidth, dataItem.targetPos.y, (dataItem.item).transform.position.z);
						dataItem.targetPos = dataItem.item.transform.position;
						dataItem.defaultPos.x += prevWidth;
						
					}
				}
			}
			
			SetCarouselWidth ();
			
			if (doResize) {
				// Lets Update slide the content toward the _targetPos that SetCarouselWidth may
				// have recentred.
				_resizing = true; // should move everything around in carousel
			}
		}
		
	}

    /**
    * 	Resize the item with the perfect scale to fit inside the carousel bounds
    */
    private void ScaleObject (GameObject obj) {
		// Fits an item into the carousel height and the optional width cap. When neither limit
		// applies and no scale is forced, the item's existing localScale is kept.
		SB_CarouselDataItem dataItem = obj.GetComponent<SB_CarouselDataItem> ();
		Bounds bounds = dataItem.GetBounds ();
			
		if (alignment == AlignmentMode.HORIZONTAL) {
			float scaleAmt = 1.0f;
			
			if (dataItem.forceScaleInCarousel) {
				scaleAmt = dataItem.scale;
				obj.transform.localScale = new Vector3 (scaleAmt, scaleAmt, 1);
			}
			
			// Local bounds are the item's own; this.bounds is the carousel's. An item 300 high in
			// a carousel 150 high gets a scale of 0.5.
			if (bounds.size.y > this.bounds.size.y) {
				scaleAmt = this.bounds.size.y / bounds.size.y;
				
				if (dataItem.forceScaleInCarousel) {
					scaleAmt = dataItem.scale;
				}
				
				obj.transform.localScale = new Vector3 (scaleAmt, scaleAmt, 1);
			}
			
			if (_maxWidth > 0) {
				// Width is checked after the height fit: an item 200 wide at 0.5 is 100, so a cap
				// of 80 lowers the scale to 0.4.
				if (bounds.size.x * scaleAmt > _maxWidth) {
					scaleAmt = _maxWidth / bounds.size.x;
					
					// A forced scale always wins over both fits.
					if (dataItem.forceScaleInCarousel) {
						scaleAmt = dataItem.scale;
					}
					
					obj.transform.localScale = new Vector3 (scaleAmt, scaleAmt, 1);
				}
			}
		}
    }

    /**
    * 	get width of carousel contents
    */
    public float GetCarouselWidth ()
	{
		return _carouselWidth;
	}

    /**
    * 	get width of carousel contents
    */
    public float GetCarouselMax ()
	{
		return _carouselMax;
	}
	
	/**
    * 	get current item width
    */
	public float GetItemWidth ()
	{
		return _itemWidth;
	}
	
	/// <summary>
	/// Sums the active items' scaled widths plus a gap each, then drops the trailing gap and
	/// _widthAdjust. If the row fits inside the bounds, scrolling is turned off and the content
	/// target is set to centre the row.
	/// </summary>
	private void SetCarouselWidth ()
	{
		
		float maxLength = 0;
		if (alignment == AlignmentMode.HORIZONTAL) {
			for (int i = 0; i < _items.Count; i++) {
				SB_CarouselDataItem item = (SB_CarouselDataItem)_items [i];
				Bounds b = item.GetBounds ();
				if (item.isActive ()) {
					// Inactive items take no space, which is what lets RemoveItemAt and
					// AddObjectAt close and open gaps.
					maxLength += (item.GetCarouselWidth () * item.scale) + _gap;
				}
			}
			_carouselWidth = maxLength - (_gap + _widthAdjust);
			_carouselMax = _carouselWidth;
			
			_scrollable = true;
			if (_carouselWidth <= bounds.size.x) {
				_scrollable = false;
				_targetPos = new Vector3 ((bounds.center.x - (_carouselWidth / 2)), _contentLayer.transform.position.y, _contentLayer.transform.position.z);
			}
		}
	}
	
	
	/// <summary>
	/// Finds the item by reference and removes it by index; an item not in the list is ignored.
	/// </summary>
	public void RemoveItem (SB_CarouselDataItem tobj, bool imediate = false)
    {
		int index = -1;
		for (int i = 0; i < _items.Count; i++) {
			SB_CarouselDataItem dataItem = (SB_CarouselDataItem)_items [i];
			if (tobj == dataItem) {
				index = i;
				// Ends the search at the first match.
				i = _items.Count;
			}
		}
		
		if (index >= 0) {
			RemoveItemAt (index, imediate);
		}
	}
	
	/// <summary>
	/// Hides an active item and closes its gap by moving the targets of every later item left by
	/// its scaled width plus the gap. The item stays in _items, so indices do not shift and
	/// AddObjectAt can bring it back.
	/// </summary>
	public void RemoveItemAt (int num, bool imediate = false)
    {
		SB_CarouselDataItem item = ((SB_CarouselDataItem)_items [num]);
		if (item.active) {
			if (alignment == AlignmentMode.HORIZONTAL) {
	            float prevWidth = 0.0f;
				for (int i = num; i < _items.Count; i++) {
					SB_CarouselDataItem dataItem = (SB_CarouselDataItem)_items [i];
					Bounds gb = dataItem.item.GetComponent<SB_CarouselDataItem> ().GetBounds ();
	                if (i == num) {
	                    prevWidth = (gb.size.x * dataItem.scale) + _gap;
	                    dataItem.active = false;
	                    dataItem.item.SetActive (false);
	                } else {
						dataItem.targetPos = new Vector3 (dataItem.item.transform.position.x - prevWidth, (dataItem.item).transform.position.y, (dataItem.item).transform.position.z);
						dataItem.defaultPos.x -= prevWidth;
						if (imediate) {
							// With imediate set, items jump to their targets and no slide is
							// started.
							dataItem.transform.position = dataItem.targetPos;
						}
	                }
				}
			}
			
			SetCarouselWidth ();
			
			if (!imediate) {
				_resizing = true; // should move everything around in carousel
			}
		}
	}

    /*
    * 	Return an item to the carousel from the outside
    */
    public void ReturnItem (SB_CarouselDataItem tobj)
    {
    }

    /*
    * 	Clear the whole Carousel
    */
    public void ClearCarousel ()
	{
		// Each ClearItemAt(0) shrinks the list, so the loop ends once all items are destroyed.
		while (_items.Count > 0) {
			ClearItemAt (0);
		}
		_selectedItemNum = -1;
		_selectedItem = null;
		
		_contentLayer.transform.position = _carouselInitialPos;
		_targetPos = _contentLayer.transform.position;
		
	}
	
	public void ClearItemAt(int index) {
		// Removes the entry at once, while Unity's Destroy only takes effect at the end of the
		// frame.
		SB_CarouselDataItem item = ((SB_CarouselDataItem)_items [index]);
		
		Destroy (item.item);
		
		_items.RemoveAt (index);
		item = null;
	}
	
	/// <summary>
	/// Hands every item to targ: it shows it, resets its scale to 1, parks its y at BASE_LOCK_OFF
	/// and empties the list without destroying anything.
	/// </summary>
	public void MoveOutOfCarousel (GameObject targ) {
		while (_items.Count > 0) {
			SB_CarouselDataItem dataItem = (SB_CarouselDataItem)_items [0];
			dataItem.active = true;
			dataItem.item.SetActive (true);
			
			dataItem.item.transform.localScale = new Vector3 (1,1,1);
			dataItem.gameObject.transform.parent = targ.transform;
			
			dataItem.gameObject.transform.position = new Vector3(dataItem.gameObject.transform.position.x, BASE_LOCK_OFF, dataItem.gameObject.transform.position.z);
			
			_items.RemoveAt (0);
		}
		
		_selectedItemNum = -1;
		_selectedItem = null;
		
		_contentLayer.transform.position = _carouselInitialPos;
		_targetPos = _contentLayer.transform.position;
	}

    /**
    * 	Check to see if a point is inside the range of the item's width
    */
    private int GetItemAtPoint (Vector3 pos)
	{
		// Inside the bounds' y range, returns the index of the first active item whose scaled
		// half-width span holds pos.x. An item at x 50 that is 100 wide at scale 1 covers 0 to
		// 100. Returns -1 if no item matches.
		if (alignment == AlignmentMode.HORIZONTAL) {
			if (pos.y > bounds.min.y) {
				if (pos.y < bounds.max.y) {
		            for (int i = 0; i < _items.Count; i++) {
		                SB_CarouselDataItem item = (SB_CarouselDataItem)_items [i];
						if (item.isActive ()) {
		                    float opos = item.transform.position.x;
		                    float owidth = (item.GetCarouselWidth () / 2) * item.scale;
		                    if (pos.x >= opos - owidth) {
								if (pos.x <= opos + owidth) {
		                            return i;
		                        }
							}
						}
					}
				}
			}
		}
		return (-1);
	}
	
	public ArrayList GetItems ()
	{
		// Returns the live list, not a copy; changes made through it affect the carousel directly.
		return _items;
	}

    public SB_CarouselDataItem GetItemAtIndex (int num)
	{
		return (SB_CarouselDataItem)_items [num];
	}
	
	public SB_CarouselDataItem GetTapped ()
	{
		// A tap means the pointer pressed and selected the same item without _intialItem being
		// cleared by dragging.
		if (_intialItem == _selectedItemNum) {
			return GetSelected ();
		}
		return null;
	}

    public SB_CarouselDataItem GetSelected ()
	{
		if (_selectedItemNum >= 0 && _selectedItemNum < _items.Count) {
			return (SB_CarouselDataItem)_items [_selectedItemNum];
		}
		return null;
	}
	
	/**
	*	Is the current point inside the bounds of the carousel?
	*/
	public bool IsInCarousel (Vector3 pos)
    {
		// A configured height replaces the full bounds test with a single y check.
		if (_carouselHeight > -100000) {
			if (pos.y < _carouselHeight) {
				return (true);
			}
		} else {
	        if (pos.x > bounds.min.x) {
	            if (pos.x < bounds.max.x) {
	                if (pos.y > bounds.min.y) {
	                    if (pos.y < bounds.max.y) {
	                        return (true);
	                    }
	                }
	            }
	        }
		}
		return (false);
	}
	
	/**
	*	Reset the current drags
	*/
	private void ResetDrag ()
    {
		// Empties the pointer sample history before a new press.
		while (_lastDrags.Count > 0) {
			_lastDrags.RemoveAt (0);
		}
	}

    /**
    * 	Rset the current item
    */
    private void ResetItem ()
    {
        // Clears the hold timer and the hovered item, then undoes any snap spreading.
        _itemSelected = -1;
        _itemHold = 0;
        ResetItems ();
    }

    /** 
    * 	reset item scale and position
    */ 
    public void ResetItems ()
    {
		// Positions and scales are only restored when a snap has happened; clearing _centralItem
		// afterwards allows the next snap.
		if (_centralItem != null) {
	        foreach (SB_CarouselDataItem item in _items) {
	            item.transform.localPosition = item.defaultPos;
	            item.transform.localScale = new Vector3 (item.scale, item.scale, 1);
	        }
		}
        _centralItem = null;
    }
    
    /// <summary>
    /// Steps obj's x toward pos at spd units per second. It lands exactly on pos when less than one
    /// frame's step remains or when the step crosses past it.
    /// </summary>
    private void MoveToPoint (GameObject obj, Vector3 pos, float spd)
    {
        float dist = SB_Utils.GetDistance (obj.transform.position, pos);
        if (dist < spd * Time.deltaTime) {
            obj.transform.position = new Vector3 (pos.x, obj.transform.position.y, obj.transform.position.z);
        } else {
            float diffx = pos.x - obj.transform.position.x;
            float distAmt = spd * Time.deltaTime;
            obj.transform.position = new Vector3 (obj.transform.position.x + (diffx / dist) * distAmt, obj.transform.position.y, obj.transform.position.z);
            float checkx = pos.x - obj.transform.position.x;
            // A sign change between the x gaps before and after the step means it overshot, so x
            // is clamped to the target.
            if (((checkx < 0) && (diffx > 0)) || ((diffx < 0) && (checkx > 0))) {
                obj.transform.position = new Vector3 (pos.x, obj.transform.position.y, obj.transform.position.z);
            }
        }
    }

    /**
	*	Update Code: Includes Dragging of Carousel and Items, Scrolling and Movement towards a point, as well as snapping the Carousel into the center.
	*/
    private void Update () {
		
		if (Paused) {
			return;
		}
			
        if (!_returning) {
			
			// An eased scroll takes over the frame until DoScrolling reports it finished; input
			// and slides wait.
			if (_movingToPoint) {
				_movingToPoint = DoScrolling();
				
			} else {
				bool moving = false;
				if (_resizing) {
					// Cleared first and set again by any item still short of its target, so the
					// flag drops only once everything has arrived.
					_resizing = false;
					for (int i = 0; i < _items.Count; i++) {
						SB_CarouselDataItem item = (SB_CarouselDataItem)_items [i];
						
						if (alignment == AlignmentMode.HORIZONTAL) {
							// Each item moves _snapSpeed * deltaTime per frame toward its target x
							// and is clamped when it would pass it.
							if (item.targetPos.x < item.item.transform.position.x) {
								item.item.transform.position = new Vector3 (item.item.transform.position.x - (Time.deltaTime * _snapSpeed), item.item.transform.position.y, item.item.transform.position.z);
								if (item.targetPos.x >= item.item.transform.position.x) {
									item.item.transform.position = new Vector3 (item.targetPos.x, item.item.transform.position.y, item.item.transform.position.z);
								} else {
									moving = true;
									_resizing = true;
								}
							} else if (item.targetPos.x > item.item.transform.position.x) {
								item.item.transform.position = new Vector3 (item.item.transform.position.x + (Time.deltaTime * _snapSpeed), item.item.transform.position.y, item.item.transform.position.z);
								if (item.targetPos.x <= item.item.transform.position.x) {
									item.item.transform.position = new Vector3 (item.targetPos.x, item.item.transform.position.y, item.item.transform.position.z);
								} else {
									moving = true;
									_resizing = true;
								}
							}
						}
					}
					// The content layer slides only after all items have arrived.
					if (!_resizing) {
						if (_contentLayer.transform.position != _targetPos) {
							if (alignment == AlignmentMode.HORIZONTAL) {
								float mdist = 0;
								if (_targetPos.x > _contentLayer.transform.position.x) {
									_contentLayer.transform.position = new Vector3 (_contentLayer.transform.position.x + (Time.deltaTime * _snapSpeed), _contentLayer.transform.position.y, _contentLayer.transform.position.z);
									moving = true;
									_resizing = true;
	
									mdist = -(Time.deltaTime * _snapSpeed);
	
									if (_targetPos.x < _contentLayer.transform.position.x) {
										_contentLayer.transform.position = _targetPos;
									}
								} else if (_targetPos.x < _contentLayer.transform.position.x) {
									_contentLayer.transform.position = new Vector3 (_contentLayer.transform.position.x - (Time.deltaTime * _snapSpeed), _contentLayer.transform.position.y, _contentLayer.transform.position.z);
									moving = true;
									_resizing = true;
	
									mdist = (Time.deltaTime * _snapSpeed);
	
									if (_targetPos.x > _contentLayer.transform.position.x) {
										_contentLayer.transform.position = _targetPos;
									}
								}
								if (_resizing) {
								
									// Items ride along with their parent, so their targets are
									// refreshed to stop the item loop from pulling them back next
									// frame.
									for (int i = 0; i < _items.Count; i++) {
										SB_CarouselDataItem item = (SB_CarouselDataItem)_items [i];
										item.targetPos = item.item.transform.position;
									}
								}
							}
						}
					}
				} else {
					
					// Pointer position in world space through InputCamera, matching the bounds and
					// item positions.
					Vector3 physPt = InputCamera.ScreenToWorldPoint (Input.mousePosition);
					
					// mouse input checks to drag, select and scroll
					if (_dragable && IsInCarousel (physPt)) {
						if (Input.GetMouseButtonDown (0)) {
							// A new press allows one more snap once the carousel comes to rest.
							if (snapToClosestCentralItem) {
								_itemSnapDone = false;
							}
							_mouseDown = true;
							ResetDrag ();
							ResetItem ();
							_lastDrags.Add (physPt);
							_scrollSpeed = 0;
							
							// Remembers the pressed item and point, for tap detection and for
							// cancelling the tap on drag.
							_intialItem = GetItemAtPoint (physPt);
							
							_initialPos = physPt;
						} else if (Input.GetMouseButtonUp (0)) {
							_mouseDown = false;
							
							// A release stops the tweens, including any spread started by a snap.
							SB_Tweener.StopAllTweens();
							
						}

						_dragging = false;
						if (_mouseDown) {
							if (IsInCarousel (physPt)) {
								if (alignment == AlignmentMode.HORIZONTAL && _scrollable) {								        
                                    // Speed is the x change from the previous sample, so while
                                    // held the content follows the pointer frame by frame.
                                    Vector3 v = (Vector3)_lastDrags [_lastDrags.Count - 1];
									float f = physPt.x - v.x;
									_scrollSpeed = f;
								}
								_lastDrags.Add (physPt);
								if (_lastDrags.Count > _dragSensitivity) {
									_lastDrags.RemoveAt (0);
								}
								float dist = SB_Utils.GetDistance (physPt, _initialPos);
								// Moving more than isScrollingDist from the press point turns the
								// gesture into a drag, so GetTapped will return null.
								if (dist > isScrollingDist) {
		                            _intialItem = -1;
		                        }
								
								_dragging = true;
								int toSelect = GetItemAtPoint (physPt);
								if (toSelect >= 0) {
									// Staying over the same item adds to the hold time; moving
									// onto a new item restarts the count for it.
									if (toSelect == _itemSelected) {
										_itemHold += Time.deltaTime;
										if (_itemHold >= _itemHoldRate) {
											SelectItem (_itemSelected);
										}
									} else {
										_itemSelected = toSelect;
									}
								} else {
	                                ResetItem ();
	                                _intialItem = -1;
	                            }
							} else {
								_intialItem = -1;
							}
						}
					} else {
						// Outside the carousel a held pointer no longer drags it, and a release
						// still ends the press.
						_dragging = false;
						if (Input.GetMouseButtonUp (0)) {
							_mouseDown = false;
						}
					}
					if (!_dragging) {
						// Without dragging, the speed shrinks toward zero by _scrollDecel per
						// second and is clamped at zero so it cannot change sign.
						if (_scrollSpeed > 0) {
							warn("----------->");
							_scrollSpeed -= (Time.deltaTime * _scrollDecel);
							if (_scrollSpeed < 0) {
								_scrollSpeed = 0;
								warn("FINISHED (a)");
							}
						} else if (_scrollSpeed < 0) {
							warn("<-----------");
							_scrollSpeed += (Time.deltaTime * _scrollDecel);
							if (_scrollSpeed > 0) {
								_scrollSpeed = 0;
								warn("FINISHED (b)");
							}
						}
					}
					if (_scrollSpeed != 0) {
						float tx = _contentLayer.transform.position.x;
						float minX = bounds.min.x;
						// Content x may range from bounds.min.x, where the row's left edge is on
						// the bounds' left, down to bounds.max.x minus the content length, where
						// its end is on the right edge.
						float maxX = 0 - _carouselMax + bounds.max.x;
						
						if (scrollLimits.enabled) {
                            minX = scrollLimits.limitX;
                            // Scroll limits replace both ends: limitX at one end and limitX minus
                            // the content length at the other.
                            maxX = -(_carouselMax - scrollLimits.limitX);
						}
						
						if (tx + _scrollSpeed > minX) {
							// Overshooting a limit pins the content to it and reverses the speed,
							// reduced by _bounce.
							_scrollSpeed *= -_bounce;
							_contentLayer.transform.position = new Vector3 (minX, _contentLayer.transform.position.y, _contentLayer.transform.position.z);
						} else if (tx + _scrollSpeed < maxX) {
							_scrollSpeed *= -_bounce;
							_contentLayer.transform.position = new Vector3 (maxX, _contentLayer.transform.position.y, _contentLayer.transform.position.z);
						} else {
							_contentLayer.transform.position = new Vector3 (_contentLayer.transform.position.x + _scrollSpeed, _contentLayer.transform.position.y, _contentLayer.transform.position.z);
						}
						
						for (int i = 0; i < _items.Count; i++) {
							SB_CarouselDataItem item = (SB_CarouselDataItem)_items [i];
							// Retargets items and content to where the scroll left them, so a
							// later resize does not undo it.
							item.targetPos = item.item.transform.position;
						}
						_targetPos = _contentLayer.transform.position;

					} else {
						
						if (snapToClosestCentralItem) {
							// Snapping starts only after the scroll has fully stopped.
							BeginScrollToCentralItem();
						}
					}
				}
			}
		}
	}
	
	/**
	 * Resets the carousel to scroll to the item closest to the central area of the carousel.
	 * This is called initially by update method, and can be called when items are removed, etc.
	 * */
	private void BeginScrollToCentralItem() {
		
		// Snaps at most once per press, and only when the carousel is still and released; pressing
		// again resets _itemSnapDone.
		if (_scrollSpeed == 0 && _mouseDown == false) {
			if (this.snapToClosestCentralItem && !_itemSnapDone) {
				warn ("SNAPPING TO CLOSEST ITEM");
				
				this.ScrollToItemClosestToCenter();
				
				_itemSnapDone = true;
			}
		}
	}
	
	
	/**
		Gets the closest item in the carousel to the center of the carousel.
	 */
	public SB_CarouselDataItem GetClosestCentralItem ()
	{
		// Measures every entry, active or not, against this object's own position and keeps the
		// first nearest one; returns null for an empty list.
		SB_CarouselDataItem toItem = null;
		
		Vector3 centerPos = this.transform.position;
		Vector3 targPos = centerPos;
		
		float prevDist = 9999999;
		
		foreach (SB_CarouselDataItem item in _items) {
			
			GameObject obj = item.gameObject;
			
			float oldist = SB_Utils.GetDistance (obj.transform.position, centerPos);
			if (oldist < prevDist) {
				// update target
				prevDist = oldist;
				toItem = item;
			}
		}
		
		return toItem;
	}
	
	private void ScrollToItemClosestToCenter() {
		
		// A previous snap is still in effect until ResetItems clears _centralItem.
		if (_centralItem != null) {
			return;
		}
		Vector3 centerPos = this.transform.position;
		
		_centralCarouselDataItem = this.GetClosestCentralItem();
		if (_centralCarouselDataItem == null) {
			return;
		}
		
		_centralItem = _centralCarouselDataItem.gameObject;
		
		tk2dSprite sprite = _centralItem.GetComponentInChildren<tk2dSprite>();
		string debugSpriteName = sprite != null ? sprite.CurrentSprite.name : "custom";
		
		warn("----------- CENTRAL ITEM:" + debugSpriteName);
		
		// relocate the carousel
		centerPos.x = _centralItem.transform.parent.position.x - _centralItem.transform.position.x;
		
		float tweentime = 0.5f;
		// Only takes effect when the row is scrollable.
		this.ScrollToPoint (centerPos, tweentime);
		
		// reorder items to account for new positions
		bool valueChange = false;
		int index = 0;
		int totalCount = _items.Count;
		foreach (SB_CarouselDataItem item in _items) {
            totalCount -= 1;

            if (item == _centralCarouselDataItem) {
				valueChange = true;
			}
			else {
				Vector3 newPoint = item.transform.position;
				
				// Items earlier in the list than the central one shift left by twice the gap, and
				// later ones shift right, spreading the row around the chosen item.
				if (valueChange == false) {
					//left-side
					newPoint.x = newPoint.x - (_gap * 2);
				}
				else {
					//right-side
					newPoint.x = newPoint.x + (_gap * 2);
				}
				
				// Removes pending tweens first so repeated snaps do not stack movements on the
				// same item.
				SB_Tweener.RemoveAllTweensOf(item.gameObject);
				SB_Tweener.TweenPosition(item.gameObject, tweentime * 0.25f, newPoint, null);

			}
			
			index++;
		}
		
	}
	
	/// <summary>
	/// Moves the content with a quadratic ease-in-out over _endTime seconds and returns true while
	/// the scroll is still running. With a distance of 100 over 1 second, it sits at 12.5 at 0.25
	/// s, 50 at 0.5 s and 87.5 at 0.75 s.
	/// </summary>
	private bool DoScrolling ()
    {
		float amt = Time.time - _startTime;
		
		float x = 0;
		float y = 0;
		
		float distx = (_endPos.x - _startPos.x);
		float disty = (_endPos.y - _startPos.y);
		
		// Normalises elapsed time to half-durations: below 1 the ease speeds up, above 1 it slows
		// down.
		amt = amt / (_endTime / 2);
		if (amt < 1) {
			x = (distx / 2) * amt * amt + _startPos.x;
			y = (disty / 2) * amt * amt + _startPos.y;
		} else {
			amt--;
			x = -(distx / 2) * (amt * (amt - 2) - 1) + _startPos.x;
			y = -(disty / 2) * (amt * (amt - 2) - 1) + _startPos.y;
		}
		
		_contentLayer.transform.position = new Vector3 (x, y, _contentLayer.transform.position.z);
		
		// At the end it lands exactly on _endPos and rebuilds bounds and targets through
		// CarouselMove. A zero duration therefore places the content on the first call.
		if (Time.time >= _startTime + _endTime) {
			_contentLayer.transform.position = _endPos;
			CarouselMove ();
			
			if (snapToClosestCentralItem) {
				BeginScrollToCentralItem();
			}
			
			return false;
		}
		
		return true;
	}
	
	public void ScrollToPoint (int pos, float time)
	{
		this.ScrollToPoint( this.GetPosition( pos ), time );
	}
	
	public void ScrollToPoint (Vector3 pos, float time)
	{
		warn("----------------------------------");
		warn("ScrollToPoint - targetPos: " + pos + ", _scrollable: " + this._scrollable);
		warn("----------------------------------");
		
		// A row that fits inside the bounds ignores scroll requests.
		if (_scrollable) {
			_movingToPoint = true;
			_startPos = _contentLayer.transform.position;
			_endPos = pos;
			_startTime = Time.time;
			_endTime = time;
		}
		else {
			_movingToPoint = false;
		}
	}
	/** 
    * 	scroll content over time from one point to another
    */ 
    public void ScrollFromTo (int spos, int epos, float time)
    {
		if (_scrollable) {
			_movingToPoint = true;
			// The content jumps to the start marker first, then eases to the end marker.
			_startPos = GetPosition (spos);
			_contentLayer.transform.position = _startPos;
			
			_endPos = GetPosition (epos);
			_startTime = Time.time;
			_endTime = time;
		}
		else {
			_movingToPoint = false;
		}
	}
	/** 
    * 	Scroll the carousel on from off screen to the given relative position marker
	 */
    public void ScrollOn (int epos, float time)
    {
		// Starts even when the row is not scrollable. Only LEFT, RIGHT and CENTER set a start
		// point; other markers reuse the previous _startPos.
		_movingToPoint = true;
		if (epos == POSITION_LEFT) {
			// Starts one content width plus its length left of zero: 200 + 200 puts it at x -400.
			_startPos = new Vector3 (0 - (_carouselMax + _carouselWidth), _contentLayer.transform.position.y, _contentLayer.transform.position.z);			
		} else if (epos == POSITION_RIGHT) {
			_startPos = new Vector3 (bounds.max.x, _contentLayer.transform.position.y, _contentLayer.transform.position.z);
		} else if (epos == POSITION_CENTER) {
			_startPos = new Vector3 (0 - (_carouselMax + _carouselWidth), _contentLayer.transform.position.y, _contentLayer.transform.position.z);
		}
		if (_scrollable) {
			_endPos = GetPosition (epos);
		} else {			
			// A row that is not scrollable ends centred on the bounds instead of at the marker.
			_endPos = new Vector3 ((bounds.center.x - (_carouselWidth / 2)), _contentLayer.transform.position.y, _contentLayer.transform.position.z);
		}
		
		_contentLayer.transform.position = _startPos;
		_startTime = Time.time;
		_endTime = time;
	}
	/** 
    * 	immediately place the carousel based upon a relative position marker
    */ 
    public void PlaceAtPoint (int pos)
    {
		// Jumps with no animation and makes the new position the target, so no slide follows.
		_contentLayer.transform.position = GetPosition (pos);
		_targetPos = _contentLayer.transform.position;
        CarouselMove ();
	}
	/** 
    * 	immediately place the carousel at the given x position
    */ 
    public void PlaceAtXPos (float pos)
    {
		_contentLayer.transform.position = new Vector3 (pos, _contentLayer.transform.position.y, _contentLayer.transform.position.z);
		_targetPos = _contentLayer.transform.position;
        CarouselMove ();
	}
	/*
     * 	return the current position of the Carousel based upon the relative position marker passed in
	 */
    public Vector3 GetPosition (int pos)
    {
		// Each marker gives a content x; y and z stay where the content is.
		switch (pos) {
			case POSITION_LEFT:
				return (new Vector3 (bounds.min.x, _contentLayer.transform.position.y, _contentLayer.transform.position.z));			
			case POSITION_RIGHT:
				// Aligns the content's end with the bounds' right edge.
				return (new Vector3 (0 - _carouselMax + bounds.max.x, _contentLayer.transform.position.y, _contentLayer.transform.position.z));
			case POSITION_CENTER:
				return (new Vector3 (0 - (_itemWidth), _contentLayer.transform.position.y, _contentLayer.transform.position.z));
				
			case POSITION_OFF_LEFT:
				// The whole row sits just past the left edge of the bounds.
				return (new Vector3 (0 - _carouselMax + bounds.min.x, _contentLayer.transform.position.y, _contentLayer.transform.position.z));
			case POSITION_OFF_RIGHT:
				return (new Vector3 (bounds.max.x, _contentLayer.transform.position.y, _contentLayer.transform.position.z));
		}
		return (_contentLayer.transform.position);
    }

    /** 
    * 	Unselect the item currently selected
    */ 
    public void UnselectItem ()
	{
		// With nothing selected, the hover state is left untouched.
		if (_selectedItem == null) {
			return;
		}
		if (_selectedItemNum >= 0) {
			SB_CarouselDataItem item = (SB_CarouselDataItem)_items [_selectedItemNum];
			// Restores the base scale on all three axes, replacing the enlarged scale set by
			// SelectItem.
			_selectedItem.transform.localScale = new Vector3 (item.scale, item.scale, item.scale);
		}
		_selectedItemNum = -1;
		_selectedItem = null;
		ResetItem ();
	}
	
	/// <summary>
	/// Y coordinate MoveOutOfCarousel gives each item it hands over.
	/// </summary>
	private const float BASE_LOCK_OFF = -1000.0f;

    /** 
    * 	Select an item from the carousel
    */ 
    private void SelectItem (int num)
    {
		// Clears the old selection first, so at most one item is enlarged.
		UnselectItem ();
		
		SB_CarouselDataItem dataItem = (SB_CarouselDataItem)_items [num];
		// Locked items are ignored entirely: no selection change, no events and no hold reset.
		if (dataItem.locked == false) {
			
			if (dataItem.isSelectable == true) {
				_selectedItemNum = num;
				_selectedItem = dataItem.item;
				
				// Enlarges the item only when it is at its base scale, so selecting it again does
				// not compound 1.2 × 1.2.
				if (_selectedItem.transform.localScale.x == dataItem.scale) {
					_selectedItem.transform.localScale = new Vector3 (dataItem.scale * _selectScale, dataItem.scale * _selectScale, dataItem.scale * _selectScale);
				}	
			}		
			
			// Listeners are told even when the item is not selectable; in that case
			// _selectedItem is null after UnselectItem and no event fires.
			NotifyItemSelect ();
			NotifyItemDrag ();
			ResetItem ();
			
			// Selecting something other than the pressed item cancels the tap.
			if (_selectedItemNum != _intialItem) {
				_intialItem = -1;
			}
		}
	}

	public void ReturnItem (int id)
	{
	
	}
	
	/**
	* 	Disable the ability to use the carousel
	*/
	public void Disable ()
    {
		// Turns off pointer handling in Update; scrolling and slides already under way still run.
		_dragable = false;
		_dragging = false;
		UnselectItem ();
	}
	/**
	* 	Enable the ability to use the carousel
	*/
	public void Enable ()
    {
		_dragable = true;
		_dragging = false;
		_mouseDown = false;
		_scrollable = true;
		// Recomputes whether scrolling is allowed, using the same width test as SetCarouselWidth.
		if (_carouselWidth <= bounds.size.x) {
			_scrollable = false;
		}
	}

    /**
    * 	Notify all listeners about that the item has been selected 
    */
    private void NotifyItemSelect ()
    {
		// Both notifications need a selected item and at least one subscriber.
		if (_selectedItem != null) {
			
			if (OnSelectItem != null) {
				OnSelectItem(_selectedItem);
			}
		}
	}

    /**
    * 	Notify all listeners about that the item has been dragged
    */
    private void NotifyItemDrag ()
    {
		if (_selectedItem != null) {
			if (OnDragItem != null)
				OnDragItem(_selectedItem);
		}
	}

    /** 
    * 	tear down the class
    */ 
    private void OnDestroy ()
    {
		// Destroys the items before references are dropped, while _contentLayer is still available
		// to reset.
		ClearCarousel ();
		
		_items = null;
		_contentLayer = null;
		_lastDrags = null;
		_selectedItem = null;
		// Detaches listeners so this carousel no longer references them.
		OnSelectItem = null;
		OnDragItem = null;
	}
}
