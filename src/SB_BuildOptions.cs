using System;

/// <summary>
/// This class holds all options set in the Builder.
/// </summary>
[Serializable]
public class SB_BuildOptions
{
    /// <summary>
    /// Tracking ID for GA event tracking.
    /// </summary>
    public string trackingId = string.Empty;
    
    /// <summary>
    /// Used for logging; an unset ID prints as "trackingId: " with nothing after it.
    /// </summary>
    public override string ToString()
    {
        return "trackingId: " + trackingId;
    }
}
