/*
 * Declares app-wide enums across three namespaces: tutorial steps in the global namespace, view
 * and scene-loading options in Scaffolding, and scene identifiers in ValnoNor. ViewType and
 * ViewOpenType are the field types used by FlowOption.
 */
using Scaffolding;
using ValnoNor;
using UnityEngine;
using tk2dRuntime;

public enum TutorialSteps
{
    AnimalIntroduction,
    LookAround,
    PickUpAnimal,
    PlayWithAnimal,
    AnimalIsHungry,
    MoreGames,
    AddAnimalButton,
    AddAnimal,
    RemoveAnimal,
    MapButton,
    /// <summary>
    /// Complete is declared last, so its value is 10, the highest step.
    /// </summary>
    Complete
}


namespace Scaffolding
{
    public enum ViewType
    {
        View,
        Overlay
    }

    public enum ViewOpenType
    {
        Open,
        Close
    }

    public enum LoadSceneType
    {
        Load,
        LoadAdditive,
        LoadAsync,
        LoadAdditiveAsync
    }

    public enum SwipeDirection
    {
        Left,
        Right,
        Up,
        Down
    }
}

namespace ValnoNor
{
    public enum SBScene
    {
        /// <summary>
        /// None has value 0, so it is the default.
        /// </summary>
        None,
        MainApp,
        GameScene,
        ParentsArea,
        MinigameScene,
        FeedingMinigameScene,
        CleaningMinigameScene,
        CaringMinigameScene,
        ExercisingMinigameScene,
        WaterMinigameScene,
        CelebrationScene,
        Intro,
        MapScene,
        PhotoGallery,
        BadgeScene,
        Splash
    }
}
