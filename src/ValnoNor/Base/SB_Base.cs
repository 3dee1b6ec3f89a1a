/*
 * Base component that tags log output with the concrete type name, muting all of it when
 * _debugEnabled is false, and calls Start from Awake so startup runs once.
 */
using System;

namespace ValnoNor.Base
{
	using UnityEngine;

	public class SB_Base : MonoBehaviour
	{
		protected bool _startupDone;

		protected int _gameObjectLayer;

		protected bool _debugEnabled = true;

		protected void log(object msg)
		{
			if(!_debugEnabled)
			{
				return;
			}
			Debug.Log("[" + this.GetType() + "] " + msg);
		}

		protected void warn(object msg)
		{
			if(!_debugEnabled)
			{
				return;
			}
			Debug.LogWarning("[" + this.GetType() + "] " + msg);
		}

		protected void error(object msg)
		{
			if(!_debugEnabled)
			{
				return;
			}
			Debug.LogError("[" + this.GetType() + "] " + msg);
		}
		
		protected void exception(Exception e)
		{
			if(!_debugEnabled)
			{
				return;
			}
			Debug.LogException(e);
		}
		
		protected virtual void Awake()
		{
			// The layer is read once here, so later layer changes are not picked up.
			_gameObjectLayer = gameObject.layer;
			// so our Start() is called even if object is not enabled
			if (!_startupDone)
				Start();
		}

		protected virtual void Start()
		{
			// to prevent double-start
			if(_startupDone)
				return;
			// Awake's call and Unity's own later Start call both reach this point, and only the
			// first gets past the check.
			_startupDone = true;
		}
	}
}
