using System.Collections.Generic;
using UnityEngine;

namespace Scaffolding
{
/// <summary>
/// A table of flow items: which view or overlay a button of a view opens or closes. Each move
/// remembers what was showing, so a back button can return to it.
/// </summary>
public class FlowController : MonoBehaviour
{
    public List<FlowItem> FlowItems = new List<FlowItem>();

    private readonly List<FlowSnapshot> _snapshots = new List<FlowSnapshot>();

    private ViewManager Manager
    {
        get { return FindObjectOfType<ViewManager>(); }
    }

    public bool HasInformationForView(string viewName, string buttonName)
    {
        return FlowItems.Exists(i => i.EntryPoint == viewName && i.ButtonName == buttonName);
    }

    public void SetItem(AbstractView view, string buttonName)
    {
        FlowItem item = FlowItems.Find(i => i.EntryPoint == view.name && i.ButtonName == buttonName);

        FlowSnapshot snapshot = new FlowSnapshot();
        snapshot.OpenView = view.name;
        snapshot.OpenOverlays = Manager.ShowingOverlayNames();
        snapshot.Transition = item.Options.TransitionType;
        _snapshots.Add(snapshot);

        FlowOption option = item.Options;
        bool open = option.OpenOrCloseView == ViewOpenType.Open;
        if (option.OpenAsType == ViewType.Overlay)
        {
            if (open) Manager.RequestOverlay(Manager.OverlayTypeFor(option.ExitPoint));
            else Manager.RequestOverlayClose(Manager.OverlayTypeFor(option.ExitPoint));
        }
        else if (open)
        {
            Manager.HideView(view.name);
            Manager.ShowView(option.ExitPoint);
        }
        else
        {
            Manager.HideView(option.ExitPoint);
        }
    }

    /// <summary>
    /// Goes back to what was showing before the last move: its view, and only its overlays.
    /// </summary>
    public void RestoreSnapshot(AbstractView view, string buttonName)
    {
        if (_snapshots.Count == 0) return;
        FlowSnapshot snapshot = _snapshots[_snapshots.Count - 1];
        _snapshots.RemoveAt(_snapshots.Count - 1);

        foreach (string overlay in Manager.ShowingOverlayNames())
        {
            if (!snapshot.OpenOverlays.Contains(overlay)) Manager.RequestOverlayClose(Manager.OverlayTypeFor(overlay));
        }
        foreach (string overlay in snapshot.OpenOverlays)
        {
            Manager.RequestOverlay(Manager.OverlayTypeFor(overlay));
        }
        if (snapshot.OpenView != view.name)
        {
            Manager.HideView(view.name);
            Manager.ShowView(snapshot.OpenView);
        }
    }
}
}
