/*
 * Links the required tk2dCameraAnchor to the Camera on the object found at PathToCamera, on Start
 * and again after each level load.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent (typeof(tk2dCameraAnchor))]
public class AttachCameraToAnchor : MonoBehaviour
{
	/// <summary>
	/// The path to camera.
	/// </summary>
	public string PathToCamera = "GameCamera/tk2dCamera";

	public bool AttachInAwake;

	void Start ()
	{
		Attach ();
	}
	void OnLevelWasLoaded()
	{
		Attach ();
	}

	private void Attach()
	{
		GameObject g = GameObject.Find (PathToCamera);
		tk2dCameraAnchor c = GetComponent<tk2dCameraAnchor> ();
		// If the anchor component is missing but the object is found, nothing happens; a missing
		// object logs a warning.
		if (c != null && g != null)
		{
			Camera cam = g.GetComponent<Camera> ();
			c.AnchorCamera = cam;
			c.ForceUpdateTransform();
		}
		else if (g == null)
			Debug.LogWarning("Cannot find "+PathToCamera+" in the scene.");
	}
}
