/*
 * Serializable record naming a scene's starting view by name, index and view type.
 */
using System;

namespace Scaffolding
{

[Serializable]
public class ScaffoldingStartingView
{
    public string SceneName;
    public string StartingViewName;
    public int StartingViewIndex;
    public ViewType StartingViewType;
}
}
