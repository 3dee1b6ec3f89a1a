/*
 * xUnit tests that drive the game from a fresh start or from the title screen through the Game and
 * Engine test helpers. They advance simulated frames or seconds and send taps, key presses or
 * button presses. After each step they check which splash logos, scenes, overlays, sounds,
 * animation clips and button positions are active. Every test begins with Game.Start or
 * Game.ToTitle before it advances anything.
 */
using System.Collections.Generic;
using System.Linq;
using Scaffolding;
using UnityEngine;
using UnityEngine.UI;
using ValnoNor;
using Xunit;

namespace Tests
{
    public class SplashAndTitleTests
    {
        /// <summary>
        /// Lists which of the three logo names Game.Find resolves right now, always in the order
        /// Logo1 to Logo3. Comparing the result with a one-element array therefore proves that
        /// exactly that logo, and no other, is showing.
        /// </summary>
        private static string[] ShowingLogos()
        {
            return new[] { "Logo1", "Logo2", "Logo3" }.Where(n => Game.Find<RectTransform>(n) != null).ToArray();
        }

        /// <summary>
        /// Sends a press and a release at the same screen point, 500 by 400, with no frames run
        /// between them.
        /// </summary>
        private static void Tap()
        {
            Engine.PointerDown(500, 400);
            Engine.PointerUp(500, 400);
        }

        [Fact]
        public void SplashShowsOneLogoAtATimeAndATapSkipsOnlyAfterHalfASecond()
        {
            Game.Start();
            Engine.RunFrames(2);
            Assert.Equal(new[] { "Logo1" }, ShowingLogos());

            // A tap 0.3 s in must be ignored. The same tap after a further 0.2 s, half a second in
            // total plus the two startup frames, moves the splash to Logo2.
            Engine.RunSeconds(0.3f);
            Tap();
            Assert.Equal(new[] { "Logo1" }, ShowingLogos());

            Engine.RunSeconds(0.2f);
            Tap();
            Assert.Equal(new[] { "Logo2" }, ShowingLogos());

            // No tap is sent here, so Logo2 must give way to Logo3 on its own within 2.05 s.
            Engine.RunSeconds(2.05f);
            Assert.Equal(new[] { "Logo3" }, ShowingLogos());
        }

        [Fact]
        public void SplashEndsInTheTitleThroughTheEmptySceneBehindAFadingLoadingOverlay()
        {
            Game.Start();
            var scenes = new List<string>();
            float brightest = 0f;
            // Runs 720 single frames and samples the scene and the loading image after each one.
            for (int i = 0; i < 12 * 60; i++)
            {
                Engine.RunFrames(1);
                string scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
                // Records a scene name only when it differs from the last one recorded, so the
                // list keeps the order of distinct scene changes.
                if (scenes.LastOrDefault() != scene) scenes.Add(scene);
                Image loading = Game.Find<Image>("Image");
                // Using the running maximum as the clamp's lower bound keeps the highest alpha
                // seen, capped at 1. For example, alphas 0.4 then 0.2 leave brightest at 0.4.
                if (loading != null) brightest = Mathf.Clamp(loading.color.a, brightest, 1f);
            }

            Assert.Equal(new[] { "Splash", "EmptyScene", "MainApp" }, scenes);
            // The overlay must reach full opacity at some frame and be gone entirely by the end.
            Assert.Equal(1f, brightest);
            Assert.Null(Services.View.GetOverlay<LoadingOverlay>());
            Assert.Null(Game.Find<Image>("Image"));
            Assert.NotNull(Game.Find<TitleView>("TitleView"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TitlePlaysItsIntroWithVoiceAndRaisesThePlayButton()
        {
            Game.Start();
            Assert.True(Game.RunUntil(() => Game.Find<TitleView>("TitleView") != null, 10f));
            Engine.RunFrames(1);

            // Button names come back in hierarchy order, so the bar must hold exactly these two
            // buttons in this order.
            string[] bar = Services.View.GetOverlay<UIOverlay>().GetComponentsInChildren<Button>().Select(b => b.name).ToArray();
            Assert.Equal(new[] { "MusicButton", "ParentsAreaButton" }, bar);
            Assert.True(Services.Sound.VOChannel.IsPlaying(Sounds.vo_menu_letsjoin));
            Assert.True(Services.Sound.BGChannel.IsPlaying(Sounds.RainbowLemon));
            Assert.Equal("Sarah/WalkOn", Game.Find<tk2dSpriteAnimator>("Sprite").CurrentClip.name);
            RectTransform play = Game.Find<RectTransform>("PlayButton");
            // Precision 1 compares to one decimal place. The button starts at y = -320 and must
            // have risen to -200 after the 4.5 s intro.
            Assert.Equal(-320f, play.anchoredPosition.y, 1);
            // The more-games button is absent during the intro and must be interactable once the
            // intro ends.
            Assert.Null(Game.Find<CallToActionButton>("MoreGamesButton"));

            Engine.RunSeconds(4.5f);

            Assert.Equal(-200f, play.anchoredPosition.y, 1);
            Assert.True(Game.Find<CallToActionButton>("MoreGamesButton").GetComponent<Button>().interactable);
            Assert.True(Game.Logged("[Tracking] SceneStarted Scene=MainApp"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ThePlayButtonBouncesWhenLeftIdle()
        {
            Game.ToTitle();
            Transform play = Game.Find<RectTransform>("PlayButton");
            Assert.Equal(1f, play.localScale.x, 2);

            // After 6.2 s with no input, the button's scale rises above 1 and the tap-play voice
            // line is playing.
            Engine.RunSeconds(6.2f);

            Assert.True(play.localScale.x > 1f);
            Assert.True(Services.Sound.VOChannel.IsPlaying(Sounds.vo_gen_tapplay));
        }

        [Fact]
        public void PlayRunsTheOutroAndMovesToTheGame()
        {
            Game.ToTitle();

            Assert.True(Engine.Press("PlayButton"));
            Assert.Equal("Sarah/WalkOff", Game.Find<tk2dSpriteAnimator>("Sprite").CurrentClip.name);
            // The scene is still MainApp straight after the press. Only after 1.6 s of outro does
            // it become GameScene, with a loading overlay shown.
            Assert.Equal(SBScene.MainApp, Services.Scene.GetCurrentItem());

            Engine.RunSeconds(1.6f);

            Assert.Equal(SBScene.GameScene, Services.Scene.GetCurrentItem());
            Assert.NotNull(Services.View.GetOverlay<LoadingOverlay>());
        }

        [Fact]
        public void EscapeOnTheTitleQuits()
        {
            Game.ToTitle();

            Engine.KeyPress(KeyCode.Escape);

            Assert.True(Engine.QuitRequested);
        }
    }
}
