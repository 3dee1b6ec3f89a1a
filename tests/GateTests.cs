/*
 * Checks the parents gate: a small sum with one digit missing, answered by pressing a digit
 * button. Answer reads the sum off the on-screen texts so a test can give the right digit or,
 * shifted, a wrong one, and AnswerGate presses a digit and waits 0.35 s for the result. The tests
 * cover the gate blocking the title while open, closing after three wrong answers, and the
 * more-games page it guards, both online and offline.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ValnoNor;
using Xunit;

namespace Tests
{
    public class GateTests
    {
        /// <summary>The digit that completes the gate's sum.</summary>
        private static int Answer()
        {
            int num1 = int.Parse(Game.Find<Text>("Num1Text").text);
            int sum = int.Parse(Game.Find<Text>("SumText").text);
            // With "+", the missing digit x satisfies num1 + x = sum; otherwise num1 - x = sum.
            // For 7 - x = 3 it returns 4.
            return Game.Find<Text>("OperatorText").text == "+" ? sum - num1 : num1 - sum;
        }

        private static void AnswerGate(int digit)
        {
            Assert.True(Engine.Press("InputButton" + digit));
            Engine.RunSeconds(0.35f);
        }

        private static string Url()
        {
            // Returns the first web view's URL that is set, or null if none is.
            return Object.FindObjectsOfType<WebViewObject>().Select(w => w.Url).FirstOrDefault(u => u != null);
        }

        [Fact]
        public void TheParentsGateIsModalOverTheTitleAndClosingItGivesInputBack()
        {
            Game.ToTitle();

            Assert.True(Engine.Press("ParentsAreaButton"));
            Assert.True(Services.State.IsPaused());
            // Play is pressed while the gate is up. The title character not starting the walk-off
            // clip shows the press never reached the title.
            Engine.Press("PlayButton");
            Assert.NotEqual("Sarah/WalkOff", Game.Find<tk2dSpriteAnimator>("Sprite").CurrentClip.name);

            Assert.True(Engine.Press("ParentsGate/CloseButton"));
            Assert.False(Services.View.IsOverlayShowing<ParentsGate>());
            Assert.False(Services.State.IsPaused());
            Engine.Press("PlayButton");
            Assert.Equal("Sarah/WalkOff", Game.Find<tk2dSpriteAnimator>("Sprite").CurrentClip.name);
        }

        [Fact]
        public void ThreeWrongAnswersCloseTheGate()
        {
            Game.ToTitle();
            Engine.Press("ParentsAreaButton");

            for (int i = 0; i < 2; i++)
            {
                // Answer() % 9 + 1 is always a wrong digit from 1 to 9: answers 0 to 8 become one
                // more (3 gives 4), and 9 becomes 1. The answer is read again each round, and
                // Num2Text shows "?" again after each miss.
                AnswerGate(Answer() % 9 + 1);
                Assert.True(Services.View.IsOverlayShowing<ParentsGate>());
                Assert.Equal("?", Game.Find<Text>("Num2Text").text);
            }
            // The third wrong digit closes the gate.
            AnswerGate(Answer() % 9 + 1);

            Assert.False(Services.View.IsOverlayShowing<ParentsGate>());
        }

        [Fact]
        public void MoreGamesOpensBehindTheGateAndClosingThePageGivesTheTitleBack()
        {
            Game.ToTitle();

            Assert.True(Engine.Press("MoreGamesButton"));
            AnswerGate(Answer());

            Assert.False(Services.View.IsOverlayShowing<ParentsGate>());
            // A right answer closes the gate and opens the more-games page, which keeps the title
            // from taking input until the page closes.
            Assert.Equal("http://localhost:8080/parentsarea/moregames?bid=com.example.snowman&pl=1&loc=en&wv=1", Url());
            Engine.Press("PlayButton");
            Assert.NotEqual("Sarah/WalkOff", Game.Find<tk2dSpriteAnimator>("Sprite").CurrentClip.name);

            // An exitlink message carries a percent-encoded address, and the decoded address is
            // opened exactly once.
            Assert.True(Engine.PageMessage("exitlink?url=http%3A%2F%2Flocalhost%3A8080%2Fgame"));
            Assert.Equal("http://localhost:8080/game", Engine.OpenedUrls.Single());
            Assert.True(Engine.PageMessage("close"));
            Engine.Press("PlayButton");
            Assert.Equal("Sarah/WalkOff", Game.Find<tk2dSpriteAnimator>("Sprite").CurrentClip.name);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void OfflineMoreGamesLoadsTheBundledPage()
        {
            // With no network, the page is loaded from a file copied under the persistent data
            // path, and that file must exist.
            Game.ToTitle(() => Engine.Reachability = NetworkReachability.NotReachable);

            Engine.Press("MoreGamesButton");
            AnswerGate(Answer());

            string page = System.IO.Path.Combine(Engine.PersistentDataPath, "WebViews/ParentsArea/moregames.html");
            Assert.Equal("file://" + page, Url());
            Assert.True(System.IO.File.Exists(page));
            Assert.Empty(Engine.Errors);
        }
    }
}
