/*
 * Exercises the game's saving, sound channels, data loading and many small scene components inside
 * a running game that is stepped frame by frame through Engine and Game. Most tests first bring
 * the game to the title, or start it and run a few frames so Services exist, then build components
 * with Place. Place adds a component to an inactive object, applies inspector-like values and only
 * then activates it, so Awake and OnEnable see those values. Watch samples an animator once per
 * simulated frame and records each clip change, and the animation tests compare those records with
 * expected orders. The culture test puts the previous culture back once it is done.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;
using ValnoNor;
using ValnoNor.Cam;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Saving, the sound channels' rules, the game data and the scene components, placed by the test
    /// where the player's scenes do not hold them, as Unity's editor would.
    /// </summary>
    public class ComponentTests
    {
        /// <summary>
        /// A fully opaque pure red, chosen so a colour that was really applied cannot match a
        /// default white.
        /// </summary>
        private static readonly Color Red = new Color(1, 0, 0, 1);

        /// <summary>An object built inactive, given its inspector values, then woken.</summary>
        private static T Place<T>(string name, System.Action<T> inspector = null, params System.Type[] others) where T : Component
        {
            var go = new GameObject(name);
            // Unity delays Awake and OnEnable on an inactive object until it is activated, so
            // deactivating first lets the inspector callback set fields before the component's
            // start-up code reads them.
            go.SetActive(false);
            // The extra components are added before T, so lookups that T makes for them while
            // starting up already find them.
            foreach (System.Type t in others) go.AddComponent(t);
            T c = go.AddComponent<T>();
            // With no callback the component keeps its field defaults.
            inspector?.Invoke(c);
            go.SetActive(true);
            return c;
        }

        private static string Clip(Component c)
        {
            tk2dSpriteAnimator anim = c.GetComponentInChildren<tk2dSpriteAnimator>();
            // Yields null while the first tk2d animator under the component is idle, so a test can
            // tell "nothing playing" apart from any clip name.
            return anim.Playing ? anim.CurrentClip.name : null;
        }

        /// <summary>The clips an animator starts over the time, in order.</summary>
        private static List<string> Watch(tk2dSpriteAnimator anim, float seconds)
        {
            var seen = new List<string>();
            tk2dSpriteAnimationClip last = anim.CurrentClip;
            // Treats 60 frames as one second, so 3.5 seconds samples 210 frames.
            for (int i = 0; i < seconds * 60; i++)
            {
                Engine.RunFrames(1);
                // Only a change of clip object is recorded: the clip current at the start is never
                // listed, and a replay of the same clip adds nothing.
                if (anim.CurrentClip != last) seen.Add(anim.CurrentClip.name);
                last = anim.CurrentClip;
            }
            return seen;
        }

        [Fact]
        public void AnyProfileTypeIsSavedAndReadBackAndAResetKeepsItsMarkedField()
        {
            // Starting the game and running three frames gives the save service time to exist
            // before it is used.
            Game.Start();
            Engine.RunFrames(3);
            var profile = new WLAPlayerProfile
            {
                Name = "Ann", ProfileAvatarPath = "a.png", FirstTimeRun = 2, UnlockLevel = 3, TutorialStep = 4,
                UnlockedAnimals = new List<AnimalType> { AnimalType.Cat, AnimalType.Frog },
                AnimalHappiness = new List<string> { "high", "low" }, AnimalNeeds = new List<string>(), AnimalsInLocation = new List<string> { "park" }
            };
            // The profile leaves ProfileID at its default, and the test reads it back from slot 0.
            Services.Save.Save(profile);

            WLAPlayerProfile loaded = Services.Save.LoadUserProfile<WLAPlayerProfile>(0);
            Assert.Equal(new[] { AnimalType.Cat, AnimalType.Frog }, loaded.UnlockedAnimals);
            Assert.Equal(new[] { "high", "low" }, loaded.AnimalHappiness);
            Assert.Empty(loaded.AnimalNeeds);
            Assert.Equal(("Ann", 2, 3, 4), (loaded.Name, loaded.FirstTimeRun, loaded.UnlockLevel, loaded.TutorialStep));
            // Loading a profile also makes that exact instance the active one.
            Assert.Same(loaded, Services.Save.GetActiveProfile<WLAPlayerProfile>());

            // The reset works on the live active instance: the assertions expect FirstTimeRun to
            // keep 2 while Name and UnlockedAnimals become null.
            Services.Save.ResetActiveProfile();
            Assert.Equal(2, loaded.FirstTimeRun);
            Assert.Null(loaded.Name);
            Assert.Null(loaded.UnlockedAnimals);
            // Reloading from disk shows that the reset was also written out: UnlockLevel is 0 and
            // the kept FirstTimeRun is still 2.
            WLAPlayerProfile reset = Services.Save.LoadUserProfile<WLAPlayerProfile>(0);
            Assert.Equal((0, 2), (reset.UnlockLevel, reset.FirstTimeRun));

            // The folder for slot 1 is created before that slot's first save.
            Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "user", "userprofile1"));
            Services.Save.Save(new WLAPlayerProfile { ProfileID = 1, Name = "Bob", FirstTimeRun = 5 });
            Services.Save.Save(profile);
            // Loading slot 1 makes it active, so the reset that follows should touch only that
            // slot's profile.
            Services.Save.LoadUserProfile<WLAPlayerProfile>(1);
            Services.Save.ResetActiveProfile();
            // Slot 0 still holds its name, so resetting one slot leaves the other's file alone.
            Assert.Equal("Ann", Services.Save.LoadUserProfile<WLAPlayerProfile>(0).Name);
            reset = Services.Save.LoadUserProfile<WLAPlayerProfile>(1);
            // After the reset and a reload, slot 1 has an empty name rather than null and keeps
            // its FirstTimeRun of 5.
            Assert.Equal(("", 5), (reset.Name, reset.FirstTimeRun));

            // With no screenshots for the location the count is -1.
            Assert.Equal(-1, Services.Save.GetTotalScreenshots("LocationBeach"));
            Services.Save.SaveScreenshot(new Texture2D(4, 4).EncodeToPNG(), "LocationBeach", 0);
            Services.Save.SaveScreenshot(new Texture2D(4, 4).EncodeToPNG(), "LocationBeach", 1);
            // After slots 0 and 1 are written the expected value is 1, one less than the number of
            // files, in step with -1 for none.
            Assert.Equal(1, Services.Save.GetTotalScreenshots("LocationBeach"));
        }

        /// <summary>A profile with the field kinds the game's own profiles lack.</summary>
        private class PetProfile : PlayerProfile
        {
            /// <summary>
            /// An enum field, a float, and lists of floats and strings, so each kind must survive
            /// the round trip through the save format.
            /// </summary>
            public AnimalType Favourite;
            public float Weight;
            public List<float> Meals;
            public List<string> Notes;
        }

        [Fact]
        public void ProfilesKeepTheirTextNumbersAndEnumsUnderAnyCulture()
        {
            Game.Start();
            Engine.RunFrames(3);
            System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
            // The German culture writes decimals with a comma, so a float saved or parsed with the
            // current culture would change 1.5 on the way back.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                // The name holds an ampersand and angle brackets, and the notes hold a comma, a
                // trailing backslash and plain text, characters that markup or separated-list text
                // could alter.
                Services.Save.Save(new PetProfile
                {
                    Name = "Tom & <Jerry>", Favourite = AnimalType.Frog, Weight = 1.5f,
                    Meals = new List<float> { 0.5f, 2f }, Notes = new List<string> { "fish, rice", @"C:\pets\", "plain" }
                });
                PetProfile loaded = Services.Save.LoadUserProfile<PetProfile>(0);

                Assert.Equal(("Tom & <Jerry>", AnimalType.Frog, 1.5f), (loaded.Name, loaded.Favourite, loaded.Weight));
                Assert.Equal(new[] { 0.5f, 2f }, loaded.Meals);
                Assert.Equal(new[] { "fish, rice", @"C:\pets\", "plain" }, loaded.Notes);
            }
            finally
            {
                // Restoring the culture in finally keeps a failed assertion from leaving later
                // tests under the German culture.
                System.Globalization.CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void GameDataReadsItemsFromXmlAndAResetClearsTheProfile()
        {
            Game.Start();
            Engine.RunFrames(3);
            var doc = new XmlDocument();
            // Two item elements are expected to yield two configs, and the second sets only
            // fx_map_combine.
            doc.LoadXml("<config><game><item><foodDropChance>0.5</foodDropChance><maxFoodInternal>7</maxFoodInternal></item>" +
                        "<item><fx_map_combine>sparkle</fx_map_combine></item></game></config>");
            var configs = new List<ValnoNor.Config>();
            System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");

            // Parsing runs under the German culture, so the expected 0.5 shows that the decimal
            // point in the XML is read the same way under any culture.
            GameService.Data.LoadFromXML(doc.GetElementsByTagName("game"), configs);
            System.Globalization.CultureInfo.CurrentCulture = culture;

            Assert.Equal(2, configs.Count);
            Assert.Equal((0.5f, 7), (configs[0].foodDropChance, configs[0].maxFoodInternal));
            Assert.Equal("sparkle", configs[1].fx_map_combine);
            Assert.NotNull(GameService.Data.Config());

            // The name is set on the active profile so that the data reset has something visible
            // to clear.
            Services.Save.GetActiveProfile<PlayerProfile>().Name = "Ann";
            GameService.Data.ResetData();
            Assert.Null(Services.Save.GetActiveProfile<PlayerProfile>().Name);
            // The reset is also expected to log a tracking event.
            Assert.True(Game.Logged("[Tracking] GameReset"));
        }

        [Fact]
        public void ChannelsUseAFreeSourcePlayOnceStopOthersAndSetTheMixerVolume()
        {
            Game.ToTitle();
            AudioChannel sfx = Services.Sound.SFXChannel;
            // All sources are stopped and a frame is run, so every source on the channel begins
            // free.
            sfx.StopAll();
            Engine.RunFrames(1);

            AudioSource splat = sfx.Play(Sounds.SndSplat);
            // A second clip started while the first is playing is expected to get a different free
            // source.
            AudioSource click = sfx.Play(Sounds.SndClick);
            Assert.NotSame(splat, click);
            // PlayOnce must not start a second copy of a clip that is already playing, so exactly
            // one playing source holds it.
            sfx.PlayOnce(Sounds.SndSplat);
            Assert.Equal(1, Object.FindObjectsOfType<AudioSource>().Count(a => a.isPlaying && a.clip.name == "SndSplat"));
            Assert.True(sfx.IsPlaying(Sounds.SndClick));

            // Only the named clip keeps playing; the click source stops.
            sfx.StopAllExcept(Sounds.SndSplat);
            Assert.False(click.isPlaying);
            Assert.True(splat.isPlaying);

            // Either of the two listed clips may be chosen, so the assertion accepts both.
            sfx.PlayRandom(1f, false, 0f, Sounds.SndWipe, Sounds.SndStick);
            Assert.True(sfx.IsPlaying(Sounds.SndWipe) || sfx.IsPlaying(Sounds.SndStick));

            // Each channel has its own mixer value: the SFX channel reads back -60 for this
            // setting while the voice channel stays at 0.
            sfx.SetVolume(0.25f);
            Assert.Equal(-60f, sfx.GetVolume(), 2);
            Assert.Equal(0f, Services.Sound.VOChannel.GetVolume(), 2);

            AudioChannel vo = Services.Sound.VOChannel;
            vo.StopAll();
            // The 1.1-second wait lets the stopped voice channel settle before the queue is built.
            Engine.RunSeconds(1.1f);
            vo.PlayQueued(Sounds.vo_gen_happy);
            vo.PlayQueued(Sounds.vo_gen_merry);
            vo.PlayQueued(Sounds.vo_gen_well);
            // Removing the middle line from the queue means the third line follows the first, as
            // the later assertion expects.
            vo.RemoveFromQueue(Sounds.vo_gen_merry);
            Engine.RunSeconds(1.1f);
            Assert.True(vo.IsPlaying(Sounds.vo_gen_well));
        }

        /// <summary>A behaviour that leaves the game's update list from its own update.</summary>
        private class OneShot : ScaryBehaviour
        {
            /// <summary>
            /// Counts the update calls, so the test can see that removal takes effect after the
            /// first one.
            /// </summary>
            public int Updates;

            public override void UpdateLoop()
            {
                Updates++;
                // Leaves the update list while the state service is still in the middle of its
                // update loop.
                Services.State.RemoveBheaviour(this);
            }
        }

        [Fact]
        public void ABehaviourMayLeaveTheUpdateListFromItsOwnUpdate()
        {
            Game.ToTitle();
            OneShot shot = Place<OneShot>("OneShot");
            // Half a second gives many frames, and exactly one update with no engine errors shows
            // that the removal neither threw nor let the behaviour run again.
            Engine.RunSeconds(0.5f);

            Assert.Equal(1, shot.Updates);
            Assert.Empty(Engine.Errors);
        }

        /// <summary>A plain help of two hints, the second without a finger clip.</summary>
        private class TwoHintHelp : HelpDisplay
        {
            public override void Setup()
            {
                // The base setup runs first, so the two hint lists set after it replace whatever
                // the base assigned.
                base.Setup();
                _sprites = new List<string> { "hint_one", "hint_two" };
                _voiceOver = new List<string> { Sounds.vo_gen_happy, Sounds.vo_gen_merry };
            }
        }

        [Fact]
        public void AHelpCyclesItsHintsWhenALineHasNoFingerClip()
        {
            Game.ToTitle();
            // Only one finger clip is given for two hints, so the second hint has none.
            TwoHintHelp help = Place<TwoHintHelp>("TwoHints", h => h._animations = new List<AnimationClip> { new AnimationClip { name = "Point" } });
            new GameObject("Sprite", typeof(tk2dSprite)).transform.SetParent(help.transform, false);
            new GameObject("FingerAnimation", typeof(Animation)).transform.SetParent(help.transform, false);
            // Setup is called explicitly once the Sprite and FingerAnimation children exist under
            // the help object.
            help.Setup();
            help.Show();

            // The second hint's voice line must start, then the first one's again, showing that
            // the hints wrap around.
            Assert.True(Game.RunUntil(() => Services.Sound.VOChannel.IsPlaying(Sounds.vo_gen_merry), 3f));
            Assert.True(Game.RunUntil(() => Services.Sound.VOChannel.IsPlaying(Sounds.vo_gen_happy), 3f));
            // Once back on the first hint the sprite is expected to show hint_one again.
            Assert.Equal("hint_one", help.GetComponentInChildren<tk2dSprite>().CurrentSprite.name);
        }

        [Fact]
        public void AVoiceChannelKeepsItsClipWhilePausedAndQueuedLinesWaitForTheirTurn()
        {
            Game.ToTitle();
            AudioChannel vo = Services.Sound.VOChannel;
            vo.StopAll();
            Engine.RunSeconds(0.1f);
            // Counts completion events, so a pause can be checked not to count as finishing the
            // clip.
            int completed = 0;
            vo.OnAudioComplete += v => completed++;

            AudioSource source = vo.Play(Sounds.vo_gen_happy);
            Engine.RunSeconds(0.3f);
            // Playing a clip that is already playing is expected to return the same source without
            // restarting it, so its time stays near the 0.3 seconds already run.
            Assert.Same(source, vo.Play(Sounds.vo_gen_happy));
            Assert.InRange(source.time, 0.25f, 0.35f);

            // While paused the clip still counts as playing and no completion fires, even after a
            // second has passed.
            vo.PauseAudio();
            Engine.RunSeconds(1f);
            Assert.True(vo.IsPlaying(Sounds.vo_gen_happy));
            Assert.Equal(0, completed);
            vo.ResumeAudio();
            Engine.RunFrames(1);
            // Resuming continues on the same source.
            Assert.True(source.isPlaying);

            vo.StopAll();
            Engine.RunSeconds(0.1f);
            // The two lines are queued while the whole game is paused, and they must wait until it
            // resumes.
            Services.State.PauseGame(true);
            vo.PlayQueued(Sounds.vo_gen_merry);
            vo.PlayQueued(Sounds.vo_gen_well);
            Engine.RunSeconds(0.2f);
            Services.State.PauseGame(false);
            Engine.RunFrames(2);
            // Two frames after the game resumes the first queued line is playing, and about a
            // second later the second one is.
            Assert.True(vo.IsPlaying(Sounds.vo_gen_merry));
            Engine.RunSeconds(1.1f);
            Assert.True(vo.IsPlaying(Sounds.vo_gen_well));
        }

        [Fact]
        public void BlinksAndIdlesPlayAfterTheirDelayOnlyWhileNothingElsePlaysOrTheGameIsPaused()
        {
            Game.ToTitle();
            // An animator with no clip of its own, which the blink component watches.
            tk2dSpriteAnimator watched = Place<tk2dSpriteAnimator>("Watched");
            BlinkAnimation blink = Place<BlinkAnimation>("Blinker", b =>
            {
                b.AnimationsToPlay = new List<string> { "Eyes/Blink1", "Eyes/Blink2" };
                // Equal bounds give a fixed one-second delay, so the timings below are exact.
                b.MinRange = b.MaxRange = 1f;
                b.AnimatorToWatch = watched;
            }, typeof(tk2dSpriteAnimator));
            PlayRandomIdleAnimation idle = Place<PlayRandomIdleAnimation>("Idler", b =>
            {
                b.AnimationsToPlay = new List<string> { "Body/Idle" };
                b.MinRange = b.MaxRange = 1f;
            }, typeof(tk2dSpriteAnimator));

            // The assertions follow the timers: nothing after the paused second, nothing 0.55
            // seconds after resuming, and then the idle clip 0.1 seconds after the watched
            // animator starts Busy, with no blink playing.
            Engine.RunSeconds(0.5f);
            Services.State.PauseGame(true);
            Engine.RunSeconds(1f);
            Assert.Null(Clip(idle));
            Services.State.PauseGame(false);
            Engine.RunSeconds(0.55f);
            Assert.Null(Clip(idle));
            watched.Play("Busy");
            Engine.RunSeconds(0.1f);
            Assert.Equal("Body/Idle", Clip(idle));
            Assert.False(blink.IsPlaying());

            // Watching for 3.5 seconds with a one-second delay is expected to give exactly three
            // blinks.
            List<string> blinks = Watch(blink.GetComponent<tk2dSpriteAnimator>(), 3.5f);
            Assert.Equal(3, blinks.Count);
            // Each blink is compared with the next one, so the same clip never plays twice in a
            // row.
            Assert.True(blinks.Zip(blinks.Skip(1), (a, b) => a != b).All(d => d));
            // ForceStop leaves the blink not playing.
            blink.ForceStop();
            Assert.False(blink.IsPlaying());
        }

        [Fact]
        public void TheTitleCharactersIdleInTurnAndTheDuckQuacksWithItsSecondIdle()
        {
            Game.ToTitle();
            var quacks = new List<string>();
            // Records every clip that starts on the SFX channel, so the quack sound can be found
            // among them.
            Services.Sound.SFXChannel.OnAudioStarted += vo => quacks.Add(vo.ClipName);

            List<string> sarah = Watch(Game.Find<TitleCharAnimator>("Sarah").GetComponentInChildren<tk2dSpriteAnimator>(), 9f);

            // Nine seconds is expected to give between two and five idles.
            Assert.InRange(sarah.Count, 2, 5);
            // The number after the idle prefix gives the starting index, for example 2 from a clip
            // ending in 2.
            int first = int.Parse(sarah[0].Substring("Sarah/Idle".Length));
            // The idles must cycle 1, 2, 3 and back to 1 from any start: with first = 2, i = 0
            // gives (1 % 3) + 1 = 2, i = 1 gives 3, and i = 2 gives (3 % 3) + 1 = 1.
            Assert.Equal(Enumerable.Range(0, sarah.Count).Select(i => "Sarah/Idle" + ((first - 1 + i) % 3 + 1)), sarah);
            Assert.Contains(Sounds.SndQuack1, quacks);
        }

        [Fact]
        public void GameCharactersBlinkWhenIdleCheerInTurnQuackAndShallotsJumpsToItsLines()
        {
            GameSceneTests.ToRolling();
            GameCharacterAnimator duck = Game.Find<GameCharacterAnimator>("Duck");
            tk2dSpriteAnimator duckSprite = duck.GetComponentInChildren<tk2dSpriteAnimator>();

            // Over twelve seconds only the two idles and the blink may appear.
            List<string> idles = Watch(duckSprite, 12f);
            Assert.NotEmpty(idles);
            Assert.All(idles, c => Assert.Contains(c, new[] { "Duck/Idle1", "Duck/Idle2", "Duck/Blink" }));

            // Encouragement alternates between two clips: the second call differs from the first,
            // and the third matches the first again.
            duck.PlayEncourageAnim();
            string first = duckSprite.CurrentClip.name;
            duck.PlayEncourageAnim();
            Assert.NotEqual(first, duckSprite.CurrentClip.name);
            duck.PlayEncourageAnim();
            Assert.Equal(first, duckSprite.CurrentClip.name);

            // Playing the Quack sprite clip is expected to start the matching quack sound within
            // one frame.
            duck.PlaySpriteAnim("Quack");
            Engine.RunFrames(1);
            Assert.True(Services.Sound.SFXChannel.IsPlaying(Sounds.SndQuack2));

            ShallotsAnimator shallots = Game.Find<ShallotsAnimator>("Shallots");
            int started = 0, ended = 0;
            shallots.OnShallotVOStarted += () => started++;
            shallots.OnShallotVOComplete += () => ended++;
            // Any voice line starting on the channel makes Shallots jump, and its start and
            // complete events each fire once over the next 1.2 seconds.
            Services.Sound.VOChannel.Play(Sounds.SD_SHALLOTS_LINE_01_HelloHelloHelloSnowman);
            Engine.RunFrames(2);
            Assert.Equal("Shallots/Jump", Clip(shallots));
            Engine.RunSeconds(1.2f);
            Assert.Equal((1, 1), (started, ended));
        }

        [Fact]
        public void SpriteHelpersColourPickABugbieAndOrderSpritesByTheirPlaceInTheHierarchy()
        {
            Game.ToTitle();
            AnimateTk2dColor colour = Place<AnimateTk2dColor>("Tint", c => c.Col = Red, typeof(tk2dSprite));
            // The colour is expected on the sprite after one frame.
            Engine.RunFrames(1);
            Assert.Equal(Red, colour.GetComponent<tk2dSprite>().color);

            tk2dSprite bugbie = Place<SetRandomBugbie>("Bugbie", null, typeof(tk2dSprite)).GetComponent<tk2dSprite>();
            Engine.RunFrames(1);
            // The chosen sprite must be one of six numbered names.
            Assert.Matches("^bugbies_0[1-6]$", bugbie.CurrentSprite.name);

            var shelf = new GameObject("Shelf");
            var rows = new List<SetOrderFromHeirarchy>();
            // Three rows under one parent, each with two child sprites, so the order can be
            // derived from each row's sibling index.
            for (int i = 0; i < 3; i++)
            {
                SetOrderFromHeirarchy row = Place<SetOrderFromHeirarchy>("Row" + i);
                row.transform.SetParent(shelf.transform);
                new GameObject("Body", typeof(tk2dSprite)).transform.SetParent(row.transform);
                new GameObject("Need", typeof(tk2dSprite)).transform.SetParent(row.transform);
                rows.Add(row);
            }
            Engine.RunFrames(1);
            // The row at index 2 is expected to get orders 4 and 5 and a local z of -4.
            Assert.Equal(new[] { 4, 5 }, rows[2].GetComponentsInChildren<tk2dSprite>().Select(s => s.SortingOrder));
            Assert.Equal(-4f, rows[2].transform.localPosition.z);

            // Moving row 0 to the top and row 2 to the back leaves the first sprites of the three
            // rows at 4, 2 and 0.
            rows[0].BringToTop();
            rows[2].SendToBack();
            Engine.RunFrames(1);
            Assert.Equal(new[] { 4, 2, 0 }, rows.Select(r => r.GetComponentInChildren<tk2dSprite>().SortingOrder));
        }

        [Fact]
        public void CamerasZoomForTheScreenAttachToTheGameCameraAndCarryTheSnowAlong()
        {
            // The screen size is set before the title loads, so the cameras start up with it.
            Game.ToTitle(() => { Engine.ScreenWidth = 1366; Engine.ScreenHeight = 768; });
            SB_GameCamera zoom = Place<SB_GameCamera>("ZoomCamera", null, typeof(Camera), typeof(tk2dCamera));
            // The zoom flag is set after the camera is placed, and the following frame applies it.
            zoom.UseZoom = true;
            Engine.RunFrames(1);
            // Each setting is expected to give its own exact pair of zoom factor and orthographic
            // size.
            Assert.Equal((0.8f, 200f), (zoom.GetComponent<tk2dCamera>().ZoomFactor, zoom.GetComponent<Camera>().orthographicSize));
            zoom.UseZoom = false;
            Engine.RunFrames(1);
            Assert.Equal((0.84f, 191f), (zoom.GetComponent<tk2dCamera>().ZoomFactor, zoom.GetComponent<Camera>().orthographicSize));

            Camera gui = Place<GUILayerCamera>("GuiCamera", null, typeof(Camera)).GetComponent<Camera>();
            Engine.RunFrames(1);
            // The GUI layer camera is expected to switch its camera off.
            Assert.False(gui.enabled);

            AttachCameraToAnchor anchor = Place<AttachCameraToAnchor>("Anchor");
            // The anchor is kept across scene loads, so it can attach once the game scene brings
            // the game camera.
            Object.DontDestroyOnLoad(anchor.gameObject);
            Engine.RunFrames(1);
            // On the title there is no game camera yet, and the anchor logs that it cannot find
            // one.
            Assert.True(Game.Logged("Cannot find GameCamera/tk2dCamera in the scene."));
            Engine.Press("PlayButton");
            Assert.True(Game.RunUntil(() => Game.Find<GameView>("GameView") != null, 10f));
            // After the game scene loads, the anchor's camera is the scene's game camera.
            Assert.Same(GameObject.Find("GameCamera/tk2dCamera").GetComponent<Camera>(), anchor.GetComponent<tk2dCameraAnchor>().AnchorCamera);

            LocationParticleSnow snow = Place<LocationParticleSnow>("Snow", null, typeof(ParticleSystem));
            Engine.RunSeconds(0.2f);
            // The main camera is moved, and the snow's x is expected to hold the same value both
            // then and a second later.
            Camera.main.transform.position = new Vector3(30, 0, 0);
            Engine.RunFrames(1);
            Assert.Equal(136.6f, snow.transform.position.x, 1);
            Engine.RunSeconds(1f);
            Assert.Equal(136.6f, snow.transform.position.x, 1);
            Services.State.PauseGame(true);
            // Pausing the game pauses the particle system, and resuming plays it again.
            Assert.True(snow.GetComponent<ParticleSystem>().isPaused);
            Services.State.PauseGame(false);
            Assert.True(snow.GetComponent<ParticleSystem>().isPlaying);
        }

        [Fact]
        public void ScreenPiecesShowTheBuildScaleTheCanvasAnswerAGuiButtonAndDressForDecember()
        {
            Game.ToTitle();
            // In the editor the build label shows a fixed editor text.
            Assert.Equal("#_EDITOR_", Place<BuildNumber>("Build", null, typeof(Text)).GetComponent<Text>().text);
            Assert.Equal(1.125f, Place<ScaleCanvasToAspectRatio>("Scaler", null, typeof(CanvasScaler)).GetComponent<CanvasScaler>().scaleFactor, 3);

            int clicks = 0;
            // A 100 by 50 button whose callback counts clicks; of the two taps, only the first is
            // expected to hit it.
            GUIButton button = Place<GUIButton>("GuiButton", b => { b.ButtonTexture = new Texture2D(100, 50); b.ButtonCallback = () => clicks++; });
            Engine.PointerDown(50, 740);
            Engine.PointerUp(50, 740);
            Engine.PointerDown(50, 600);
            Engine.PointerUp(50, 600);
            Assert.Equal(1, clicks);

            // The expected outcome is taken from the current month, so the test holds in every
            // month.
            bool december = System.DateTime.Now.Month == 12;
            Text text = Place<Text>("Greeting");
            // One component colours a text and the other two remove themselves depending on the
            // month, each set up in its own object.
            Place<ChristmasComponent>("Dresser", c => { c.SetColour = true; c.ChristmasColour = Red; c.TextToColour = text; });
            Place<ChristmasComponent>("OnlyInDecember", c => c.DestroyIfNotChristmas = true);
            Place<ChristmasComponent>("NotInDecember", c => c.DestroyIfChristmas = true);
            Engine.RunFrames(1);
            Assert.Equal(december ? Red : Color.white, text.color);
            Assert.Equal(december, GameObject.Find("OnlyInDecember") != null);
            Assert.Equal(!december, GameObject.Find("NotInDecember") != null);
        }

        [Fact]
        public void KeptObjectsSurviveLoadsOnceAndTheDebugLogStaysOnlyInDebugBuilds()
        {
            Game.ToTitle();
            // The kept camera object is placed on the title, and afterwards exactly one camera
            // with that name must remain.
            Place<DontDestroyOnLoad>("MainCamera");
            Place<DontDestroyOnLoad>("Keeper");
            Place<DebugLog>("ReleaseLog");
            Engine.RunFrames(1);
            Assert.Single(Object.FindObjectsOfType<Camera>(), c => c.name == "MainCamera");
            // Outside a debug build the log object is gone after a frame.
            Assert.Null(GameObject.Find("ReleaseLog"));

            // In a debug build two logs are placed, and only one is left after the next scene
            // loads.
            Engine.DebugBuild = true;
            Place<DebugLog>("DebugLog");
            Place<DebugLog>("DebugLog");
            Engine.RunFrames(1);
            Engine.Press("PlayButton");
            Assert.True(Game.RunUntil(() => Game.Find<GameView>("GameView") != null, 10f));
            // The kept object is still there after the move to the game scene.
            Assert.NotNull(GameObject.Find("Keeper"));
            Assert.Single(Object.FindObjectsOfType<DebugLog>());
        }
    }
}
