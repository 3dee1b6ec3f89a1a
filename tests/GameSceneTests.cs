/*
 * Drives the snowman game scene end to end through simulated pointer moves and button presses,
 * checking positions, sprite names, sounds and saved files after each step. The static properties
 * look up scene objects by name on every read, so a test never holds an object from an earlier
 * scene load. ToRolling starts from the title and waits for the ball. Roll, UntilCarousel and
 * ToAdmire then walk the sections in the order the game needs: roll the ball, then decorations,
 * scarf and hat, then the admire stage with the photo button. Each test builds its own state from
 * the title, and the other test classes reuse ToRolling.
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
    /// <summary>The game scene, section by section, played through the pointer and the buttons.</summary>
    public class GameSceneTests
    {
        private static GameView View { get { return Game.Find<GameView>("GameView"); } }
        private static Transform Holder { get { return Game.Find<Transform>("SnowballHolder"); } }
        private static SB_BaseCarousel Carousel { get { return Game.Find<SB_BaseCarousel>("Carousel"); } }
        /// <summary>
        /// Decorations sit here while the decoration section is open; the tick moves them to the
        /// snowman's own PlacedObjects, as the placement test checks.
        /// </summary>
        private static Transform Placed { get { return View.transform.Find("Canvas/SnowmanDecorator/DecorationLayer/PlacedObjects"); } }
        private static tk2dBaseSprite SnowmanPart(string name) { return View.transform.Find("GameElements/Snowman/" + name).GetComponent<tk2dBaseSprite>(); }

        /// <summary>
        /// Projects a world position through the main camera and drops the depth, giving the screen
        /// coordinates that the Engine pointer calls take.
        /// </summary>
        private static Vector2 ScreenOf(Transform t)
        {
            Vector3 p = Camera.main.WorldToScreenPoint(t.position);
            return new Vector2(p.x, p.y);
        }

        /// <summary>Presses, holds for two frames (the carousel selects what is held), moves and lets go.</summary>
        private static void Drag(Vector2 from, Vector2 to)
        {
            Engine.PointerDown(from.x, from.y);
            Engine.RunFrames(2);
            // When both points are the same, no move is sent, so the drag is a tap on the item.
            if (to != from) Engine.PointerMove(to.x, to.y);
            Engine.PointerUp(to.x, to.y);
        }

        /// <summary>A carousel item showing on screen.</summary>
        private static Vector2 ShowingItem(int skip = 0)
        {
            // Items within 400 world units of x zero count as showing. Skip picks a later one in
            // carousel order, and First throws if too few are showing.
            return Carousel.GetItems().Cast<SB_CarouselDataItem>().Where(i => Mathf.Abs(i.transform.position.x) < 400)
                .Select(i => ScreenOf(i.transform)).Skip(skip).First();
        }

        internal static void ToRolling(System.Action settings = null)
        {
            Game.ToTitle(settings);
            Engine.Press("PlayButton");
            // The holder appearing at scale 0.4 marks the rolling section as ready; the growth
            // check in the first test builds on that 0.4 starting size.
            Assert.True(Game.RunUntil(() => Holder != null && Holder.localScale.x == 0.4f, 10f));
        }

        private static void Roll()
        {
            // Swings the held pointer between x 900 and x 100 every 0.8 seconds, at most 12 times
            // (9.6 s). It stops as soon as the carousel gains items, which is the sign that
            // rolling has finished.
            Engine.PointerDown(200, 100);
            for (int i = 0; i < 12 && Carousel.GetItemCount() == 0; i++)
            {
                Engine.PointerMove(i % 2 == 0 ? 900 : 100, 100);
                Engine.RunSeconds(0.8f);
            }
            Engine.PointerUp(100, 100);
        }

        /// <summary>Runs until the carousel holds this many items and has slid on.</summary>
        private static void UntilCarousel(int items)
        {
            // Waits up to 10 s for the count, then one more second for the slide. The tests use 43
            // for decorations, 17 for scarves and 24 for hats.
            Assert.True(Game.RunUntil(() => Carousel.GetItemCount() == items, 10f));
            Engine.RunSeconds(1f);
        }

        private static void ToAdmire(System.Action settings = null)
        {
            // Each tick ends one stage, and the next item count confirms that the following stage
            // has loaded.
            ToRolling(settings);
            Roll();
            UntilCarousel(43);
            Engine.Press("CarouselTickButton");
            UntilCarousel(17);
            Engine.Press("CarouselTickButton");
            UntilCarousel(24);
            Engine.Press("CarouselTickButton");
            // After the third tick the carousel leaves, and the photo button's parent sliding to x
            // 412 (within 0.01) marks the admire stage as ready.
            Assert.True(Game.RunUntil(() => Mathf.Abs(View.GetButtonForName("TakePhotoButton").transform.parent.localPosition.x - 412f) < 0.01f, 10f));
        }

        [Fact]
        public void TheBallRollsTowardsTheHeldPointerGrowingOnTheGroundUntilItIsBackAtTheStart()
        {
            ToRolling();
            var voices = new List<string>();
            var sounds = new List<string>();
            // Subscribed after ToRolling, so only sounds started from here on are recorded.
            Services.Sound.VOChannel.OnAudioStarted += vo => voices.Add(vo.ClipName);
            Services.Sound.SFXChannel.OnAudioStarted += vo => sounds.Add(vo.ClipName);
            Transform ball = Holder.parent;

            // The press alone moves the ball 18 units toward the pointer, and each frame adds
            // another 18: -18 before any frame, -36 after one.
            Engine.PointerDown(200, 100);
            Assert.Equal(-18f, ball.position.x, 2);
            Engine.RunFrames(1);
            Assert.Equal(-36f, ball.position.x, 2);

            Engine.PointerMove(900, 100);
            Engine.RunSeconds(0.8f);
            Assert.Equal(388f, ball.position.x, 2);
            // Scale grows by 0.6 for every 7000 units rolled, starting from 0.4. The ball went 36
            // left, then 424 right (from -36 to 388), 460 in all, so 0.4 + 460/7000 × 0.6 ≈
            // 0.4394.
            Assert.Equal(0.4f + (36f + 424f) / 7000f * 0.6f, Holder.localScale.x, 3);
            // The bottom edge (centre minus 50 units per unit of scale) stays at -300, so the
            // growing ball keeps touching the ground.
            Assert.Equal(-300f, Holder.position.y - Holder.localScale.x * 50f, 2);
            // Only the first roll sound has started in this stretch; SndRoll2 comes later in the
            // full roll.
            Assert.Equal(new[] { "SndRoll1" }, sounds);
            Engine.PointerUp(900, 100);

            Roll();

            // Once the carousel has filled, the ball is back at x 0 at full scale 1.
            Assert.Equal(0f, ball.position.x, 2);
            Assert.Equal(1f, Holder.localScale.x, 2);
            Assert.Contains("SndRoll2", sounds);
            Assert.Contains(Sounds.vo_dance_in_keepgoing, voices);
            Assert.Contains(Sounds.vo_gen_fantastic, voices);
            UntilCarousel(43);
            Assert.Equal("c_decoration_1", Carousel.GetItemAtIndex(0).GetComponent<tk2dBaseSprite>().CurrentSprite.name);
        }

        [Fact]
        public void APointerAThousandUnitsOrMoreAwayDoesNotRollTheBall()
        {
            // The two pointer positions one pixel apart lie on either side of the distance limit
            // named by the test: x 24 leaves the ball still after three frames, while x 25 moves
            // it.
            ToRolling(() => Engine.ScreenWidth = 2048);
            Transform ball = Holder.parent;

            Engine.PointerDown(24, 100);
            Engine.RunFrames(3);
            Assert.Equal(0f, ball.position.x);

            // The move event itself applies the usual 18-unit step, with no frame run.
            Engine.PointerMove(25, 100);
            Assert.Equal(-18f, ball.position.x, 2);
        }

        [Fact]
        public void DecorationsDraggedOrTappedOutOfTheCarouselArePlacedMovedAndKeptOnTheSnowman()
        {
            ToRolling();
            Roll();
            UntilCarousel(43);

            Vector2 first = ShowingItem();
            // Dragging an item to screen (400, 400) places one decoration at world (-112, 16),
            // depth 1.
            Drag(first, new Vector2(400, 400));
            Assert.Equal(1, Placed.childCount);
            Assert.Equal(new Vector3(-112, 16, 1), Placed.GetChild(0).position);

            // Tapping an item and then tapping (700, 500) places it at (188, 116). A screen offset
            // of 300 and 100 gives a world offset of 300 and 100, so one pixel maps to one unit
            // here.
            Drag(ShowingItem(1), ShowingItem(1));
            Engine.PointerDown(700, 500);
            Engine.PointerUp(700, 500);
            Assert.Equal(2, Placed.childCount);
            Assert.Equal(new Vector3(188, 116, 1), Placed.GetChild(1).position);

            // Starting a drag on a placed decoration moves it instead of adding one: the count
            // stays 2 and it shifts by (-100, 50) to (-212, 66).
            Drag(new Vector2(400, 400), new Vector2(300, 450));
            Assert.Equal(2, Placed.childCount);
            Assert.Contains(new Vector3(-212, 66, 1), Placed.Cast<Transform>().Select(t => t.position));

            // The tick empties the decorating layer and keeps both decorations on the snowman
            // itself.
            Engine.Press("CarouselTickButton");
            Assert.Equal(0, Placed.childCount);
            Assert.Equal(2, View.transform.Find("GameElements/Snowman/PlacedObjects").childCount);
        }

        [Fact]
        public void PastAHundredPlacedDecorationsTheOldestGoes()
        {
            ToRolling();
            Roll();
            UntilCarousel(43);
            Vector2 item = ShowingItem();

            // Drags to x 100, 108, … 900 make 101 placements. One frame later only 100 remain; the
            // oldest, at x 100, is gone, so x 108 is first.
            for (int i = 0; i < 101; i++) Drag(item, new Vector2(100 + i * 8, 400));
            Engine.RunFrames(1);

            Assert.Equal(100, Placed.childCount);
            Assert.Equal(108f, ScreenOf(Placed.GetChild(0)).x, 1);
        }

        [Fact]
        public void TheScarfAndHatAreSetByATapOrADragAndTheHatTickSlidesTheCarouselOff()
        {
            ToRolling();
            Roll();
            UntilCarousel(43);
            Engine.Press("CarouselTickButton");
            UntilCarousel(17);

            // A tap on a showing scarf puts it on the snowman.
            Drag(ShowingItem(), ShowingItem());
            Assert.StartsWith("scarf_", SnowmanPart("Scarf").CurrentSprite.name);

            Engine.Press("CarouselTickButton");
            UntilCarousel(24);
            // For the hat, a drag off the carousel to (500, 500) sets it too.
            Drag(ShowingItem(), new Vector2(500, 500));
            Assert.StartsWith("hat_", SnowmanPart("Hat").CurrentSprite.name);

            // The third tick slides the tray below anchored y -100 within 2 s and leaves it empty.
            Engine.Press("CarouselTickButton");
            RectTransform tray = Carousel.GetComponent<RectTransform>();
            Assert.True(Game.RunUntil(() => tray.anchoredPosition.y <= -100f, 2f));
            Assert.Equal(0, Carousel.GetItemCount());
        }

        [Fact]
        public void APhotoSavesTheWholeScreenToTheGalleryFlashesWhiteAndMovesToTheUpsell()
        {
            ToAdmire();

            Engine.Press("TakePhotoButton");
            Engine.RunFrames(3);

            string photo = Path.Combine(Application.persistentDataPath, "snowman_0.png");
            byte[] png = File.ReadAllBytes(photo);
            // The saved file's first four bytes are compared with a fixed header.
            Assert.Equal(new byte[] { 137, 80, 78, 71 }, png.Take(4));
            // Bytes 16 to 19, read as a big-endian integer, are the width field of a PNG header,
            // which must read 1024.
            Assert.Equal(1024, (png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19]);
            // A second copy is written into the Gallery folder.
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Gallery", "snowman_0.png")));
            Image flash = Game.Find<Image>("FlashOverlay");
            // Three frames after the press, the white overlay is still nearly opaque and shows up
            // in the screen dump.
            Assert.InRange(flash.color.a, 0.8f, 1f);
            Assert.Contains("image GameView/Canvas/FlashOverlay alpha", Player.Program.Screen());

            // The upsell overlay appears within 4 s, by which time the flash is hidden; the
            // restart button then slides to x 470.
            Assert.True(Game.RunUntil(() => Services.View.GetOverlay<BuyItNowOverlay>() != null, 4f));
            Assert.False(flash.gameObject.activeSelf);
            Assert.True(Game.RunUntil(() => Mathf.Abs(View.GetButtonForName("RestartButton").transform.localPosition.x - 470f) < 0.01f, 4f));
        }

        [Fact]
        public void WithoutCameraRollAccessThePopupsOkMovesOnWithoutAPhoto()
        {
            // With camera roll access off, the press raises a popup, and no upsell appears for 2 s
            // while it is unanswered.
            ToAdmire(() => Engine.CameraRollAccess = false);

            Engine.Press("TakePhotoButton");
            Engine.RunSeconds(2f);
            Assert.Null(Services.View.GetOverlay<BuyItNowOverlay>());

            // Answering OK moves on to the upsell, but no photo file is written.
            Assert.True(Engine.AnswerPopup(true));
            Assert.True(Game.RunUntil(() => Services.View.GetOverlay<BuyItNowOverlay>() != null, 4f));
            Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "snowman_0.png")));
        }

        [Fact]
        public void TheTickSkipsThePhotoAndRestartFadesTheMusicBackToTheTitle()
        {
            ToAdmire();

            // The tick goes straight to the upsell with any voice stopped and no photo saved.
            Engine.Press("TickButton");
            Assert.True(Game.RunUntil(() => Services.View.GetOverlay<BuyItNowOverlay>() != null, 6f));
            Assert.False(Services.Sound.VoiceIsPlaying);
            Assert.True(Game.RunUntil(() => Mathf.Abs(View.GetButtonForName("RestartButton").transform.localPosition.x - 470f) < 0.01f, 6f));
            Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "snowman_0.png")));

            // The music source is taken before the press. 0.4 s later its volume is between 0.01
            // and 0.9, so a fade is under way rather than a cut or full volume.
            AudioSource music = Services.Sound.BGChannel.GetFirstPlayingVO().Source;
            Engine.Press("RestartButton");
            Engine.RunSeconds(0.4f);
            Assert.InRange(music.volume, 0.01f, 0.9f);

            Assert.True(Game.RunUntil(() => Game.Find<TitleView>("TitleView") != null, 10f));
            Assert.Null(Services.View.GetOverlay<BuyItNowOverlay>());
        }

        [Fact]
        public void AnIdleLinePlaysSixSecondsAfterTheSectionIntroEnds()
        {
            ToRolling();
            // Waits for the intro line to start and then end, each within 3 s, so the idle timing
            // is measured from its end.
            Assert.True(Game.RunUntil(() => Services.Sound.VOChannel.IsPlaying(Sounds.vo_game_snowball1), 3f));
            Assert.True(Game.RunUntil(() => !Services.Sound.VOChannel.IsPlaying(Sounds.vo_game_snowball1), 3f));

            // Silence at 5.8 s and a line by 6.2 s bracket the six-second delay with 0.2 s on
            // either side.
            Engine.RunSeconds(5.8f);
            Assert.False(Services.Sound.VoiceIsPlaying);
            Engine.RunSeconds(0.4f);
            Assert.True(Services.Sound.VOChannel.IsPlaying(Sounds.vo_game_snowball2));
        }
    }
}
