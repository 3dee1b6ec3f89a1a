/*
 * Renders the attached camera by hand during OnGUI, at the back-most GUI depth, instead of
 * automatically.
 */
using UnityEngine;

public class GUILayerCamera : MonoBehaviour
{
    Camera _camera;

    void Start()
    {
        _camera = transform.GetComponent<Camera>();
        // Disabled so Unity skips its normal render; only the explicit Render call in OnGUI draws
        // it.
        _camera.enabled = false;
    }

    void OnGUI()
    {
        GUI.depth = int.MaxValue;
        _camera.Render();
        GUI.depth = 0;
    }
}
