using UnityEngine;
using UnityEngine.UI;

public class ScaleCanvasToAspectRatio : MonoBehaviour {

	// Use this for initialization
	void Awake () {
	
		UnityEngine.UI.CanvasScaler s = GetComponent<UnityEngine.UI.CanvasScaler> ();
		// Scales by the height-to-width ratio times 1.5, so a 3:2 screen gives exactly 1; the
		// editor always uses 1.
		float f = (float)Screen.height / (float)Screen.width * 1.5f;
		if (Application.isEditor)
		{
			f = 1f;
		}
		Debug.Log (f);
		s.scaleFactor = f;
	
	}

}
