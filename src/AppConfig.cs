/// <summary>
/// Holds shared frame-rate targets of 60 and 30 frames per second.
/// </summary>
public class AppConfig
{
    public static int TARGET_HIGH_FRAMERATE = 60;

    public static int TARGET_LOW_FRAMERATE = 30;
}
