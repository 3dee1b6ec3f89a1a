/*
 * Draws ButtonTexture as an IMGUI button in the top-left corner at the texture's pixel size, and
 * calls ButtonCallback when it is clicked.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class GUIButton : MonoBehaviour {

	public Texture ButtonTexture;
	public System.Action ButtonCallback;
	public GUIStyle Style;
	
	void OnGUI()
	{
		Matrix4x4 tempMat = GUI.matrix;
		GUI.depth = 1000;

		if (GUI.Button(new Rect(0, 0, ButtonTexture.width, ButtonTexture.height), ButtonTexture,Style))
		{
			if (ButtonCallback != null) ButtonCallback();
		}

		GUI.depth = 0;

		GUI.matrix = tempMat;
		
		
	}
}
