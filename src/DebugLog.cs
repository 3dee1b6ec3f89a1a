/*
 * An on-screen log viewer for development player builds. It survives scene loads, keeps a single
 * instance, appends each received log message to one string, and shows it in a scroll view that a
 * corner button toggles.
 */
using UnityEngine;

public class DebugLog: MonoBehaviour
{
	Vector2 scrollPosition;
	bool _showText;
	private string _log = string.Empty;
	void Awake()
	{
		// Editor sessions and non-debug builds remove the viewer at once, before it subscribes to
		// log messages.
		if (Debug.isDebugBuild == false || Application.isEditor)
		{
			DestroyImmediate(this.gameObject);
		}
		else
		{
			DontDestroyOnLoad( this.gameObject );
			
			DebugLog[] array = FindObjectsOfType<DebugLog>();
			
			// If we already have an instance of this, destroy the DebugLog
			// which was just created.
			if( array.Length > 1 )
			{
				Destroy( this.gameObject );
				return;
			}

			Application.logMessageReceived += HandleLog;
		}
	}

	private void HandleLog (string logString, string stackTrace, LogType type)
	{
		// Plain logs are followed by a blank line; warnings, errors and exceptions carry their
		// stack trace instead.
		if (type == LogType.Log)
		{
			_log += logString + "\n\n";
		}
		else
		{
			_log += logString + "\n" + stackTrace + "\n";
		}
	}

	void OnGUI() 
	{
		if (GUI.Button (new Rect (Screen.width - 100, Screen.height - 100, 100, 100), "Logs"))
		{
			_showText = !_showText;
		}

		if (_showText)
		{
			scrollPosition = GUILayout.BeginScrollView (scrollPosition, GUILayout.Width (Screen.width), GUILayout.Height (Screen.height - 100));
			GUILayout.TextArea (_log);

			if (GUILayout.Button ("Clear"))
			{
				_log = string.Empty;
			}
			
			GUILayout.EndScrollView ();
		}
	}

	void OnDestroy()
	{
		Application.logMessageReceived -= HandleLog;
	}
}
