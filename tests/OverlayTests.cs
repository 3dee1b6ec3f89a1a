/*
 * Checks the UI bar over each view and the overlays it opens: pause, help, the parents gate and
 * the leave confirmation. Also checks the Escape key and back history, what happens when the app
 * goes to the background or quits, and the mute, pause and queue behaviour of the sound channels.
 * Tests reach the game through GameSceneTests.ToRolling and read state from Services and from the
 * names of active views. Bar and Overlays rely on Unity's lookups skipping inactive objects, so a
 * hidden button or closed overlay drops out of their lists.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Scaffolding;
using UnityEngine;
using UnityEngine.UI;
using ValnoNor;
using Xunit;

namespace Tests
{
    /// <summary>The UI bar and the overlays it opens, Escape, the background pause and the sound channels.</summary>
    public class OverlayTests
    {
        private static string[] Bar()
        {
            // GetComponentsInChildren without includeInactive leaves out inactive buttons, so only
            // the bar buttons being shown are listed.
            return Services.View.GetOverlay<UIOverlay>().GetComponentsInChildren<Button>().Select(b => b.name).ToArray();
        }

        private static Transform Ball { get { return Game.Find<Transform>("SnowBall"); } }

        private static string[] Overlays()
        {
            // Lists only active views parented under a ViewManager, which are the overlays.
            return Object.FindObjectsOfType<AbstractView>().Where(v => v.GetComponentInParent<ViewManager>() != null).Select(v => v.name).ToArray();
        }

        [Fact]
        public void EachViewShowsOnlyItsOwnBarButtonsAndOnlyMuteMovesToTheParentsSlot()
        {
            // Three frames after start, before the title is up, the bar shows no buttons.
            Game.Start();
            Engine.RunFrames(3);
            Assert.Empty(Bar());

            GameSceneTests.ToRolling();
            Assert.Equal(new[] { "PauseButton", "BackButton" }, Bar());

            UIOverlay bar = Services.View.GetOverlay<UIOverlay>();
            // With only mute, the music button sits at x 460, the slot the test name calls the
            // parents slot. With the six flags below, it returns to x 360.
            bar.SetOnlyMute();
            Assert.Equal(new[] { "MusicButton" }, Bar());
            Assert.Equal(new Vector3(460, 330, 0), Game.Find<RectTransform>("MusicButton").position);
            bar.SetButtonsEnabled(false, false, false, true, true, false);
            Assert.Equal(new Vector3(360, 330, 0), Game.Find<RectTransform>("MusicButton").position);
        }

        [Fact]
        public void PauseStopsTheGameUntilTheMenuClosesAndItsButtonsMuteAndOpenTheGateOrHelp()
        {
            GameSceneTests.ToRolling();
            Engine.Press("PauseButton");
            Assert.True(Services.State.IsPaused());
            Assert.Contains("PauseOverlay", Overlays());
            // A pointer held for ten frames while paused leaves the ball at 0.
            Engine.PointerDown(100, 100);
            Engine.RunFrames(10);
            Assert.Equal(0f, Ball.position.x);
            Engine.PointerUp(100, 100);

            // The menu's music button toggles the saved mute state and the channels: the first
            // press mutes, the second unmutes.
            Engine.Press("PauseOverlay/MusicButton");
            Assert.True(Services.State.IsMuted());
            Assert.True(Services.Sound.BGChannel.IsMuted());
            Engine.Press("PauseOverlay/MusicButton");
            Assert.False(Services.Sound.SFXChannel.IsMuted());

            Engine.Press("PauseOverlay/PlayButton");
            Assert.False(Services.State.IsPaused());
            Assert.DoesNotContain("PauseOverlay", Overlays());
            // Two frames held after resuming give -54: 18 on the press plus 18 per frame, as in
            // GameSceneTests.
            Engine.PointerDown(100, 100);
            Engine.RunFrames(2);
            Assert.Equal(-54f, Ball.position.x, 2);
            Engine.PointerUp(100, 100);

            Engine.Press("PauseButton");
            // Opening the gate or help from the menu replaces the pause overlay but keeps the game
            // paused, and closing them resumes play directly.
            Engine.Press("PauseOverlay/ParentsAreaButton");
            Assert.Equal(new[] { "UIOverlay", "ParentsGate" }, Overlays());
            Assert.True(Services.State.IsPaused());
            Engine.Press("ParentsGate/CloseButton");
            Assert.False(Services.State.IsPaused());

            Engine.Press("PauseButton");
            Engine.Press("PauseOverlay/HelpButton");
            Assert.Equal(new[] { "UIOverlay", "HelpOverlay" }, Overlays());
            Assert.True(Services.State.IsPaused());
            Engine.Press("HelpOverlay/CloseButton");
            Assert.False(Services.State.IsPaused());

            Engine.Press("PauseButton");
            Engine.Press("PauseOverlay/CloseButton");
            Assert.False(Services.State.IsPaused());
        }

        [Fact]
        public void MuteIsSavedInProfileZeroAndReadBackOnTheNextStart()
        {
            Game.ToTitle();
            string data = Engine.PersistentDataPath;

            // The bar's music button on the title writes Muted into profile zero's XML file.
            Engine.Press("MusicButton");

            Assert.True(Services.Sound.BGChannel.IsMuted());
            Assert.Contains("<Muted>True</Muted>", File.ReadAllText(Path.Combine(data, "user", "userprofile0", "userprofile0.xml")));

            // Starting again with the same persistent data path reads the saved flag back into the
            // state and both channels.
            Game.ToTitle(() => Engine.PersistentDataPath = data);
            Assert.True(Services.State.IsMuted());
            Assert.True(Services.Sound.BGChannel.IsMuted());
            Assert.True(Services.Sound.SFXChannel.IsMuted());
        }

        [Fact]
        public void HelpShowsTheFourHintsInTurnEachFingerStartingWithItsVoice()
        {
            GameSceneTests.ToRolling();
            Engine.Press("PauseButton");
            Engine.Press("PauseOverlay/HelpButton");
            Transform help = Game.Find<SnowmanHelpDisplay>("Snowman(Clone)").transform;
            var seen = new List<string>();
            var times = new List<float>();
            Animation finger = help.GetComponentInChildren<Animation>();
            string clip = null;
            // Runs up to 720 frames. Each time the finger animation switches clip, it records the
            // hint sprite, the voice then playing, the clip name and the time.
            for (int i = 0; i < 12 * 60; i++)
            {
                Engine.RunFrames(1);
                if (finger.clip == null || finger.clip.name == clip) continue;
                clip = finger.clip.name;
                seen.Add(help.Find("Sprite").GetComponent<tk2dBaseSprite>().CurrentSprite.name + " " + Services.Sound.VOChannel.GetFirstPlayingVO().ClipName + " " + clip);
                times.Add(Time.time);
            }

            Assert.Equal(new[]
            {
                "snowball_roll_help " + Sounds.vo_game_touchscreen + " HelpRoll", "decoration_help_B " + Sounds.vo_game_placeobjects_v2 + " HelpDecorate",
                "scarf_help_B " + Sounds.vo_help_taptheone_alt + " HelpScarf", "hat_help_B " + Sounds.vo_gen_taptick2 + " HelpHat"
            }, seen.Take(4));
            // The second hint starts 2.75 to 2.9 s after the first.
            Assert.InRange(times[1] - times[0], 2.75f, 2.9f);
        }

        [Fact]
        public void LeavingTheGameAsksFirstFromBackEscapeOrTheMenuAndResumesEitherWay()
        {
            GameSceneTests.ToRolling();

            // Back asks for confirmation and pauses; No closes the popup and resumes.
            Engine.Press("BackButton");
            Assert.Contains("AreYouSurePopup", Overlays());
            Assert.True(Services.State.IsPaused());
            Engine.Press("NoButton");
            Assert.DoesNotContain("AreYouSurePopup", Overlays());
            Assert.False(Services.State.IsPaused());

            Engine.KeyPress(KeyCode.Escape);
            Assert.Contains("AreYouSurePopup", Overlays());
            Engine.Press("NoButton");

            Engine.Press("PauseButton");
            // Opened from the menu, the confirm popup replaces the pause overlay, and the game is
            // not paused under it.
            Engine.Press("PauseOverlay/MenuButton");
            Assert.Equal(new[] { "UIOverlay", "AreYouSurePopup" }, Overlays());
            Assert.False(Services.State.IsPaused());

            Engine.Press("YesButton");
            Assert.False(Services.State.IsPaused());
            Assert.True(Game.RunUntil(() => Game.Find<TitleView>("TitleView") != null, 10f));
            // After going back to the title, the history holds only Splash and MainApp.
            Assert.Equal(" > Splash > MainApp", Services.Scene.ToString());
        }

        [Fact]
        public void EscapeClosesAnOpenMenuFirstAndOtherwiseGoesBackThroughTheHistory()
        {
            GameSceneTests.ToRolling();
            Engine.Press("PauseButton");
            // With the pause menu open, Escape only closes the menu.
            Engine.KeyPress(KeyCode.Escape);
            Assert.Equal(new[] { "UIOverlay" }, Overlays());
            Assert.False(Services.State.IsPaused());

            // With the back override cleared, Escape goes back through the history to MainApp.
            Services.Scene.OverrideBackButton(false, null, ValnoNor.SceneManager.CustomBackActionType.NULLIFY_ON_SCENE_LOAD);
            Engine.KeyPress(KeyCode.Escape);
            Assert.Equal(" > Splash > MainApp", Services.Scene.ToString());
            Assert.True(Game.RunUntil(() => Game.Find<TitleView>("TitleView") != null, 10f));

            // Moving to the game and then back to MainApp leaves the history as it was, so the
            // game scene is not kept in it.
            Services.Scene.MoveToScene(SBScene.GameScene);
            Services.Scene.MoveToScene(SBScene.MainApp);
            Assert.Equal(" > Splash > MainApp", Services.Scene.ToString());
        }

        [Fact]
        public void TheAppSentToTheBackgroundInTheGamePausesWithTheMenuAndSavesTheProfile()
        {
            GameSceneTests.ToRolling();
            string profile = Path.Combine(Engine.PersistentDataPath, "user", "userprofile0", "userprofile0.xml");
            // The profile is deleted first, so its reappearance shows that a save happened.
            File.Delete(profile);

            // Going to the background and back during the game opens the pause menu, pauses and
            // saves.
            Engine.ApplicationPause(true);
            Engine.ApplicationPause(false);

            Assert.True(Services.State.IsPaused());
            Assert.Contains("PauseOverlay", Overlays());
            Assert.True(File.Exists(profile));

            Engine.Press("PauseOverlay/HelpButton");
            // With help open, going to the background does not bring the pause overlay back.
            Engine.ApplicationPause(true);
            Assert.DoesNotContain("PauseOverlay", Overlays());

            File.Delete(profile);
            // Quitting saves the profile as well.
            Engine.ApplicationQuit();
            Assert.True(File.Exists(profile));
        }

        [Fact]
        public void EffectsPauseWithTheGameAndTheVoiceSourcePlaysQueuedClipsInTurn()
        {
            GameSceneTests.ToRolling();
            // An effect started during play stops sounding while paused but keeps its clip, and
            // plays again one frame after resuming.
            AudioSource effect = Services.Sound.SFXChannel.Play(Sounds.SndSplat);
            Engine.Press("PauseButton");
            Engine.RunSeconds(2f);
            Assert.True(effect.clip != null && !effect.isPlaying);
            Engine.Press("PauseOverlay/PlayButton");
            Engine.RunFrames(1);
            Assert.True(effect.isPlaying);

            Engine.RunSeconds(2f);
            var started = new List<string>();
            var completed = new List<string>();
            Services.Sound.VOChannel.OnAudioStarted += vo => started.Add(vo.ClipName);
            Services.Sound.VOChannel.OnAudioComplete += vo => completed.Add(vo.ClipName);
            // Two queued voice lines play one after the other. At 0.5 s only the first has
            // started; by 2.5 s both have started and finished, in order.
            Services.Sound.VOChannel.PlayQueued(Sounds.vo_gen_happy);
            Services.Sound.VOChannel.PlayQueued(Sounds.vo_gen_merry);
            Engine.RunSeconds(0.5f);
            Assert.Equal(new[] { Sounds.vo_gen_happy }, started);
            Engine.RunSeconds(2f);
            Assert.Equal(new[] { Sounds.vo_gen_happy, Sounds.vo_gen_merry }, started);
            Assert.Equal(new[] { Sounds.vo_gen_happy, Sounds.vo_gen_merry }, completed);
        }
    }
}
