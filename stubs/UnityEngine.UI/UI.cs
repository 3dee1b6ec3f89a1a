// Stand-in for Unity UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems): text and
// image values, buttons whose onClick the host presses by name, and an EventSystem whose selected
// object is the UI object last pressed. Nothing is drawn or hit-tested. Part of the plain Unity
// stand-in.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public float scaleFactor = 1f;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction a in listeners.ToArray()) a();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public interface IEventSystemHandler { }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public class BaseEventData
    {
        private readonly EventSystem eventSystem;

        public BaseEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }

        public GameObject selectedObject { get { return eventSystem == null ? null : eventSystem.currentSelectedGameObject; } }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }

        private void OnEnable() { current = this; }

        private void OnDisable() { if (current == this) current = null; }
    }

    public abstract class BaseInputModule : UIBehaviour
    {
        protected EventSystem eventSystem { get { return GetComponent<EventSystem>(); } }
    }

    public abstract class PointerInputModule : BaseInputModule
    {
        /// <summary>The mouse pointer's data: its position and the selected UI object.</summary>
        protected PointerEventData GetLastPointerEventData(int id)
        {
            // Ignores id and always builds new data from the mouse position; Unity returns the
            // data it stored for that pointer id, or null when it has none.
            return new PointerEventData(eventSystem) { position = Input.mousePosition };
        }
    }

    public class StandaloneInputModule : PointerInputModule { }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : UIBehaviour
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }

        public Transition transition = Transition.ColorTint;
        public bool interactable = true;
        public Graphic targetGraphic;

        public Animator animator { get { return GetComponent<Animator>(); } }

        public bool IsInteractable() { return interactable && enabled; }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : Events.UnityEvent { }

        private readonly ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } }
    }

    public class CanvasScaler : UIBehaviour
    {
        public float scaleFactor = 1f;
    }
}
