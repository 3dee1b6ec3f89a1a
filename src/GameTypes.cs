/*
 * Serializable structs describing UI navigation flow, plus game-type and location enums. A
 * FlowItem pairs an entry point and button name with a FlowOption and a FlowPopupOption, and the
 * popup's list holds further FlowOptions.
 */
using System;
using System.Collections.Generic;
using Scaffolding;
public enum GameType
{
    None,
    Feeding,
    Caring,
    Cleaning,
    Exercising,
    Water,
    Celebration
}

[Serializable]
public struct FlowItem
{
    public string EntryPoint;
    public string ButtonName;
    public FlowOption Options;
    public FlowPopupOption PopupOptions;
}

[Serializable]
public struct FlowOption
{
    public ViewType OpenAsType;
    public ViewOpenType OpenOrCloseView;
    public string TransitionType;
    public string PopupType;
    public string ExitPoint;
}

[Serializable]
public struct FlowPopupOption
{
    public string BodyText;
    public string YesText;
    public string NoText;
    public List<FlowOption> Options;
}

/// <summary>
/// Records the open view, the open overlays and the transition at one moment.
/// </summary>
[Serializable]
public struct FlowSnapshot
{
    public string OpenView;
    public List<string> OpenOverlays;
    public string Transition;
}

public enum LocationType
{
    None,
    LocationPark,
    LocationWoods,
    LocationField,
    LocationBeach,
    LocationSnow,
    NotInLocation
}
