// The host's part: helpers the scene builders use to make objects as Unity's scene assets would.
using System;
using Scaffolding;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// Creates GameObjects with their components and starting values, as a loaded scene or prefab
    /// would supply them. The scene builders call these helpers to lay out plain objects,
    /// positioned UI elements, full-screen canvases, buttons, labels, tk2d sprites, event-only
    /// animation clips and starting-view entries. UI helpers build on MakeUI, which builds on Make,
    /// so every object is created, parented and placed in the same way.
    /// </summary>
    internal static class Build
    {
        /// <summary>
        /// The components are attached when the object is constructed. SetParent with
        /// worldPositionStays false keeps the new local transform, so the object starts at its
        /// parent's origin. A null parent leaves it at the scene root.
        /// </summary>
        public static GameObject Make(string name, Transform parent, params Type[] components)
        {
            var go = new GameObject(name, components);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>
        /// The RectTransform is requested at construction, before the extra components are added. x
        /// and y become the anchored position relative to the parent's anchors, so (0, 0) is the
        /// parent's anchor point.
        /// </summary>
        public static GameObject MakeUI(string name, Transform parent, float x = 0, float y = 0, params Type[] components)
        {
            GameObject go = Make(name, parent, typeof(RectTransform));
            foreach (Type t in components) go.AddComponent(t);
            go.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
            return go;
        }

        /// <summary>A full-screen canvas, as each view's UI sits on.</summary>
        public static Transform MakeCanvas(Transform parent)
        {
            GameObject go = MakeUI("Canvas", parent, 0, 0, typeof(Canvas));
            // Builders place elements within roughly ±512 by ±384 of this rect, e.g. top-bar
            // buttons at x ±460, y 330.
            go.GetComponent<RectTransform>().sizeDelta = new Vector2(1024, 768);
            return go.transform;
        }

        /// <summary>A UGUI button with its Scaffolding button of type T.</summary>
        public static T MakeButton<T>(string name, Transform parent, float x, float y) where T : AbstractButton
        {
            GameObject go = MakeUI(name, parent, x, y, typeof(Image), typeof(Button), typeof(T));
            // Wiring the Image as target graphic gives the UGUI button something to tint on its
            // state transitions.
            go.GetComponent<Button>().targetGraphic = go.GetComponent<Image>();
            return go.GetComponent<T>();
        }

        /// <summary>
        /// Shorthand for the common case, with ScaffoldingUGUIButton as the Scaffolding button
        /// type.
        /// </summary>
        public static ScaffoldingUGUIButton MakeButton(string name, Transform parent, float x, float y)
        {
            return MakeButton<ScaffoldingUGUIButton>(name, parent, x, y);
        }

        public static Text MakeLabel(string name, Transform parent, float x, float y, string text = "")
        {
            Text t = MakeUI(name, parent, x, y, typeof(Text)).GetComponent<Text>();
            t.text = text;
            return t;
        }

        /// <summary>A text that shows a strings-file entry.</summary>
        public static Text MakeLabel(string name, Transform parent, float x, float y, Strings key)
        {
            Text t = MakeLabel(name, parent, x, y);
            // The key is stored on a LocalisedText component; this method itself leaves the
            // label's text at the default.
            t.gameObject.AddComponent<LocalisedText>().cmsKey = key;
            return t;
        }

        public static tk2dSprite MakeSprite(string name, Transform parent, string spriteName, float x = 0, float y = 0)
        {
            GameObject go = Make(name, parent, typeof(tk2dSprite));
            // Sprites use localPosition with z fixed at 0, not anchored UI positions.
            go.transform.localPosition = new Vector3(x, y, 0);
            tk2dSprite sprite = go.GetComponent<tk2dSprite>();
            sprite.SetSprite(spriteName);
            return sprite;
        }

        /// <summary>An animation clip that only carries events: (time, function[, string argument]).</summary>
        public static AnimationClip MakeClip(string name, params (float time, string function, string argument)[] events)
        {
            var clip = new AnimationClip { name = name };
            foreach (var e in events)
            {
                // A null argument leaves stringParameter null, as with (1f, "Release", null); the
                // clip has no curves, only these events in the given order.
                clip.AddEvent(new AnimationEvent { time = e.time, functionName = e.function, stringParameter = e.argument });
            }
            return clip;
        }

        public static ScaffoldingStartingView StartingView(string scene, string view, int index, ViewType type)
        {
            // Index and type tell the view manager where the named view goes in the scene's
            // starting list and whether it is a view or an overlay.
            return new ScaffoldingStartingView { SceneName = scene, StartingViewName = view, StartingViewIndex = index, StartingViewType = type };
        }
    }
}
