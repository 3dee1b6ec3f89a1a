using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the game as the player does: a fresh engine with the player's scenes, its own data
    /// folder, started from the loader.
    /// </summary>
    internal static class Game
    {
        public static void Start(System.Action settings = null)
        {
            Engine.Reset();
            Engine.PersistentDataPath = Path.Combine(Path.GetTempPath(), "snowman-tests", Path.GetRandomFileName());
            settings?.Invoke();
            Player.Scenes.Register();
            Engine.Start(Player.Scenes.First);
        }

        /// <summary>Runs frames until the condition holds; false when it does not within the time.</summary>
        public static bool RunUntil(System.Func<bool> condition, float maxSeconds)
        {
            for (int i = 0; i < maxSeconds * 60 && !condition(); i++) Engine.RunFrames(1);
            return condition();
        }

        /// <summary>From the loader through the splash credits to the title, its play button up.</summary>
        public static void ToTitle(System.Action settings = null)
        {
            Start(settings);
            Assert.True(RunUntil(() => Find<TitleView>("TitleView") != null && ValnoNor.Services.View.GetOverlay<ValnoNor.LoadingOverlay>() == null, 15f));
            Engine.RunSeconds(4.5f);
        }

        public static bool Logged(string text)
        {
            return Engine.Log.Any(l => l.Contains(text));
        }

        public static T Find<T>(string name) where T : Component
        {
            return Object.FindObjectsOfType<T>().FirstOrDefault(c => c.name == name);
        }
    }
}
