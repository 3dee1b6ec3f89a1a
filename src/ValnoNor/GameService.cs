namespace ValnoNor
{
    /// <summary>
    /// This game's services: after the core services it adds the game data and the screenshot
    /// slots. ScreenshotIO is the screenshot manager that saves photos to the gallery.
    /// </summary>
    public class GameService : Services
    {
        public static GameData Data { get; private set; }

        public static new Screenshot Screenshot { get; private set; }

        public static ScreenshotManager ScreenshotIO
        {
            get { return Services.Screenshot; }
        }

        public override void PostServiceSetup()
        {
            Data = CreateGenericService<GameData>();
            Screenshot = CreateGenericService<Screenshot>();
        }
    }
}
