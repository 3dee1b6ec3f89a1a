using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Scaffolding
{
/// <summary>
/// Keeps the showing views and the overlays. Overlays are made on request from the templates, set
/// up once, shown, and destroyed after they hide. A modal overlay turns off the inputs of the views
/// below it until it hides, unless another modal overlay still covers them.
/// </summary>
public abstract class ViewManagerBase : MonoBehaviour
{
    public List<AbstractView> OverlayTemplates = new List<AbstractView>();

    protected readonly List<AbstractView> _shownViews = new List<AbstractView>();
    private readonly List<AbstractView> _overlays = new List<AbstractView>();
    private readonly HashSet<AbstractView> _showComplete = new HashSet<AbstractView>();
    private readonly Dictionary<AbstractView, List<AbstractView>> _coveredBy = new Dictionary<AbstractView, List<AbstractView>>();
    private readonly Dictionary<Type, SObject> _pendingData = new Dictionary<Type, SObject>();

    public AbstractView RequestOverlay<T>(bool modal = false) where T : AbstractView
    {
        return RequestOverlay(typeof(T), modal);
    }

    /// <summary>
    /// Returns the showing overlay of that type, or makes, sets up and shows a new one.
    /// </summary>
    public AbstractView RequestOverlay(Type type, bool modal = false)
    {
        AbstractView overlay = FindOverlay(type);
        if (overlay != null) return overlay;

        AbstractView template = OverlayTemplates.Find(t => t.GetType() == type);
        overlay = Instantiate(template);
        overlay.name = template.name;
        overlay.transform.SetParent(transform, false);
        overlay.gameObject.SetActive(true);

        if (modal)
        {
            List<AbstractView> below = _shownViews.Concat(_overlays).ToList();
            foreach (AbstractView view in below) view.ToggleEnabledInputs(false);
            _coveredBy[overlay] = below;
        }

        _overlays.Add(overlay);
        overlay.Setup(this);
        ShowView(overlay);
        return overlay;
    }

    protected void ShowView(AbstractView view)
    {
        SObject data;
        if (_pendingData.TryGetValue(view.GetType(), out data)) _pendingData.Remove(view.GetType());
        view.OnShowStart(data);
    }

    public T GetOverlay<T>() where T : AbstractView
    {
        return FindOverlay(typeof(T)) as T;
    }

    public bool IsOverlayShowing<T>() where T : AbstractView
    {
        return FindOverlay(typeof(T)) != null;
    }

    public void RequestOverlayClose<T>() where T : AbstractView
    {
        RequestOverlayClose(typeof(T));
    }

    public void RequestOverlayClose(Type type)
    {
        AbstractView overlay = FindOverlay(type);
        if (overlay == null) return;
        _overlays.Remove(overlay);
        overlay.OnHideStart();
    }

    /// <summary>
    /// Hides the overlay at once, without its transition.
    /// </summary>
    public void RequestOverlayForceClose<T>() where T : AbstractView
    {
        AbstractView overlay = FindOverlay(typeof(T));
        if (overlay == null) return;
        _overlays.Remove(overlay);
        overlay.OnHideComplete();
    }

    public void SendDataToView<T>(SObject data) where T : AbstractView
    {
        _pendingData[typeof(T)] = data;
    }

    public List<string> ShowingOverlayNames()
    {
        return _overlays.Select(o => o.name).ToList();
    }

    public Type OverlayTypeFor(string overlayName)
    {
        return OverlayTemplates.Find(t => t.name == overlayName).GetType();
    }

    public bool IsShowComplete(AbstractView view)
    {
        return _showComplete.Contains(view);
    }

    public virtual void ViewShowComplete(AbstractView view)
    {
        _showComplete.Add(view);
    }

    /// <summary>
    /// A hidden overlay is destroyed and gives back the inputs it took; a hidden view is turned off.
    /// </summary>
    public virtual void ViewHideComplete(AbstractView view)
    {
        _showComplete.Remove(view);
        if (view.transform.parent == transform)
        {
            _overlays.Remove(view);
            RestoreInputs(view);
            Destroy(view.gameObject);
        }
        else
        {
            _shownViews.Remove(view);
            view.gameObject.SetActive(false);
        }
    }

    private void RestoreInputs(AbstractView overlay)
    {
        List<AbstractView> below;
        if (!_coveredBy.TryGetValue(overlay, out below)) return;
        _coveredBy.Remove(overlay);
        foreach (AbstractView view in below)
        {
            if (view != null && !_coveredBy.Values.Any(list => list.Contains(view))) view.ToggleEnabledInputs(true);
        }
    }

    private AbstractView FindOverlay(Type type)
    {
        return _overlays.Find(o => o != null && o.GetType() == type);
    }
}
}
