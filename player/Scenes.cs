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
    /// <summary>
    /// Builds each scene's object hierarchy on demand: Register hands the Engine a builder per
    /// scene name and one prefab builder by resource path. Splash creates the camera and input
    /// objects, the ViewManager with its overlay templates and the table of starting views per
    /// scene, and the app controller whose only startup item is the game service. The other
    /// builders create the views those entries name, wire cross-references between components
    /// directly, and give Animation and Animator components clips whose events name methods to run
    /// at fixed times. Layout uses the 1024 by 768 canvas from Build.MakeCanvas, with positions
    /// measured from its centre.
    /// </summary>
    public static class Scenes
    {
        /// <summary>The scene the game starts from.</summary>
        public const string First = "AppLoader";

        public static void Register()
        {
            // The loader and empty scenes are single objects built inline; the rest use the
            // builder methods below.
            Engine.RegisterScene(First, () => Make("AppLoader", null, typeof(AppLoader)));
            Engine.RegisterScene("Splash", Splash);
            Engine.RegisterScene("EmptyScene", () => Make("EmptyScene", null, typeof(EmptyScene)));
            Engine.RegisterScene("MainApp", MainApp);
            Engine.RegisterScene("GameScene", GameScene);
            Engine.RegisterScene("ParentsArea", ParentsArea);
            Engine.RegisterScene("PhotoGallery", PhotoGallery);
            // The prefab is keyed by its resource path instead of a scene name.
            Engine.RegisterPrefab("Help/Minigame/Snowman", SnowmanHelp);
        }

        // ----- Splash: the app's services, the view manager with its overlays, and the credits -----

        private static void Splash()
        {
            foreach (string tag in new[] { "MainCamera", "UICamera" })
            {
                // Each camera's object name matches its tag, and both carry DontDestroyOnLoad.
                GameObject cam = Make(tag, null, typeof(Camera), typeof(DontDestroyOnLoad));
                cam.tag = tag;
                // Only the main camera also gets a tk2dCamera.
                if (tag == "MainCamera") cam.AddComponent<tk2dCamera>();
            }

            // The InputManager shares its object with a UGUI EventSystem and the StandaloneInput
            // component.
            Make("InputManager", null, typeof(InputManager), typeof(UnityEngine.EventSystems.EventSystem), typeof(StandaloneInput));

            ViewManager manager = Make("ViewManager", null, typeof(ViewManager)).GetComponent<ViewManager>();
            Transform templates = manager.transform;
            // Every overlay is built as a child of the ViewManager and listed as a template in
            // this order.
            manager.OverlayTemplates = new List<AbstractView>
            {
                UIOverlay(templates), PauseOverlay(templates), HelpOverlay(templates), ParentsGate(templates),
                AreYouSurePopup(templates), LoadingOverlay(templates), WebViewOverlay<WebViewOverlay>(templates),
                WebViewOverlay<BannerWebViewOverlay>(templates), BuyItNowOverlay(templates)
            };
            // Templates are deactivated only after the whole list exists, so each one is built
            // active and then left inactive.
            foreach (AbstractView template in manager.OverlayTemplates) template.gameObject.SetActive(false);
            // Within each scene the overlay takes index 0 and the main view index 1; ParentsArea
            // has only its view, at index 0.
            manager.StartingViews = new List<ScaffoldingStartingView>
            {
                StartingView("Splash", "UIOverlay", 0, ViewType.Overlay),
                StartingView("Splash", "SplashView", 1, ViewType.View),
                StartingView("MainApp", "UIOverlay", 0, ViewType.Overlay),
                StartingView("MainApp", "TitleView", 1, ViewType.View),
                StartingView("GameScene", "UIOverlay", 0, ViewType.Overlay),
                StartingView("GameScene", "GameView", 1, ViewType.View),
                StartingView("ParentsArea", "ParentsArea", 0, ViewType.View),
                StartingView("PhotoGallery", "UIOverlay", 0, ViewType.Overlay),
                StartingView("PhotoGallery", "PhotoGallery", 1, ViewType.View),
            };

            GameService services = Make("Services", null, typeof(GameService)).GetComponent<GameService>();
            // The game service built just above is the controller's only startup item.
            Make("AppController", null, typeof(BaseAppController)).GetComponent<BaseAppController>().StartupItems =
                new List<AbstractStartupObject> { services };

            GameObject splash = Make("SplashView", null, typeof(SplashView));
            Transform credits = Make("Credits", splash.transform, typeof(SplashCreditsManager)).transform;
            // Logo1 to Logo3 are images stacked at the credits' origin.
            for (int i = 1; i <= 3; i++) MakeUI("Logo" + i, credits, 0, 0, typeof(Image));
        }

        private static AbstractView UIOverlay(Transform parent)
        {
            GameObject go = Make("UIOverlay", parent, typeof(UIOverlay));
            Transform canvas = MakeCanvas(go.transform);
            // Three buttons sit on the left of the top edge at x -460, -360 and -260, and three
            // mirror them on the right, all at y 330.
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
                // Buttons step down 80 from y 160: Play at 160, Music 80, ParentsArea 0, Help -80,
                // Menu -160. Each gets a child label named "Text" with its strings key.
                ScaffoldingUGUIButton b = MakeButton(buttons[i].Item1, panel, 0, 160 - i * 80);
                MakeLabel("Text", b.transform, 0, 0, buttons[i].Item2);
            }
            return go.GetComponent<PauseOverlay>();
        }

        private static AbstractView HelpOverlay(Transform parent)
        {
            GameObject go = Make("HelpOverlay", parent, typeof(HelpOverlay));
            Transform panel = MakeUI("panel", MakeCanvas(go.transform)).transform;
            // An empty "Help" holder sits under the panel.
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
            // The sum row places Num1, operator, Num2, equals and result at x -150, -75, 0, 75 and
            // 150; only the equals label has fixed text.
            Transform sum = MakeUI("Sum", controls, 0, 100).transform;
            MakeLabel("Num1Text", sum, -150, 0);
            MakeLabel("OperatorText", sum, -75, 0);
            MakeLabel("Num2Text", sum, 0, 0);
            MakeLabel("EqualsText", sum, 75, 0, "=");
            MakeLabel("SumText", sum, 150, 0);
            Transform inputs = MakeUI("InputButtons", controls, 0, -50).transform;
            for (int i = 1; i <= 9; i++)
            {
                // x = (i - 5) * 80 spreads the digits from -320 for 1 through 0 for 5 to 320 for
                // 9.
                ScaffoldingUGUIButton b = MakeButton("InputButton" + i, inputs, (i - 5) * 80, 0);
                // Each digit label sits one level down, inside a "Button" child of its button.
                MakeLabel("Text", MakeUI("Button", b.transform).transform, 0, 0, i.ToString());
            }
            return go.GetComponent<ParentsGate>();
        }

        private static AbstractView AreYouSurePopup(Transform parent)
        {
            GameObject go = Make("AreYouSurePopup", parent, typeof(AreYouSurePopup));
            Transform panel = MakeUI("panel", MakeCanvas(go.transform)).transform;
            MakeLabel("Title", panel, 0, 100, Strings.areYouSureTitle);
            // Yes sits left and No right, 100 either side of centre.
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
            // One builder serves both web-view overlay types; naming the object after the type
            // keeps the two templates apart.
            GameObject go = Make(typeof(T).Name, parent, typeof(T));
            Transform canvas = MakeCanvas(go.transform);
            MakeUI("Loading", canvas, 0, 0, typeof(Image));
            // The web view hangs off the overlay root, beside the canvas, not inside it.
            Make("WebView", go.transform, typeof(SBWebView));
            return go.GetComponent<T>();
        }

        private static AbstractView BuyItNowOverlay(Transform parent)
        {
            GameObject go = Make("BuyItNowOverlay", parent, typeof(BuyItNowOverlay));
            // A single buy button sits centred at y -200.
            MakeButton("BuyButton", MakeCanvas(go.transform), 0, -200);
            return go.GetComponent<BuyItNowOverlay>();
        }

        /// <summary>The snowman help: a hint sprite and a finger whose clips act out each hint.</summary>
        private static GameObject SnowmanHelp()
        {
            GameObject go = Make("Snowman", null, typeof(SnowmanHelpDisplay));
            MakeSprite("Sprite", go.transform, "snowball_roll_help");
            GameObject finger = Make("FingerAnimation", go.transform, typeof(Animation), typeof(FingerAnimationEvents));
            // Turning off playAutomatically keeps the finger clips still until one is played.
            finger.GetComponent<Animation>().playAutomatically = false;
            Make("Finger", finger.transform, typeof(tk2dSprite), typeof(tk2dSpriteAnimator));
            var clips = new List<AnimationClip>();
            // Four clips, HelpRoll, HelpDecorate, HelpScarf and HelpHat, share one timeline: Press
            // at 0, Release at 1, Tap at 1.5 and AnimComplete at 2. The list keeps this order.
            foreach (string hint in new[] { "Roll", "Decorate", "Scarf", "Hat" })
            {
                clips.Add(MakeClip("Help" + hint, (0f, "Press", null), (1f, "Release", null), (1.5f, "Tap", null), (2f, "AnimComplete", null)));
            }
            // The clips are handed over directly instead of being found on the Animation
            // component.
            go.GetComponent<SnowmanHelpDisplay>()._animations = clips;
            return go;
        }

        // ----- MainApp: the title screen -----

        private static void MainApp()
        {
            GameObject title = Make("TitleView", null, typeof(TitleView), typeof(TitleAnimations), typeof(Animation));
            // The title Animation does not play on its own; its clips are given to
            // TitleAnimations, which the TitleView references.
            title.GetComponent<Animation>().playAutomatically = false;
            TitleAnimations animations = title.GetComponent<TitleAnimations>();
            title.GetComponent<TitleView>().TitleAnimation = animations;
            // Two events fire together at 2.5; the character animation events pass the clip names
            // "Wave" and "Quack" as string parameters.
            animations.Intro = MakeClip("Intro",
                (0f, "IntroStarted", null),
                (1f, "PlaySarahSpriteAnimation", "Wave"),
                (1.5f, "PlayDuckSpriteAnimation", "Quack"),
                (2.5f, "IntroComplete", null),
                (2.5f, "TitleIntroComplete", null));
            animations.Outro = MakeClip("Outro", (0f, "OutroStarted", null), (1.5f, "OutroComplete", null));

            Transform characters = Make("Characters", title.transform).transform;
            // Each title character has its animator component on the parent and its tk2d sprite
            // and animator on a child named "Sprite".
            GameObject sarah = Make("Sarah", characters, typeof(TitleCharAnimator));
            sarah.GetComponent<TitleCharAnimator>().CharacterName = "Sarah";
            Make("Sprite", sarah.transform, typeof(tk2dSprite), typeof(tk2dSpriteAnimator));
            GameObject duck = Make("Duck", characters, typeof(DuckAnimator));
            duck.GetComponent<DuckAnimator>().CharacterName = "Duck";
            Make("Sprite", duck.transform, typeof(tk2dSprite), typeof(tk2dSpriteAnimator));

            Transform canvas = MakeCanvas(title.transform);
            MakeLabel("Title", canvas, 0, 250, Strings.gameTitle);
            MakeButton("PlayButton", canvas, 0, -200);
            // The CallToActionButton sits at the origin of a Holder placed at (400, -300).
            MakeButton<CallToActionButton>("MoreGamesButton", MakeUI("Holder", canvas, 400, -300).transform, 0, 0);
        }
    
        // ----- GameScene: the snowman game in sections -----

        private static void GameScene()
        {
            GameObject cameraRig = Make("GameCamera", null);
            // This child's Camera is passed to the decorator as the carousel's input camera.
            Camera inputCamera = Make("tk2dCamera", cameraRig.transform, typeof(Camera), typeof(tk2dCamera)).GetComponent<Camera>();

            GameObject game = Make("GameView", null, typeof(GameView), typeof(Animator), typeof(GameVoiceOver));
            GameView view = game.GetComponent<GameView>();
            // Six section clips go on the game view's Animator; each ends by calling
            // SectionTransitionComplete, and GetBundle also calls ShowBuyBundleOverlay at 0.5.
            Engine.SetAnimatorClips(game.GetComponent<Animator>(),
                MakeClip("GameSectionIntro", (0f, "StartCharacters", null), (2f, "StopCharacters", null), (2.5f, "SectionTransitionComplete", null)),
                MakeClip("GameSectionDecorate", (0f, "StartCharacters", null), (0.5f, "RevealSnowman", null), (1.5f, "StopCharacters", null), (2.5f, "SectionTransitionComplete", null)),
                MakeClip("GameSectionScarf", (1f, "SectionTransitionComplete", null)),
                MakeClip("GameSectionHat", (1f, "SectionTransitionComplete", null)),
                MakeClip("GameSectionAdmire", (0f, "StartCharacters", null), (1f, "StopCharacters", null), (1.5f, "SectionTransitionComplete", null)),
                MakeClip("GameSectionGetBundle", (0.5f, "ShowBuyBundleOverlay", null), (1.5f, "SectionTransitionComplete", null)));
            VoiceOver(game.GetComponent<GameVoiceOver>());

            Transform elements = Make("GameElements", game.transform).transform;
            GameObject snowman = Make("Snowman", elements, typeof(Snowman), typeof(Animator));
            snowman.transform.localPosition = new Vector3(0, -60, 0);
            // The middle ball lands at 0.5 and the top ball at 1, each together with a PlaySplat
            // event.
            Engine.SetAnimatorClips(snowman.GetComponent<Animator>(), MakeClip("SnowmanIntro",
                (0.5f, "MidSnowballLand", null), (0.5f, "PlaySplat", null), (1f, "TopSnowballLand", null), (1f, "PlaySplat", null)));
            foreach (var ball in new[] { ("MidBall", 90f), ("TopBall", 180f) })
            {
                // Sprite names come from the lowercased object name, e.g. "snowman_midball", with
                // the balls at local y 90 and 180. Each ball gets two animated splat sprites.
                Transform t = MakeSprite(ball.Item1, snowman.transform, "snowman_" + ball.Item1.ToLower(), 0, ball.Item2).transform;
                foreach (string splat in new[] { "Splat1", "Splat2" }) MakeSprite(splat, t, "splat").gameObject.AddComponent<tk2dSpriteAnimator>();
            }
            Make("PlacedObjects", snowman.transform);
            // Scarf and hat sprites sit above the top ball at local y 130 and 230.
            MakeSprite("Scarf", snowman.transform, "", 0, 130);
            MakeSprite("Hat", snowman.transform, "", 0, 230);

            GameObject roller = Make("SnowballRoller", elements, typeof(SnowballRoller));
            Transform snowball = Make("SnowBall", roller.transform).transform;
            // The snowball is positioned in world space, at y -250.
            snowball.position = new Vector3(0, -250, 0);
            Transform holder = Make("SnowballHolder", snowball).transform;
            MakeSprite("SnowballSprite", holder, "snowball");

            // Characters stand at x -300, 300 and 400 at the fixed y of Character.
            view.Sarah = Character<GameCharacterAnimator>("Sarah", elements, -300);
            view.Duck = Character<GameCharacterAnimator>("Duck", elements, 300);
            view.Shallots = Character<ShallotsAnimator>("Shallots", elements, 400);

            Transform canvas = MakeCanvas(game.transform);
            MakeUI("FlashOverlay", canvas, 0, 0, typeof(Image));
            // The decorator gets the snowman's Animator created above.
            Decorator(canvas, inputCamera, snowman.GetComponent<Animator>());

            AdmireGameSection admire = MakeUI("AdmireSection", canvas, 0, 0, typeof(AdmireGameSection)).GetComponent<AdmireGameSection>();
            // x 612 lies beyond the canvas half-width of 512, so the photo buttons start off the
            // right edge.
            admire.PhotoButtons = MakeUI("PhotoButtons", admire.transform, 612, 0).GetComponent<RectTransform>();
            MakeButton("TakePhotoButton", admire.PhotoButtons, 0, 60);
            MakeButton("TickButton", admire.PhotoButtons, 0, -60);
            // These look up the Sprite children made by Character, so the characters must be built
            // before this point.
            admire.Sarah = view.Sarah.GetComponentInChildren<tk2dSpriteAnimator>();
            admire.Duck = view.Duck.GetComponentInChildren<tk2dSpriteAnimator>();
            admire.Shallots = view.Shallots.GetComponentInChildren<tk2dSpriteAnimator>();

            // The restart button sits in the bottom-right, at (560, -300).
            MakeButton("RestartButton", canvas, 560, -300);
        }

        /// <summary>A character whose first child is its animated sprite.</summary>
        private static T Character<T>(string name, Transform parent, float x) where T : Component
        {
            GameObject go = Make(name, parent, typeof(T));
            go.transform.localPosition = new Vector3(x, -200, 0);
            Make("Sprite", go.transform, typeof(tk2dSprite), typeof(tk2dSpriteAnimator));
            // Name, blink and encourage settings are applied only when the component is a
            // GameCharacterAnimator.
            if (go.GetComponent<T>() is GameCharacterAnimator c)
            {
                c.CharName = name;
                c.BlinkAnim = "Blink";
                c.EncourageAnims = new[] { "Cheer", "Jump" };
            }
            return go.GetComponent<T>();
        }

        /// <summary>The section voice-overs, as named in the inspector.</summary>
        private static void VoiceOver(GameVoiceOver vo)
        {
            vo.GameIntro = Sounds.vo_intro_makesnowman;
            // Packs one section's intro, outros, encouragements and idle prompts, keyed by section
            // id.
            GameVoiceOver.SectionVoiceOver Section(int id, string intro, string[] outros, string[] encouragements, string[] idles)
            {
                var s = new GameVoiceOver.SectionVoiceOver { Section = id, Intro = intro };
                s.Outros.AddRange(outros);
                s.Encouragements.AddRange(encouragements);
                s.IdlePrompts.AddRange(idles);
                return s;
            }
            vo.Sections.Add(Section(0, Sounds.vo_game_snowball1, new[] { Sounds.vo_gen_fantastic },
                new[] { Sounds.vo_dance_in_keepgoing, Sounds.vo_dance_in_almost }, new[] { Sounds.vo_game_snowball2, Sounds.vo_game_touchscreen }));
            vo.Sections.Add(Section(2, Sounds.vo_game_placeobjects, new[] { Sounds.vo_game_handsomefellow },
                new[] { Sounds.vo_gen_goodchoice, Sounds.vo_gen_wonderful }, new[] { Sounds.vo_game_dragobjects, Sounds.vo_gen_taptick1 }));
            vo.Sections.Add(Section(3, Sounds.SD_SHALLOTS_LINE_05_ChooseChooseChooseAScarf, new[] { Sounds.vo_gen_perfect },
                new[] { Sounds.vo_gen_goodchoice }, new[] { Sounds.vo_help_taptheone_alt, Sounds.vo_gen_taptick2 }));
            vo.Sections.Add(Section(4, Sounds.SD_SHALLOTS_LINE_07_ChooseChooseChooseAHat, new[] { Sounds.sarah_game_likethathat },
                new[] { Sounds.vo_gen_excellent }, new[] { Sounds.vo_help_taptheone_alt }));
            // The photo section gets an empty encouragement list.
            vo.Sections.Add(Section(5, Sounds.vo_gen_takeapicture, new[] { Sounds.vo_gen_celebrate1 },
                new string[0], new[] { Sounds.vo_help_tapcamera, Sounds.vo_game_photo }));
        }

        /// <summary>
        /// The decorator: its layer for placed items, hit points and the carousel, which rests along
        /// the bottom of the screen and starts one height below it.
        /// </summary>
        private static void Decorator(Transform canvas, Camera inputCamera, Animator snowmanAnimator)
        {
            GameObject go = MakeUI("SnowmanDecorator", canvas, 0, 0, typeof(SnowmanDecorator));
            SnowmanDecorator decorator = go.GetComponent<SnowmanDecorator>();
            decorator.SnowmanAnimator = snowmanAnimator;
            Transform layer = Make("DecorationLayer", go.transform).transform;
            Make("PlacedObjects", layer);
            Transform hitPoints = Make("HitPoints", layer).transform;
            // y = i * 90 - 150 puts the three hit points at -60, 30 and 120.
            for (int i = 1; i <= 3; i++) Make("HitPoint" + i, hitPoints).transform.localPosition = new Vector3(0, i * 90 - 150, 0);

            Transform holder = MakeUI("Carousel", go.transform).transform;
            // The carousel rect is 1024 by 100, the width of the canvas, at y -100 within its
            // holder.
            GameObject carouselGo = MakeUI("Carousel", holder, 0, -100, typeof(SB_BaseCarousel));
            carouselGo.GetComponent<RectTransform>().sizeDelta = new Vector2(1024, 100);
            SB_BaseCarousel carousel = carouselGo.GetComponent<SB_BaseCarousel>();
            carousel.InputCamera = inputCamera;
            // Fresh offset and scroll-limit objects keep their default values.
            carousel.carouselOffsets = new CarouselOffsets();
            carousel.scrollLimits = new ScrollLimits();
            Make("Content", carouselGo.transform);
            GameObject background = Make("CarouselBackground", carouselGo.transform, typeof(tk2dSlicedSprite));
            // Background and bounds both sit at y -334; the bounds object is scaled to 1024 by 100
            // to match the background's dimensions.
            background.transform.localPosition = new Vector3(0, -334, 0);
            background.GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(1024, 100);
            background.GetComponent<tk2dSlicedSprite>().SetSprite("carousel_background");
            GameObject bounds = Make("CarouselBounds", carouselGo.transform);
            bounds.transform.localPosition = new Vector3(0, -334, 0);
            bounds.transform.localScale = new Vector3(1024, 100, 1);
            ScaffoldingUGUIButton tick = MakeButton("CarouselTickButton", carouselGo.transform, 470, -334);
            // The tick button gets an Animator whose only clip, "Idle", carries no events.
            Engine.SetAnimatorClips(tick.gameObject.AddComponent<Animator>(), MakeClip("Idle"));

            foreach (string name in new[] { "CarouselItem", "DragItem" })
            {
                // Two item templates, CarouselItem and DragItem, sit at y -1000 below the canvas,
                // each with an SB_CarouselDataItem.
                GameObject item = MakeSprite(name, holder, "", 0, -1000).gameObject;
                item.AddComponent<SB_CarouselDataItem>();
            }
        }
    
        // ----- ParentsArea: the banner, its button layouts, the info pages and help -----

        private static void ParentsArea()
        {
            GameObject area = Make("ParentsArea", null, typeof(ParentsArea));
            Transform uiCanvas = MakeCanvas(area.transform);
            // The first canvas is renamed UICanvas and holds only the loading image; the second
            // holds the back button, layouts and help.
            uiCanvas.name = "UICanvas";
            MakeUI("Loading", uiCanvas, 0, 0, typeof(Image));
            Transform canvas = MakeCanvas(area.transform);
            MakeButton("BackButton", canvas, -460, 330);
            var layouts = new[]
            {
                ("MainButtonLayout", new[] { "MoreAppsButton", "InfoButton", "RateButton", "HelpButton", "ResetButton" }),
                ("InfoButtonLayout", new[] { "TermsButton", "PrivacyButton", "ContactButton", "PermissionsButton" }),
                ("AreYouSureLayout", new[] { "YesButton", "NoButton" })
            };
            foreach (var layout in layouts)
            {
                // All three layouts share one holder position at y -250.
                Transform holder = MakeUI(layout.Item1, canvas, 0, -250).transform;
                // x = (i - (n - 1) / 2) * 180 centres each row: five buttons land at -360, -180,
                // 0, 180, 360, and two at -90 and 90.
                for (int i = 0; i < layout.Item2.Length; i++) MakeButton(layout.Item2[i], holder, (i - (layout.Item2.Length - 1) / 2f) * 180, 0);
            }
            MakeUI("Help", canvas, 0, 0, typeof(ParentsAreaHelp));
        }
    
        // ----- PhotoGallery: a photo frame template, the title, the dim overlay and location buttons -----

        private static void PhotoGallery()
        {
            GameObject gallery = Make("PhotoGallery", null, typeof(PhotoGallery));
            // The gallery's Offset is (10, 10).
            gallery.GetComponent<PhotoGallery>().Offset = new Vector2(10, 10);
            Transform canvas = MakeCanvas(gallery.transform);
            // The photo holder is a ScreenshotButton at the canvas centre, with a sliced
            // "photo_frame" sprite child.
            GameObject holder = MakeButton<ScreenshotButton>("PhotoHolder", canvas, 0, 0).gameObject;
            Make("Sprite", holder.transform, typeof(tk2dSlicedSprite)).GetComponent<tk2dSlicedSprite>().SetSprite("photo_frame");
            MakeLabel("Title", canvas, 0, 330);
            MakeUI("Overlay", canvas, 0, 0, typeof(Image));
            // Next and Back sit on the right and left edges at x ±460.
            MakeButton("NextButton", canvas, 460, 0);
            MakeButton("BackButton", canvas, -460, 0);
        }
    }
}
