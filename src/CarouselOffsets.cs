using System;

/// <summary>
/// Inspector margins that place the carousel's bounds from the screen edges instead of its bounds
/// object, on either axis.
/// </summary>
[Serializable]
public class CarouselOffsets
{
	public bool useOffsetX;
	public bool useOffsetY;
	public float left;
	public float right;
	public float top;
	public float bottom;
}
