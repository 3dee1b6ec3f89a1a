/*
 * Serializable record pairing a scene name with whether it is buildable.
 */
using System;

namespace Scaffolding
{
[Serializable]
public class SBSceneData
{
    public string SceneName;
    public bool Buildable;
}
}
