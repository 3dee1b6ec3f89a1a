using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace Scaffolding
{
/// <summary>
/// Lives in the first scene and is kept across scenes. Once started it shows the starting views and
/// overlays listed for the active scene, in StartingViewIndex order, and does so again after each
/// scene load. Views are the AbstractViews of the loaded scene.
/// </summary>
public class ViewManager : ViewManagerBase
{
    public List<ScaffoldingStartingView> StartingViews = new List<ScaffoldingStartingView>();

    private List<AbstractView> _sceneViews = new List<AbstractView>();
    private int _sceneRequests;

    /// <summary>
    /// Hands back the action that starts the manager; the views show a frame later, once the
    /// scene's objects have started.
    /// </summary>
    public Action OverrideStartupSequence()
    {
        return () => StartCoroutine(ShowSceneNextFrame());
    }

    private IEnumerator ShowSceneNextFrame()
    {
        yield return null;
        ShowStartingViews();
    }

    /// <summary>
    /// Shows the loading overlay, hides the current views, loads the scene, shows its starting views
    /// and closes the overlay, unless a later request is still on its way.
    /// </summary>
    public void RequestScene(LoadSceneType type, string sceneName, Type loadingOverlayType)
    {
        StartCoroutine(ChangeScene(sceneName, loadingOverlayType));
    }

    public void RequestSceneImmediately(string sceneName)
    {
        StartCoroutine(ChangeScene(sceneName, null));
    }

    private IEnumerator ChangeScene(string sceneName, Type loadingOverlayType)
    {
        _sceneRequests++;
        if (loadingOverlayType != null)
        {
            AbstractView overlay = RequestOverlay(loadingOverlayType);
            while (!IsShowComplete(overlay)) yield return null;
        }

        foreach (AbstractView view in _shownViews.ToList()) view.OnHideStart();
        while (_shownViews.Count > 0) yield return null;

        // The load happens at the end of this frame; the coroutine goes on once it has started.
        SceneManager.LoadScene(sceneName);
        yield return null;
        ShowStartingViews();

        _sceneRequests--;
        if (loadingOverlayType != null && _sceneRequests == 0) RequestOverlayClose(loadingOverlayType);
    }

    private void ShowStartingViews()
    {
        Scene scene = SceneManager.GetActiveScene();
        _shownViews.Clear();
        _sceneViews = scene.GetRootGameObjects().SelectMany(root => root.GetComponentsInChildren<AbstractView>(true)).ToList();
        foreach (AbstractView view in _sceneViews) view.Setup(this);

        List<ScaffoldingStartingView> entries = StartingViews.Where(e => e.SceneName == scene.name).OrderBy(e => e.StartingViewIndex).ToList();
        foreach (AbstractView view in _sceneViews)
        {
            if (!entries.Any(e => e.StartingViewType == ViewType.View && e.StartingViewName == view.name)) view.gameObject.SetActive(false);
        }

        foreach (ScaffoldingStartingView entry in entries)
        {
            if (entry.StartingViewType == ViewType.Overlay) RequestOverlay(OverlayTypeFor(entry.StartingViewName));
            else ShowView(entry.StartingViewName);
        }
    }

    public void ShowView(string viewName)
    {
        AbstractView view = _sceneViews.Find(v => v.name == viewName);
        if (_shownViews.Contains(view)) return;
        _shownViews.Add(view);
        ShowView(view);
    }

    public void HideView(string viewName)
    {
        AbstractView view = _shownViews.Find(v => v.name == viewName);
        if (view != null) view.OnHideStart();
    }
}
}
