// The host's part: what Unity would load from the built scenes and prefabs. Each builder makes only
// the objects, components, inspector values and animation clips the game's code looks up, with
// blank placeholder art.
using System.Collections.Generic;
using Scaffolding;
using UnityEngine;
using UnityEngine.UI;
using ValnoNor;
using static Player.Build;

namespace Player
{
    public static class Scenes
    {
        /// <summary>The scene the game starts from.</summary>
        public const string First = "AppLoader";

        public static void Register()
        {
            Engine.RegisterScene(First, () => Make("AppLoader", null, typeof(AppLoader)));
            Engine.RegisterScene("Splash", Splash);
            Engine.RegisterScene("EmptyScene", () => Make("EmptyScene", null, typeof(EmptyScene)));
            Engine.RegisterScene("MainApp", MainApp);
            Engine.RegisterPrefab("Help/Minigame/Snowman", SnowmanHelp);
        }

        // ----- Splash: the app's services, the view manager with its overlays, and the credits -----

        private static void Splash()
        {
            foreach (string tag in new[] { "MainCamera", "UICamera" })
            {
                GameObject cam = Make(tag, null, typeof(Camera), typeof(DontDestroyOnLoad));
                cam.tag = tag;
            }

            Make("InputManager", null, typeof(InputManager), typeof(UnityEngine.EventSystems.EventSystem), typeof(StandaloneInput));

            ViewManager manager = Make("ViewManager", null, typeof(ViewManager)).GetComponent<ViewManager>();
            Transform templates = manager.transform;
            manager.OverlayTemplates = new List<AbstractView>
            {
                UIOverlay(templates), PauseOverlay(templates), HelpOverlay(templates), ParentsGate(templates),
                AreYouSurePopup(templates), LoadingOverlay(templates), WebViewOverlay<WebViewOverlay>(templates),
                WebViewOverlay<BannerWebViewOverlay>(templates), BuyItNowOverlay(templates)
            };
            foreach (AbstractView template in manager.OverlayTemplates) template.gameObject.SetActive(false);
            manager.StartingViews = new List<ScaffoldingStartingView>
            {
                StartingView("Splash", "UIOverlay", 0, ViewType.Overlay),
                StartingView("Splash", "SplashView", 1, ViewType.View),
                StartingView("MainApp", "UIOverlay", 0, ViewType.Overlay),
                StartingView("MainApp", "TitleView", 1, ViewType.View),
            };

            GameService services = Make("Services", null, typeof(GameService)).GetComponent<GameService>();
            Make("AppController", null, typeof(BaseAppController)).GetComponent<BaseAppController>().StartupItems =
                new List<AbstractStartupObject> { services };

            GameObject splash = Make("SplashView", null, typeof(SplashView));
            Transform credits = Make("Credits", splash.transform, typeof(SplashCreditsManager)).transform;
            for (int i = 1; i <= 3; i++) MakeUI("Logo" + i, credits, 0, 0, typeof(Image));
        }

        private static AbstractView UIOverlay(Transform parent)
        {
            GameObject go = Make("UIOverlay", parent, typeof(UIOverlay));
            Transform canvas = MakeCanvas(go.transform);
            MakeButton("PauseButton", canvas, -460, 330);
            MakeButton("BackButton", canvas, -360, 330);
            MakeButton("HelpButton", canvas, -260, 330);
            MakeButton("MenuButton", canvas, 260, 330);
            MakeButton("MusicButton", canvas, 360, 330);
            MakeButton("ParentsAreaButton", canvas, 460, 330);
            return go.GetComponent<UIOverlay>();
        }

        private static AbstractView PauseOverlay(Transform parent)
        {
            GameObject go = Make("PauseOverlay", parent, typeof(PauseOverlay));
            Transform panel = MakeUI("panel", MakeCanvas(go.transform)).transform;
            MakeButton("CloseButton", panel, 300, 250);
            var buttons = new[]
            {
                ("PlayButton", Strings.pauseButtonContinue), ("MusicButton", Strings.pauseButtonMute),
                ("ParentsAreaButton", Strings.pauseButtonParents), ("HelpButton", Strings.pauseButtonHelp),
                ("MenuButton", Strings.pauseButtonMenu)
            };
            for (int i = 0; i < buttons.Length; i++)
            {
                ScaffoldingUGUIButton b = MakeButton(buttons[i].Item1, panel, 0, 160 - i * 80);
                MakeLabel("Text", b.transform, 0, 0, buttons[i].Item2);
            }
            return go.GetComponent<PauseOverlay>();
        }

        private static AbstractView HelpOverlay(Transform parent)
        {
            GameObject go = Make("HelpOverlay", parent, typeof(HelpOverlay));
            Transform panel = MakeUI("panel", MakeCanvas(go.transform)).transform;
            MakeUI("Help", panel);
            MakeButton("CloseButton", panel, 300, 250);
            return go.GetComponent<HelpOverlay>();
        }

