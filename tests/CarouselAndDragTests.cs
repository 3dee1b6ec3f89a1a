/*
 * xUnit tests that drive the game's flow buttons, carousel, draggable object and drag-out buttons.
 * Each test starts from the title scene through Game.ToTitle and acts on the game only through the
 * Engine's pointer calls and its frame and second steps. The pointer assertions treat screen point
 * (512, 384) as the world origin, with one pixel per world unit, so a screen coordinate used below
 * becomes a world one by subtracting that centre. The drag-out tests call the item's own pointer
 * handlers directly, alongside Engine.PointerDown and PointerUp, and pass both the same press and
 * release in that order.
 */
using System.Collections.Generic;
using System.Linq;
using Scaffolding;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ValnoNor;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Flow buttons, the carousel and drag and drop, each placed by the test in the title scene as
    /// Unity's editor would: built whole and inactive, then woken.
    /// </summary>
    public class CarouselAndDragTests
    {
        /// <summary>
        /// Components are added when the object is constructed. Parenting with worldPositionStays
        /// false keeps the local position at zero, so a new child sits on its parent's origin
        /// instead of keeping world zero.
        /// </summary>
        private static GameObject Make(string name, Transform parent, params System.Type[] components)
        {
            var go = new GameObject(name, components);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>A carousel 600 wide and 100 high on the screen's centre, with ten 100-wide items 10 apart.</summary>
        private static SB_BaseCarousel Carousel(List<GameObject> items, bool snap = false)
        {
            GameObject root = Make("TestCarousel", null);
            root.SetActive(false);
            Make("Content", root.transform);
            // The bounds' size comes from this object's scale, 600 by 100, and not from a sprite
            // or collider.
            Make("CarouselBounds", root.transform).transform.localScale = new Vector3(600, 100, 1);
            Make("CarouselBackground", root.transform, typeof(tk2dSprite));
            SB_BaseCarousel carousel = root.AddComponent<SB_BaseCarousel>();
            carousel.InputCamera = Make("CarouselCamera", null, typeof(Camera), typeof(tk2dCamera)).GetComponent<Camera>();
            carousel.carouselOffsets = new CarouselOffsets();
            carousel.scrollLimits = new ScrollLimits();
            carousel.snapToClosestCentralItem = snap;
            // Activating only after the fields are set lets the component wake with them in place.
            // The items are made afterwards and reach the carousel only through SetupItems.
            root.SetActive(true);
            for (int i = 0; i < 10; i++)
            {
                GameObject item = Make("Item" + i, null, typeof(tk2dSprite), typeof(SB_CarouselDataItem));
                item.GetComponent<tk2dSprite>().SetSprite("c_item_" + i);
                items.Add(item);
            }
            carousel.SetupItems(items);
            return carousel;
        }

        private static float X(GameObject go) { return go.transform.position.x; }

        private static Transform Content(SB_BaseCarousel carousel) { return carousel.transform.Find("Content"); }

        [Fact]
        public void AFlowButtonOpensItsOverlayABackButtonReturnsAndAnyOtherThrows()
        {
            Game.ToTitle();
            TitleView title = Game.Find<TitleView>("TitleView");
            FlowController flow = Make("Flow", null, typeof(FlowController)).GetComponent<FlowController>();
            flow.FlowItems.Add(new FlowItem
            {
                EntryPoint = "TitleView", ButtonName = "HelpFlowButton",
                Options = new FlowOption { OpenAsType = ViewType.Overlay, OpenOrCloseView = ViewOpenType.Open, ExitPoint = "HelpOverlay" }
            });
            foreach (string name in new[] { "HelpFlowButton", "BackFlowButton", "LostFlowButton" })
            {
                GameObject go = Make(name, title.transform.Find("Canvas"), typeof(RectTransform), typeof(Image), typeof(Button), typeof(AutoFlowButton));
                go.GetComponent<AutoFlowButton>().Setup(title);
            }

            Engine.Press("HelpFlowButton");
            Assert.NotNull(Services.View.GetOverlay<HelpOverlay>());

            Engine.Press("BackFlowButton");
            Engine.RunFrames(2);
            Assert.Null(Services.View.GetOverlay<HelpOverlay>());
            Assert.NotNull(Services.View.GetOverlay<UIOverlay>());

            Engine.Press("LostFlowButton");
            Assert.Contains(Engine.Errors, e => e.Contains("Button has no destination assigned to it in the flow"));
        }

        [Fact]
        public void ItemsLineUpAndMakeOrCloseRoomWhenRemovedAddedOrMovedOut()
        {
            Game.ToTitle();
            var items = new List<GameObject>();
            SB_BaseCarousel carousel = Carousel(items);

            // Ten items 110 apart span 9 × 110 = 990 between the outer centres, so, centred, they
            // sit at ±495. The width is 10 × 100 + 9 × 10 = 1090.
            Assert.Equal(-495f, X(items[0]), 1);
            Assert.Equal(495f, X(items[9]), 1);
            Assert.Equal(1090f, carousel.GetCarouselWidth(), 1);

            // Removing index 2 without animation slides the later items left by one slot instead
            // of recentring them. Item 3 takes item 2's old x of -495 + 2 × 110 = -275, and the
            // width drops by 110 to 980.
            carousel.RemoveItemAt(2, true);
            Assert.False(items[2].activeSelf);
            Assert.Equal(-275f, X(items[3]), 1);
            Assert.Equal(980f, carousel.GetCarouselWidth(), 1);

            // Adding slot 2 back returns item 3 to -495 + 3 × 110 = -165.
            carousel.AddObjectAt(2);
            Assert.True(items[2].activeSelf);
            Assert.Equal(-165f, X(items[3]), 1);

            // The animated removal moves item 6 from 165 into item 5's slot at 55. After one frame
            // it only has to have left 165; half a second completes the move.
            carousel.RemoveItem(items[5].GetComponent<SB_CarouselDataItem>());
            Engine.RunFrames(1);
            Assert.InRange(X(items[6]), -100f, 164f);
            Engine.RunSeconds(0.5f);
            Assert.Equal(55f, X(items[6]), 1);

            GameObject shelf = Make("Shelf", null);
            // All ten items, including the removed ones, end up under the shelf at world y -1000,
            // and the carousel reports none left.
            carousel.MoveOutOfCarousel(shelf);
            Assert.Equal(0, carousel.GetItemCount());
            Assert.Equal(10, shelf.transform.childCount);
            Assert.All(items, i => Assert.Equal(-1000f, i.transform.position.y));
        }

        [Fact]
        public void AnItemHeldIsSelectedAndIsTappedOnlyIfThePointerStayed()
        {
            Game.ToTitle();
            var items = new List<GameObject>();
            SB_BaseCarousel carousel = Carousel(items);
            GameObject told = null;
            carousel.OnSelectItem += item => told = item;

            // Screen (457, 384) is world x -55, which is item 4's x of -495 + 4 × 110. The press
            // selects that item, scales it to 1.2 and also counts as a tap.
            Engine.PointerDown(457, 384);
            Engine.RunFrames(1);
            Assert.Same(items[4].GetComponent<SB_CarouselDataItem>(), carousel.GetSelected());
            Assert.Same(items[4], told);
            Assert.Equal(1.2f, items[4].transform.localScale.x, 2);
            Assert.Same(carousel.GetSelected(), carousel.GetTapped());
            Engine.PointerUp(457, 384);

            // This press moves 23 pixels after the selection frame, which is enough for it to stop
            // counting as a tap.
            Engine.PointerDown(457, 384);
            Engine.RunFrames(1);
            Engine.PointerMove(480, 384);
            Assert.Null(carousel.GetTapped());
            Engine.PointerUp(480, 384);

            carousel.UnselectItem();
            Assert.Null(carousel.GetSelected());
            Assert.Equal(1f, items[4].transform.localScale.x, 2);
        }

        [Fact]
        public void AFlungCarouselKeepsMovingSlowsDownAndBouncesOffItsEnd()
        {
            Game.ToTitle();
            SB_BaseCarousel carousel = Carousel(new List<GameObject>());
            Transform content = Content(carousel);

            // This is a 20-pixel leftward drag, released at once. The first frame's step must lie
            // between -20 and -15, each later step must be no further left than the one before,
            // and by the sixtieth frame the content must be still.
            Engine.PointerDown(700, 384);
            Engine.PointerMove(680, 384);
            Engine.PointerUp(680, 384);
            var steps = new List<float>();
            for (int i = 0; i < 60; i++)
            {
                float before = content.position.x;
                Engine.RunFrames(1);
                steps.Add(content.position.x - before);
            }
            Assert.InRange(steps[0], -20f, -15f);
            Assert.True(steps.Zip(steps.Skip(1), (a, b) => b >= a).All(slower => slower));
            Assert.Equal(0f, steps.Last());

            // Four 60-pixel moves drag the content 240 left, from 700 to 460, and leave it at
            // -790, the same x that POSITION_RIGHT gives in the placement test. After release it
            // must ease back to between -760 and -700 within a second.
            Engine.PointerDown(700, 384);
            for (int x = 640; x >= 460; x -= 60) Engine.PointerMove(x, 384);
            Assert.Equal(-790f, content.position.x, 1);
            Engine.PointerUp(460, 384);
            Engine.RunSeconds(1f);
            Assert.InRange(content.position.x, -760f, -700f);

            // Moving the pointer up to y 600 takes it out of the 100-high band around y 384. From
            // then on the content must not move, and the release must clear MouseDown.
            Engine.PointerDown(600, 384);
            Engine.PointerMove(640, 384);
            Engine.PointerMove(640, 600);
            Engine.RunSeconds(2f);
            float held = content.position.x;
            Engine.RunFrames(1);
            Assert.Equal(held, content.position.x);
            Engine.PointerUp(640, 600);
            Assert.False(carousel.MouseDown);
        }

        [Fact]
        public void ASnappingCarouselCentresTheClosestItemOnceItStops()
        {
            Game.ToTitle();
            var items = new List<GameObject>();
            SB_BaseCarousel carousel = Carousel(items, snap: true);
            // The gap at slot 2 makes the layout uneven before the fling. The local x values
            // recorded here are checked after a later press, which must not lay the items out
            // again.
            carousel.RemoveItemAt(2, true);
            float[] laidOut = items.Select(i => i.transform.localPosition.x).ToArray();

            Engine.PointerDown(600, 384);
            Engine.PointerMove(570, 384);
            Engine.PointerUp(570, 384);
            Engine.RunSeconds(3f);

            // Three seconds after the fling, the item nearest world x 0 must sit exactly on it and
            // be the one the carousel names as closest.
            GameObject central = items.OrderBy(i => Mathf.Abs(X(i))).First();
            Assert.Equal(0f, X(central), 1);
            Assert.Same(central.GetComponent<SB_CarouselDataItem>(), carousel.GetClosestCentralItem());

            Engine.PointerDown(600, 384);
            Assert.Equal(laidOut, items.Select(i => i.transform.localPosition.x).ToArray());
            Engine.PointerUp(600, 384);
        }

        [Fact]
        public void TheCarouselIsPlacedAndScrolledToItsMarkedPositions()
        {
            Game.ToTitle();
            SB_BaseCarousel carousel = Carousel(new List<GameObject>());
            Transform content = Content(carousel);

            // The marks in this test are: left gives -300, right gives -790, and off-left gives
            // -1390, which is -300 less the 1090 width.
            carousel.PlaceAtPoint(SB_BaseCarousel.POSITION_LEFT);
            Assert.Equal(-300f, content.position.x, 1);

            // Halfway through the half-second scroll, the content is between -600 and -500, around
            // -545, the midpoint of -300 and -790. By 0.55 s it has arrived.
            carousel.ScrollToPoint(SB_BaseCarousel.POSITION_RIGHT, 0.5f);
            Engine.RunSeconds(0.25f);
            Assert.InRange(content.position.x, -600f, -500f);
            Engine.RunSeconds(0.3f);
            Assert.Equal(-790f, content.position.x, 1);

            // ScrollOn first places the content at -2180, twice the 1090 width to the left, and
            // then brings it in to the left mark within 0.6 s.
            carousel.ScrollOn(SB_BaseCarousel.POSITION_LEFT, 0.5f);
            Assert.Equal(-2180f, content.position.x, 1);
            Engine.RunSeconds(0.6f);
            Assert.Equal(-300f, content.position.x, 1);

            carousel.PlaceAtXPos(100f);
            Assert.Equal(100f, content.position.x, 1);
            carousel.PlaceAtPoint(SB_BaseCarousel.POSITION_OFF_LEFT);
            Assert.Equal(-1390f, content.position.x, 1);

            // Moving the bounds to y 434–634 puts screen y 534 inside them, so a 20-pixel drag
            // there moves the content from -300 to -320.
            carousel.SetupBoundsWithYVals(434, 634);
            carousel.ScrollToPoint(SB_BaseCarousel.POSITION_LEFT, 0.2f);
            Engine.RunSeconds(0.3f);
            Engine.PointerDown(700, 534);
            Engine.PointerMove(680, 534);
            Assert.Equal(-320f, content.position.x, 1);
            Engine.PointerUp(680, 534);
        }

        [Fact]
        public void ADraggableObjectFollowsThePointerAndReportsADropOverItself()
        {
            Game.ToTitle();
            GameObject toy = Make("Toy", null);
            toy.SetActive(false);
            // The 100 by 100 box around the origin covers world (0, 0), where a press at screen
            // (512, 384) lands. It is added while the object is inactive, before the
            // DraggableObject.
            toy.AddComponent<BoxCollider2D>().size = new Vector2(100, 100);
            DraggableObject drag = toy.AddComponent<DraggableObject>();
            toy.SetActive(true);
            string events = "";
            drag.ObjectDragged += () => events += "dragged ";
            drag.ObjectReleased += () => events += "released ";
            drag.InputReleasedOverObject += () => events += "over";
            drag.ToggleCanDrag(true);
            Engine.RunSeconds(0.2f);

            // Dragging is reported on the press alone. Moving 100 right and 50 up on the screen
            // puts the toy at (100, 50, 0).
            Engine.PointerDown(512, 384);
            Assert.Equal("dragged ", events);
            Engine.PointerMove(612, 434);
            Engine.RunFrames(1);
            Assert.Equal(new Vector3(100, 50, 0), toy.transform.position);
            Engine.PointerUp(612, 434);

            Assert.Equal("dragged released over", events);

            // Screen (900, 700) is world (388, 316), outside the box now centred on (100, 50), so
            // no event fires and the toy does not move.
            Engine.PointerDown(900, 700);
            Engine.PointerUp(900, 700);
            Assert.Equal("dragged released over", events);
            Assert.Equal(new Vector3(100, 50, 0), toy.transform.position);
        }

        /// <summary>A drag-out button 100 units up from the screen's bottom edge, with its sprites.</summary>
        private static T DragOut<T>() where T : DragOutTapButton
        {
            GameObject go = Make("Item", Game.Find<TitleView>("TitleView").transform.Find("Canvas"), typeof(RectTransform));
            go.SetActive(false);
            foreach (string child in new[] { "Button", "LockedSprite", "DragTargetSprite", "Shadow" }) Make(child, go.transform, typeof(tk2dSprite));
            go.AddComponent<Image>();
            go.AddComponent<Button>();
            T item = go.AddComponent<T>();
            item.SelectedSprite = "item_selected";
            // Anchored at y -300, the item sits where screen y 84 lands, 300 below the 384 centre.
            // That is why the tests press at (512, 84).
            go.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -300);
            go.SetActive(true);
            Engine.RunSeconds(0.2f);
            item.ToggleEnabled(true, true);
            return item;
        }

        [Fact]
        public void ADragOutButtonIsReleasedByADragUpOrByATapAndThenAnyPress()
        {
            Game.ToTitle();
            DragOutTapButton item = DragOut<DragOutTapButton>();
            Transform sprite = item.transform.Find("Button");
            int released = 0;
            item.ButtonReleased += b => released++;
            var data = new PointerEventData(EventSystem.current);

            Engine.PointerDown(512, 84);
            item.OnPointerDown(data);
            Engine.RunFrames(1);
            Assert.False(item.IsDragging());
            // Screen (300, 300) is world (-212, -84). One frame after the pointer moves there, the
            // whole item follows it and counts as dragging.
            Engine.PointerMove(300, 300);
            Engine.RunFrames(1);
            Assert.True(item.IsDragging());
            Assert.Equal(new Vector3(-212, -84, 0), item.transform.position);
            // Releasing after a drag reports exactly one release and returns the item to its
            // anchored (0, -300).
            item.OnPointerUp(data);
            Engine.PointerUp(300, 300);
            Assert.Equal(1, released);
            Assert.Equal(new Vector3(0, -300, 0), item.transform.position);

            // A press and release with no move is a tap: the Button sprite switches to
            // SelectedSprite at scale 1.2. The release is reported only on the next press
            // anywhere, which also restores scale 1.
            Engine.PointerDown(512, 84);
            item.OnPointerDown(data);
            item.OnPointerUp(data);
            Engine.PointerUp(512, 84);
            Assert.Equal("item_selected", sprite.GetComponent<tk2dSprite>().CurrentSprite.name);
            Assert.Equal(1.2f, sprite.localScale.x, 2);
            Assert.Equal(1, released);
            Engine.PointerDown(700, 500);
            Assert.Equal(2, released);
            Assert.Equal(1f, sprite.localScale.x);
        }

        [Fact]
        public void ACarouselItemDraggedUpLeavesTheCarouselAndIsAvailableOncePlacedBack()
        {
            Game.ToTitle();
            CarouselItem item = DragOut<CarouselItem>();
            int removed = 0;
            item.RemovedFromCarousel += () => removed++;
            var data = new PointerEventData(EventSystem.current);

            Engine.PointerDown(512, 84);
            item.OnPointerDown(data);
            Engine.PointerMove(300, 300);
            Engine.RunFrames(1);

            // Unlike DragOutTapButton, only the Button child follows the pointer to (-212, -84).
            // The item itself stays at (0, -300), is reported removed once and is no longer
            // available.
            Assert.Equal(1, removed);
            Assert.True(item.transform.Find("DragTargetSprite").gameObject.activeSelf);
            Assert.Equal(new Vector3(-212, -84, 0), item.transform.Find("Button").position);
            Assert.Equal(new Vector3(0, -300, 0), item.transform.position);
            Assert.False(item.Available);

            // Putting the item back restores its availability, hides the drag target and plays
            // SndButton1 on the SFX channel.
            item.ItemPlacedInCarousel();
            Assert.True(item.Available);
            Assert.False(item.transform.Find("DragTargetSprite").gameObject.activeSelf);
            Assert.True(Services.Sound.SFXChannel.IsPlaying(Sounds.SndButton1));

            // A release after putting the item back ends the drag and returns the Button child to
            // its parent's origin.
            Engine.PointerMove(100, 50);
            Engine.RunFrames(1);
            item.OnPointerUp(data);
            Engine.PointerUp(100, 50);
            Assert.False(item.IsDragging());
            Assert.Equal(Vector3.zero, item.transform.Find("Button").localPosition);
        }
    }
}
