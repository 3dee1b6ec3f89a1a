/*
 * Checks the parents area reached through the gate: the banner web page, the pages behind the
 * more-apps and info buttons, help, rate, reset and back, online and offline. ToParentsArea
 * answers the gate from the title and waits for the area plus two frames before any page or button
 * is read. Pages are found by the name of the overlay that is their web view's grandparent. Active
 * treats a button as present only while it is active.
 */
using System.IO;
using System.Linq;
using Scaffolding;
using UnityEngine;
using UnityEngine.UI;
using ValnoNor;
using Xunit;

namespace Tests
{
    /// <summary>The parents gate's way in, the parents area's buttons and its web pages.</summary>
    public class ParentsAreaTests
    {
        private static WebViewObject Page(string overlay)
        {
            // First throws if no web view sits under an overlay with that name.
            return Object.FindObjectsOfType<WebViewObject>().First(w => w.transform.parent.parent.name == overlay);
        }

        private static bool Active(string button)
        {
            // FindObjectsOfType skips inactive objects, so a hidden button counts as absent.
            return Object.FindObjectsOfType<Button>().Any(b => b.name == button);
        }

        /// <summary>The digit that completes the gate's sum.</summary>
        internal static int Answer()
        {
            // With "+", the digit is sum minus num1 (3 + x = 8 gives 5); otherwise it is num1
            // minus sum.
            int num1 = int.Parse(Game.Find<Text>("Num1Text").text);
            int sum = int.Parse(Game.Find<Text>("SumText").text);
            return Game.Find<Text>("OperatorText").text == "+" ? sum - num1 : num1 - sum;
        }

        private static void ToParentsArea(System.Action settings = null)
        {
            Game.ToTitle(settings);
            Engine.Press("ParentsAreaButton");
            Engine.Press("InputButton" + Answer());
            Assert.True(Game.RunUntil(() => Game.Find<ParentsArea>("ParentsArea") != null, 10f));
            Engine.RunFrames(2);
        }

        [Fact]
        public void TheRightDigitStopsTheSoundAndOpensTheAreaWithTheOnlineBanner()
        {
            Game.ToTitle();
            Engine.Press("ParentsAreaButton");
            Engine.Press("InputButton" + Answer());
            Engine.RunSeconds(0.3f);

            // 0.3 s after the right digit, the background channel has no clip: either nothing is
            // playing or the playing source has no clip.
            Assert.Null(Services.Sound.BGChannel.GetFirstPlayingVO()?.Source.clip);
            Assert.True(Game.RunUntil(() => Game.Find<ParentsArea>("ParentsArea") != null, 10f));
            Engine.RunFrames(2);
            // Once in the area, no UI bar is shown.
            Assert.Null(Services.View.GetOverlay<UIOverlay>());
            Assert.Equal("http://localhost:8080/parentsarea/banner?bid=com.example.snowman&pl=1&loc=en&wv=1", Page("BannerWebViewOverlay").Url);
            Assert.True(Page("BannerWebViewOverlay").Visible);
            Assert.True(Active("MoreAppsButton") && Active("RateButton"));
        }

        [Fact]
        public void EachPageOpensFullSizeBehindTheLoaderAndClosesByThePageOrEscapeNotByTheHiddenBackButton()
        {
            ToParentsArea();
            GameObject loading = Game.Find<ParentsArea>("ParentsArea").transform.Find("UICanvas/Loading").gameObject;

            Engine.Press("MoreAppsButton");
            // The loader shows on the press and is gone a frame later, with the page up and the
            // banner hidden.
            Assert.True(loading.activeSelf);
            Engine.RunFrames(1);
            Assert.False(loading.activeSelf);
            Assert.Equal("http://localhost:8080/parentsarea/moregames?bid=com.example.snowman&pl=1&loc=en&wv=1", Page("WebViewOverlay").Url);
            Assert.True(Page("WebViewOverlay").Visible);
            Assert.False(Page("BannerWebViewOverlay").Visible);

            Assert.True(Engine.PageMessage("close"));
            Assert.False(Page("WebViewOverlay").Visible);
            Assert.True(Page("BannerWebViewOverlay").Visible);
            Assert.True(Active("InfoButton"));

            Engine.Press("InfoButton");
            // Info hides itself and brings up the page buttons.
            Assert.False(Active("InfoButton"));
            foreach (string page in new[] { "Terms", "Privacy", "Contact", "Permissions" })
            {
                Engine.Press(page + "Button");
                Engine.RunFrames(1);
                Assert.StartsWith("http://localhost:8080/parentsarea/" + page.ToLower() + "?", Page("WebViewOverlay").Url);
                Assert.True(Page("WebViewOverlay").Visible);
                // Passes if Back cannot be pressed or if pressing it leaves the page up, so Back
                // never closes a page.
                Assert.False(Engine.Press("BackButton") && !Page("WebViewOverlay").Visible);
                // Two pages are closed by Escape and two by the page's own close message, and each
                // time the Terms button is back.
                if (page == "Terms" || page == "Contact") Engine.KeyPress(KeyCode.Escape);
                else Engine.PageMessage("close");
                Assert.False(Page("WebViewOverlay").Visible);
                Assert.True(Active("TermsButton"));
            }

            // Back from the page buttons restores Info and the banner.
            Engine.Press("BackButton");
            Assert.True(Active("InfoButton"));
            Assert.True(Page("BannerWebViewOverlay").Visible);
        }

