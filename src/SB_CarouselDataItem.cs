using UnityEngine;

public class SB_CarouselDataItem : MonoBehaviour {
	public string objectRef = string.Empty;
	public bool visible = true;
	public bool active = true;
	public bool isSelectable = true;
	public object data;
	public int objectId;
	public int position;
	public bool locked;
	public float scale = 1;
	public GameObject item;
	public GameObject boundsItem;
	public bool forceScaleInCarousel;

	//If the object needs to do a path
	public Vector3 defaultPos;
	public Vector3 targetPos;
	private bool _boundsSet = false;

	private Bounds bounds = new Bounds ( new Vector3(0,0,0),new Vector3(100,100,1));

	private float _cwidth;

	private void Update () {
	
	}

	public void SetCarouselWidth(float wid)
	{
		_cwidth = wid;
	}

	public float GetCarouselWidth()
	{
		return _cwidth;
	}

	/// <summary>
	/// An item counts as active only when both active and visible are true.
	/// </summary>
	public bool isActive()
	{
		if (!active)
			return false;
		
		if (!visible)
			return false;

		return true;
	}

	public void SetBounds(Bounds tb)
	{
		bounds = tb;
		_boundsSet = true;
	}

	/// <summary>
	/// Bounds passed to SetBounds always win; otherwise the sprite is looked up with priority
	/// boundsItem, then item, then this object, each only where it has one, falling back to the
	/// 100x100 default box.
	/// </summary>
	public Bounds GetBounds()
	{
		if (_boundsSet)
		{
			return bounds;
		}
		
		tk2dBaseSprite sprite = gameObject.GetComponent<tk2dBaseSprite>();
		if (item != null && item.GetComponent<tk2dBaseSprite>() != null)
		{
			sprite = item.GetComponent<tk2dBaseSprite>();
		}
		if (boundsItem != null && boundsItem.GetComponent<tk2dBaseSprite>() != null)
		{
			sprite = boundsItem.GetComponent<tk2dBaseSprite>();
		}
		
		if (sprite != null)
		{
			return sprite.GetBounds();
		}
		else
		{
			return bounds;
		}
	}

	// OnDestroy
	protected void OnDestroy()
	{
		item = null;
	}
}
