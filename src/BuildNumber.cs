/*
 * Shows a placeholder in the editor, and in player builds BUILD_NUMBER prefixed with '#'.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof(Text))]
public class BuildNumber : MonoBehaviour {
	public const string BUILD_NUMBER = "_EDITOR_";

	void Awake()
	{
		Text t = GetComponent<Text> ();
		
		t.text = Application.isEditor ? "####"
			:
			"#" + BUILD_NUMBER;
	}
}
