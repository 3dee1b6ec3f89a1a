/*
 * Each help step advances only after both its voice-over and its finger animation have finished,
 * whichever ends second. Two flags record which one finished first, and StartNextHelp resets both.
 */
using UnityEngine;
using System;

public class AnimatedHelpDisplay : HelpDisplay {

	private FingerAnimationEvents _animEvents;
	private bool _waitForAnimFinish;
	private bool _waitForVO;

	public override void Show() {

		// Unlike the base Show, this needs a FingerAnimationEvents child and listens for its
		// completion signal. The start event is subscribed before the first clip is queued.
		_animEvents = GetComponentInChildren<FingerAnimationEvents>();
		_animEvents.OnAnimationComplete += AnimationComplete;

		_index = 0;
		ValnoNor.Services.Sound.VOChannel.OnAudioStarted += VoiceOverStarted;
		StartNextHelp(0f);
		ValnoNor.Services.Sound.VOChannel.OnAudioComplete += VoiceOverComplete;
	}

	protected override void VoiceOverStarted(AudioVO vo) {
		if(vo.ClipName == _voiceOver[_index]) {
			Debug.Log("Help --> VoiceOverStarted - " + vo.ClipName);
			StartAnimation();
		}
	}

	private void StartAnimation() {

		// When this index has no clip, Play() replays whichever clip was last assigned.
		if (_animations != null && _fingerAnimation != null){ 
			if (_animations.Count > _index) {
				_fingerAnimation.AddClip(_animations[_index], _animations[_index].name);
				_fingerAnimation.clip = _animations[_index];
			}

			_fingerAnimation.Play();
		}
	}
	protected virtual void MoveToNext() {
		_index++;
		if (_index >= _voiceOver.Count) { 
			_index = 0;
		}
		StartNextHelp(_voDelayTime);
	}
	public override void StartNextHelp(float delay) {
		_waitForAnimFinish = false;
		_waitForVO = false;
		base.StartNextHelp(delay);
	}

	protected override void VoiceOverComplete(AudioVO vo) {
		if(vo.ClipName == _voiceOver[_index]) {
			Debug.Log("Help --> VoiceOverComplete");
			// If the animation is still running, this only marks the voice-over as done, and
			// AnimationComplete advances later. For example, a voice-over ending at 3s and an
			// animation ending at 4s advance the step at 4s.
			if(!_waitForVO) {
				_waitForAnimFinish = true;
			} else {
				MoveToNext();
			}
		}
	}

	protected virtual void AnimationComplete() {
		if(!_waitForAnimFinish) {
			_waitForVO = true;
		} else {
			MoveToNext();
		}
	}

	protected override void OnDestroy() {
		
		// Show may never have run, leaving no events to leave.
		if (_animEvents != null) _animEvents.OnAnimationComplete -= AnimationComplete;

		base.OnDestroy();
	}
}