        private static AbstractView ParentsGate(Transform parent)
        {
            GameObject go = Make("ParentsGate", parent, typeof(ParentsGate));
            Transform panel = MakeUI("panel", MakeCanvas(go.transform)).transform;
            MakeLabel("Title", panel, 0, 250, Strings.parentsGateTitle);
            MakeLabel("Body", panel, 0, 200, Strings.parentsGateBody);
            MakeButton("CloseButton", panel, 300, 250);
            Transform controls = MakeUI("Controls", panel).transform;
            Transform sum = MakeUI("Sum", controls, 0, 100).transform;
            MakeLabel("Num1Text", sum, -150, 0);
            MakeLabel("OperatorText", sum, -75, 0);
            MakeLabel("Num2Text", sum, 0, 0);
            MakeLabel("EqualsText", sum, 75, 0, "=");
            MakeLabel("SumText", sum, 150, 0);
            Transform inputs = MakeUI("InputButtons", controls, 0, -50).transform;
            for (int i = 1; i <= 9; i++)
            {
                ScaffoldingUGUIButton b = MakeButton("InputButton" + i, inputs, (i - 5) * 80, 0);
                MakeLabel("Text", MakeUI("Button", b.transform).transform, 0, 0, i.ToString());
            }
            return go.GetComponent<ParentsGate>();
        }

        private static AbstractView AreYouSurePopup(Transform parent)
        {
            GameObject go = Make("AreYouSurePopup", parent, typeof(AreYouSurePopup));
            Transform panel = MakeUI("panel", MakeCanvas(go.transform)).transform;
            MakeLabel("Title", panel, 0, 100, Strings.areYouSureTitle);
            MakeButton("YesButton", panel, -100, -50);
            MakeButton("NoButton", panel, 100, -50);
            return go.GetComponent<AreYouSurePopup>();
        }

        private static AbstractView LoadingOverlay(Transform parent)
        {
            GameObject go = Make("LoadingOverlay", parent, typeof(LoadingOverlay));
            Transform canvas = MakeCanvas(go.transform);
            MakeUI("Image", canvas, 0, 0, typeof(Image));
            MakeLabel("Text", canvas, 0, -300, "Loading...");
            return go.GetComponent<LoadingOverlay>();
        }

        private static AbstractView WebViewOverlay<T>(Transform parent) where T : WebViewOverlay
        {
            GameObject go = Make(typeof(T).Name, parent, typeof(T));
            Transform canvas = MakeCanvas(go.transform);
            MakeUI("Loading", canvas, 0, 0, typeof(Image));
            Make("WebView", go.transform, typeof(SBWebView));
            return go.GetComponent<T>();
        }

        private static AbstractView BuyItNowOverlay(Transform parent)
        {
            GameObject go = Make("BuyItNowOverlay", parent, typeof(BuyItNowOverlay));
            MakeButton("BuyButton", MakeCanvas(go.transform), 0, -200);
            return go.GetComponent<BuyItNowOverlay>();
        }

        /// <summary>The snowman help: a hint sprite and a finger whose clips act out each hint.</summary>
        private static GameObject SnowmanHelp()
        {
            GameObject go = Make("Snowman", null, typeof(SnowmanHelpDisplay));
            MakeSprite("Sprite", go.transform, "snowball_roll_help");
            GameObject finger = Make("FingerAnimation", go.transform, typeof(Animation), typeof(FingerAnimationEvents));
            finger.GetComponent<Animation>().playAutomatically = false;
            Make("Finger", finger.transform, typeof(tk2dSprite), typeof(tk2dSpriteAnimator));
            var clips = new List<AnimationClip>();
            foreach (string hint in new[] { "Roll", "Decorate", "Scarf", "Hat" })
            {
                clips.Add(MakeClip("Help" + hint, (0f, "Press", null), (1f, "Release", null), (1.5f, "Tap", null), (2f, "AnimComplete", null)));
            }
            go.GetComponent<SnowmanHelpDisplay>()._animations = clips;
            return go;
        }

        // ----- MainApp: the title screen -----

        private static void MainApp()
        {
            GameObject title = Make("TitleView", null, typeof(TitleView), typeof(TitleAnimations), typeof(Animation));
            title.GetComponent<Animation>().playAutomatically = false;
            TitleAnimations animations = title.GetComponent<TitleAnimations>();
            title.GetComponent<TitleView>().TitleAnimation = animations;
            animations.Intro = MakeClip("Intro",
                (0f, "IntroStarted", null),
                (1f, "PlaySarahSpriteAnimation", "Wave"),
                (1.5f, "PlayDuckSpriteAnimation", "Quack"),
                (2.5f, "IntroComplete", null),
                (2.5f, "TitleIntroComplete", null));
            animations.Outro = MakeClip("Outro", (0f, "OutroStarted", null), (1.5f, "OutroComplete", null));

            Transform characters = Make("Characters", title.transform).transform;
            GameObject sarah = Make("Sarah", characters, typeof(TitleCharAnimator));
            sarah.GetComponent<TitleCharAnimator>().CharacterName = "Sarah";
            Make("Sprite", sarah.transform, typeof(tk2dSprite), typeof(tk2dSpriteAnimator));
            GameObject duck = Make("Duck", characters, typeof(DuckAnimator));
            duck.GetComponent<DuckAnimator>().CharacterName = "Duck";
            Make("Sprite", duck.transform, typeof(tk2dSprite), typeof(tk2dSpriteAnimator));

            Transform canvas = MakeCanvas(title.transform);
            MakeLabel("Title", canvas, 0, 250, Strings.gameTitle);
            MakeButton("PlayButton", canvas, 0, -200);
            MakeButton<CallToActionButton>("MoreGamesButton", MakeUI("Holder", canvas, 400, -300).transform, 0, 0);
        }
    }
}
