/// <summary>
/// Profile data GameSave writes field by field; ProfileID picks the save slot.
/// </summary>
public class PlayerProfile
{
    public int ProfileID;
    public string ProfileAvatarPath;
    public string Name;
    public bool Muted;
}