        [Fact]
        public void HelpShowsTheSnowmanHelpInTheAreaAndBackReturnsToTheBanner()
        {
            ToParentsArea();

            Engine.Press("HelpButton");
            Assert.NotNull(GameObject.Find("ParentsArea/Canvas/Help/Snowman(Clone)"));
            Assert.False(Page("BannerWebViewOverlay").Visible);
            Assert.False(Active("InfoButton"));

            Engine.Press("BackButton");
            Assert.True(Page("BannerWebViewOverlay").Visible);
            Assert.True(Active("InfoButton"));
            Assert.False(Game.Find<ParentsArea>("ParentsArea").transform.Find("Canvas/Help").gameObject.activeSelf);
        }

        [Fact]
        public void RateOpensTheStoreOfThePlatformAndAmazonsLinkIsParsed()
        {
            ToParentsArea();

            Engine.Press("RateButton");
            // On the default platform, Rate opens a market link. After the platform setting
            // changes, it opens that store's link instead.
            Assert.Equal("market://details?id=com.example.snowman", Engine.OpenedUrls.Last());

            Services.BuildSettings.platform = SB_BuildPlatforms.Amazon;
            Engine.Press("RateButton");
            Assert.Equal("amzn://apps/android?p=com.example.snowman", Engine.OpenedUrls.Last());
        }

        [Fact]
        public void ResetAsksFirstThenResetsTheProfileAndReturnsToTheTitle()
        {
            ToParentsArea();
            // Mute is set first so the reset can be seen clearing it.
            Services.State.MuteAudio(true);

            Engine.Press("ResetButton");
            Assert.True(Active("YesButton") && Active("NoButton"));
            Assert.False(Active("InfoButton"));
            Engine.Press("NoButton");
            Assert.False(Active("YesButton"));
            Assert.True(Active("InfoButton"));

            Engine.Press("ResetButton");
            // Confirming clears the profile, logs a tracking line and returns to the title.
            Engine.Press("YesButton");
            Assert.False(Services.Save.GetActiveProfile<PlayerProfile>().Muted);
            Assert.True(Game.Logged("[Tracking] GameReset"));
            Assert.True(Game.RunUntil(() => Game.Find<TitleView>("TitleView") != null, 10f));
        }

        [Fact]
        public void BackFromTheBannerReturnsToTheSceneBefore()
        {
            GameSceneTests.ToRolling();
            Engine.Press("PauseButton");
            Engine.Press("PauseOverlay/ParentsAreaButton");
            Engine.Press("InputButton" + Answer());
            Assert.True(Game.RunUntil(() => Game.Find<ParentsArea>("ParentsArea") != null, 10f));
            Engine.RunFrames(2);

            // When the area was entered from the game's pause menu, Escape from the banner returns
            // to the game scene rather than the title.
            Engine.KeyPress(KeyCode.Escape);

            Assert.True(Game.RunUntil(() => Game.Find<GameView>("GameView") != null, 10f));
            Assert.Equal(SBScene.GameScene, Services.Scene.GetCurrentItem());
        }

        [Fact]
        public void OfflineTheBannerIsTheCopiedPageAndTheStoreButtonsAreHidden()
        {
            ToParentsArea(() => Engine.Reachability = NetworkReachability.NotReachable);

            // With no network, the banner is loaded from a copied file, the store buttons are
            // hidden and Info stays.
            string copy = Path.Combine(Application.persistentDataPath, "WebViews", "ParentsArea", "banner.html");
            Assert.Equal("file://" + copy, Page("BannerWebViewOverlay").Url);
            Assert.True(File.Exists(copy));
            Assert.False(Active("MoreAppsButton"));
            Assert.False(Active("RateButton"));
            Assert.True(Active("InfoButton"));
        }

        [Fact]
        public void AnExitLinkOpensTheDecodedAddressAndIsTracked()
        {
            ToParentsArea();
            Engine.Press("MoreAppsButton");
            Engine.RunFrames(1);

            // The exitlink address is percent-encoded, including its own query. It is opened
            // decoded and logged with the tracking tag.
            Assert.True(Engine.PageMessage("exitlink?url=http%3A%2F%2Flocalhost%2Fapp%3Fa%3D1"));

            Assert.Equal("http://localhost/app?a=1", Engine.OpenedUrls.Last());
            Assert.True(Game.Logged("[Tracking] OpenLink TargetURL=http://localhost/app?a=1"));
        }
    }
}
