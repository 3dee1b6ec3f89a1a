using System;
using UnityEngine;
using ValnoNor;

namespace Scaffolding
{
/// <summary>
/// A view or overlay run by a view manager. Showing activates it and then completes; hiding
/// completes at once. Subclasses that animate call the Complete methods when their transition ends,
/// and the manager is told of each.
/// </summary>
public abstract class AbstractView : ScaryBehaviour
{
    protected ViewManagerBase _manager;
    private bool _inputsEnabled = true;

    public bool InputsEnabled
    {
        get { return _inputsEnabled; }
    }

    /// <summary>
    /// Runs once, before the first show; sets up every child button, inactive ones included.
    /// </summary>
    public virtual void Setup(ViewManagerBase manager)
    {
        _manager = manager;
        foreach (AbstractButton button in GetComponentsInChildren<AbstractButton>(true))
        {
            button.Setup(this);
        }
    }

    public virtual void OnShowStart(SObject data)
    {
        gameObject.SetActive(true);
        OnShowComplete();
    }

    public virtual void OnShowComplete()
    {
        _manager.ViewShowComplete(this);
    }

    public virtual void OnHideStart()
    {
        OnHideComplete();
    }

    public virtual void OnHideComplete()
    {
        _manager.ViewHideComplete(this);
    }

    public AbstractButton GetButtonForName(string buttonName)
    {
        foreach (AbstractButton button in GetComponentsInChildren<AbstractButton>(true))
        {
            if (button.name == buttonName) return button;
        }
        return null;
    }

    /// <summary>
    /// Turns this view's buttons off or on as a group; each button keeps its own setting.
    /// </summary>
    public void ToggleEnabledInputs(bool enabled)
    {
        _inputsEnabled = enabled;
    }

    public AbstractView RequestOverlay<T>(bool modal = false) where T : AbstractView
    {
        return _manager.RequestOverlay<T>(modal);
    }

    public AbstractView RequestOverlay(Type type, bool modal = false)
    {
        return _manager.RequestOverlay(type, modal);
    }

    public void RequestOverlayClose<T>() where T : AbstractView
    {
        _manager.RequestOverlayClose<T>();
    }

    public void RequestOverlayForceClose<T>() where T : AbstractView
    {
        _manager.RequestOverlayForceClose<T>();
    }

    public void SendDataToView<T>(SObject data) where T : AbstractView
    {
        _manager.SendDataToView<T>(data);
    }
}
}
