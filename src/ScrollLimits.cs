using System;

/// <summary>
/// When enabled, the carousel's scroll stops at limitX instead of its bounds' edges.
/// </summary>
[Serializable]
public class ScrollLimits
{
	public bool enabled;
	public float limitX;
}
