/*
 * Tests of startup: the loader's device settings and build-platform records, and its choice of art
 * size from graphics memory and screen width. They also check what services, save data, copied web
 * pages and views exist after each of the first frames. Further tests cover an app with no startup
 * items and the text fallback for unknown keys. Each test starts a fresh game, optionally through
 * a callback that sets engine values before the start.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Scaffolding;
using UnityEngine;
using ValnoNor;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void LoaderSetsTheDeviceUpRecordsGooglePlayAndLoadsTheSplash()
        {
            Game.Start();
            Engine.RunFrames(1);

            Assert.Equal(60, Application.targetFrameRate);
            Assert.True(Game.Logged("audio forced to the speaker"));
            Assert.Equal(SB_BuildPlatforms.GooglePlay, SB_Globals.PLATFORM_ID);
            Assert.IsType<SB_BuildOptionsGoogle>(SB_Globals.BUILD_OPTIONS);
            Assert.Equal("Splash", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }

        /// <summary>
        /// Both conditions are needed for 2x art: 1024 MB at width 1920 and 2048 MB at width 1280
        /// both stay 1x, and only 2048 MB at width 1920 gets 2x.
        /// </summary>
        [Theory]
        [InlineData(1024, 1920, "1x")]
        [InlineData(2048, 1280, "1x")]
        [InlineData(2048, 1920, "2x")]
        public void LoaderPicksTheDoubleSizeArtOnlyForLargeMemoryAndWideScreens(int vram, int width, string platform)
        {
            Game.Start(() => { Engine.GraphicsMemoryMB = vram; Engine.ScreenWidth = width; });
            Engine.RunFrames(1);

            Assert.Equal(platform, tk2dSystem.CurrentPlatform);
        }

        [Fact]
        public void StartupBuildsTheServicesAndCopiesThePagesBeforeTheViewsShow()
        {
            Game.Start();
            Engine.RunFrames(1);

            // After one frame, the services, profile 0 and its XML file already exist, but the
            // ParentsArea pages and the UI overlay do not.
            Assert.Equal(SBScene.Splash, Services.Scene.GetCurrentItem());
            Assert.Equal("Parents", Services.CMS.GetText(Strings.parentsAreaTitle));
            Assert.Equal(0, Services.Save.GetActiveProfile<PlayerProfile>().ProfileID);
            Assert.NotNull(GameService.Data.Config());
            Assert.Same(Services.Screenshot, GameService.ScreenshotIO);
            Assert.NotNull(Services.Sound.BGChannel);
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "user/userprofile0/userprofile0.xml")));
            string pages = Path.Combine(Application.persistentDataPath, "WebViews/ParentsArea");
            Assert.False(Directory.Exists(pages));
            Assert.Null(Services.View.GetOverlay<UIOverlay>());

            // A second frame copies the six HTML pages and only then shows the overlay and Logo1.
            Engine.RunFrames(1);

            Assert.Equal(6, Directory.GetFiles(pages, "*.html").Length);
            Assert.NotNull(Services.View.GetOverlay<UIOverlay>());
            Assert.True(Game.Find<RectTransform>("Logo1").gameObject.activeInHierarchy);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void AnAppWithNoStartupItemsStartsItsViewManagerAtOnce()
        {
            // Builds a bare scene holding only a view manager with one starting view, the Plain
            // object and an app controller whose startup list is empty.
            Engine.Reset();
            Engine.RegisterScene("Bare", () =>
            {
                ViewManager manager = new GameObject("ViewManager", typeof(ViewManager)).GetComponent<ViewManager>();
                manager.StartingViews.Add(new ScaffoldingStartingView { SceneName = "Bare", StartingViewName = "Plain", StartingViewType = ViewType.View });
                // Plain is created inactive, and GameObject.Find only returns active objects, so
                // finding it proves that the view manager activated it.
                new GameObject("Plain", typeof(BaseScaryBestiesView)).SetActive(false);
                new GameObject("AppController", typeof(BaseAppController)).GetComponent<BaseAppController>().StartupItems = new List<AbstractStartupObject>();
            });
            Engine.Start("Bare");
            Engine.RunFrames(2);

            Assert.True(GameObject.Find("Plain") != null);
        }

        [Fact]
        public void PagesAreCopiedOnTheFirstRunOnly()
        {
            Game.Start();
            Engine.RunFrames(2);
            // Reusing the first run's data path on the second start simulates a relaunch on the
            // same device. terms.html staying deleted proves the pages are not copied again.
            string data = Engine.PersistentDataPath;
            string terms = Path.Combine(data, "WebViews/ParentsArea/terms.html");
            File.Delete(terms);

            Game.Start(() => Engine.PersistentDataPath = data);
            Engine.RunFrames(2);

            Assert.False(File.Exists(terms));
        }

        [Fact]
        public void AMissingStringsKeyShowsItsName()
        {
            Game.Start();
            Engine.RunFrames(1);

            // An unknown key, 999, returns fallback text with the key's number embedded.
            Assert.Equal("!MISSING TEXT FOR KEY :: 999!", Services.CMS.GetText((Strings)999));
        }
    }
}
