/*
 * Runs a looping help sequence. Each step sets a sprite and plays a voice-over, starts that step's
 * finger clip when the voice-over begins, and moves on 0.75s after it ends. Setup must run before
 * Show, and a derived Setup must fill _sprites and _voiceOver with entries that match by index.
 * Hide or OnDestroy unsubscribes and stops the audio.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class HelpDisplay : MonoBehaviour {

	private tk2dBaseSprite _sprite;
	protected List<string> _sprites;
	protected List<string> _voiceOver;
	public List<AnimationClip> _animations;
	protected int _index;

	protected Animation _fingerAnimation;
	protected float _voDelayTime = 0.75f;

	public virtual void Setup() {
		_sprite = transform.Find("Sprite").GetComponent<tk2dBaseSprite>();

		ValnoNor.Services.Sound.VOChannel.Stop();
		ValnoNor.Services.Sound.VOChannel.ClearQueue();

		_fingerAnimation = transform.Find("FingerAnimation").GetComponent<Animation>();
	}

	public virtual void Show() {
		_index = 0;
		ValnoNor.Services.Sound.VOChannel.OnAudioStarted += VoiceOverStarted;
		StartNextHelp(0f);
		ValnoNor.Services.Sound.VOChannel.OnAudioComplete += VoiceOverComplete;
	}

	public virtual void StartNextHelp(float delay) {
		_sprite.SetSprite(_sprites[_index]);
		// Plays at volume 0.9; the delay is 0 for the first step and _voDelayTime afterwards.
		ValnoNor.Services.Sound.VOChannel.Play(_voiceOver[_index], 0.9f, false, delay);
	}

	protected virtual void VoiceOverStarted(AudioVO vo) {
		// The name check ignores start events from voice-overs that do not belong to the current
		// step.
		if(vo.ClipName == _voiceOver[_index]) {
			if(_animations.Count > _index) {
				_fingerAnimation.AddClip(_animations[_index], _animations[_index].name);
				_fingerAnimation.clip = _animations[_index];
				_fingerAnimation.Play();
			}
		}
	}

	protected virtual void VoiceOverComplete(AudioVO vo) {
		if(vo.ClipName == _voiceOver[_index]) {
			// Rewinds the clip to its first frame and holds it there with speed 0 until the next
			// voice-over starts; a voice-over with no clip has nothing to rewind.
			if(_animations.Count > _index) {
				_fingerAnimation[_animations[_index].name].time = 0f;
				_fingerAnimation[_animations[_index].name].speed = 0f;
				_fingerAnimation.Play();
			}

			// The index wraps, so with four entries step 3 is followed by step 0 and the help
			// repeats until it is hidden.
			_index++;
			if (_index >= _sprites.Count) { 
				_index = 0;
			}
			StartNextHelp(_voDelayTime);
		}
	}

	public virtual void Hide() {
		ValnoNor.Services.Sound.VOChannel.OnAudioStarted -= VoiceOverStarted;
		ValnoNor.Services.Sound.VOChannel.OnAudioComplete -= VoiceOverComplete;
		ValnoNor.Services.Sound.VOChannel.Stop();
	}

	protected virtual void OnDestroy() {
		Hide();
	}
}
