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

    public string consumerKey = string.Empty;
    
    /// <summary>
    /// Used for logging; an unset value prints with nothing after its label.
    /// </summary>
    public override string ToString()
    {
        return "trackingId: " + trackingId + ", consumerKey: " + consumerKey;
    }
}
