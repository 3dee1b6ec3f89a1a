/*
 * Plays named finger sprite animations and passes an animation-end signal to OnAnimationComplete,
 * which the animated help display subscribes to.
 */
using System;
using UnityEngine;

public class FingerAnimationEvents : MonoBehaviour {

	private tk2dSpriteAnimator _finger;

	public Action OnAnimationComplete;

	// Use this for initialization
	private void Start () {
		_finger = GetComponentInChildren<tk2dSpriteAnimator>();

	}

	/// <summary>
	/// Nothing here calls these private methods; Unity can invoke them by name as animation events.
	/// </summary>
	private void Tap() {
		PlaySpriteAnimation("Tap");
	}

	private void Press() {
		PlaySpriteAnimation("Press");
	}

	private void Release() {
		PlaySpriteAnimation("Idle");
	}

	private void PlaySpriteAnimation(string animName) {
		if (_finger != null){
			_finger.Play ("Finger/" + animName);
		}
	}

	private void AnimComplete() {
		if(OnAnimationComplete != null) { 
			OnAnimationComplete();
		}
	}

}
