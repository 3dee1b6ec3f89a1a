using UnityEngine;

namespace Scaffolding
{
/// <summary>
/// Turns the pointer into pressed and released events each frame. The tracker handed out follows
/// the pointer while it is held.
/// </summary>
public class InputManager : MonoBehaviour
{
    public delegate void InputEvent(InputTracker tracker);
    public event InputEvent EventPressed;
    public event InputEvent EventReleased;

    private InputTracker _tracker;
    private StandaloneInput _standaloneInput;

    /// <summary>
    /// The scene's input module, which tells which UI object the press is over.
    /// </summary>
    public StandaloneInput GetStandaloneInput()
    {
        if (_standaloneInput == null)
        {
            _standaloneInput = FindObjectOfType<StandaloneInput>();
        }
        return _standaloneInput;
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            _tracker = new InputTracker();
            _tracker.Position = Input.mousePosition;
            if (EventPressed != null) EventPressed(_tracker);
        }

        if (_tracker == null)
        {
            return;
        }

        _tracker.Position = Input.mousePosition;
        if (Input.GetMouseButtonUp(0))
        {
            InputTracker released = _tracker;
            _tracker = null;
            if (EventReleased != null) EventReleased(released);
        }
    }
}

/// <summary>
/// One press: its screen position, kept up to date until it is released.
/// </summary>
public class InputTracker
{
    public Vector3 Position;
}
}
