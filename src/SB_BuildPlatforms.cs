/// <summary>
/// Target store platforms, numbered 0 to 3 in declaration order.
/// </summary>
public enum SB_BuildPlatforms
{
    iOS,            //0
    GooglePlay,     //1
    Amazon,         //2
    Samsung         //3
}
