/// <summary>
/// The same view as BaseScaryBestiesView under the name the game screens use.
/// </summary>
public class BaseDrareViaView : BaseScaryBestiesView
{
}
