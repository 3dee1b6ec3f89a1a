/*
 * Tells the scene service once this empty scene has started.
 */
using ValnoNor;
using UnityEngine;

public class EmptyScene : MonoBehaviour
{
    void Start()
    {
        Services.Scene.EmptySceneLoaded();
    }
}
