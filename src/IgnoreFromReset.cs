/// <summary>
/// Marker: fields carrying it keep their value through GameSave.ResetActiveProfile.
/// </summary>
public class IgnoreFromReset : System.Attribute
{
}
