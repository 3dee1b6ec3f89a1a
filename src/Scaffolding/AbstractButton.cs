/*
 * A component that only stores callbacks and runs them when something else calls ButtonPressed or
 * ButtonDown, since it detects no input of its own. The pressed path runs two lists and the down
 * path a third. Setup links the view whose InputsEnabled flag gates every call, and
 * ToggleEnabledInput sets the button's own flag, so either one can mute the button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Scaffolding
{
/// <summary>
/// A view's button. Pressing it runs its handlers, but only while both the button and its view take
/// input. A handler added twice runs once.
/// </summary>
public class AbstractButton : MonoBehaviour
{
    protected AbstractView _view;
    private bool _enabled = true;

    private readonly List<Action<AbstractButton>> _pressedHandlers = new List<Action<AbstractButton>>();
    private readonly List<Action> _pressedHandlersNoButton = new List<Action>();
    private readonly List<Action> _downHandlersNoButton = new List<Action>();

    public bool Enabled
    {
        get { return _enabled; }
    }

    public virtual void Setup(AbstractView view)
    {
        _view = view;
    }

    public virtual void ToggleEnabledInput(bool enabled)
    {
        _enabled = enabled;
    }

    public void AddButtonPressedHandler(Action<AbstractButton> handler)
    {
        if (!_pressedHandlers.Contains(handler)) _pressedHandlers.Add(handler);
    }

    public void AddButtonPressedHandlerNoButton(Action handler)
    {
        if (!_pressedHandlersNoButton.Contains(handler)) _pressedHandlersNoButton.Add(handler);
    }

    public void AddButtonDownHandlerNoButton(Action handler)
    {
        if (!_downHandlersNoButton.Contains(handler)) _downHandlersNoButton.Add(handler);
    }

    private bool TakesInput()
    {
        // With no view set (Setup never called, or called with null), the button's own flag alone
        // decides.
        return _enabled && (_view == null || _view.InputsEnabled);
    }

    public virtual void ButtonPressed()
    {
        if (!TakesInput()) return;

        // Each list runs from a copy, so a handler that adds another during a press leaves this
        // loop unchanged and the new one first runs on the next press. Handlers that take the
        // button run before the parameterless ones.
        foreach (Action<AbstractButton> handler in _pressedHandlers.ToArray()) handler(this);
        foreach (Action handler in _pressedHandlersNoButton.ToArray()) handler();
    }

    public void ButtonDown()
    {
        if (!TakesInput()) return;

        foreach (Action handler in _downHandlersNoButton.ToArray()) handler();
    }
}
}
