/*
 * Drives the title screen's intro and outro clips and the two characters' sprite animations, and
 * hands each clip's end to a one-shot callback. Init must run before StartIntro or StartOutro.
 */
using System;
using UnityEngine;

public class TitleAnimations : MonoBehaviour {

	public AnimationClip Intro;
	public AnimationClip Outro;

	TitleCharAnimator _sarah;
	TitleCharAnimator _duck;

	Animation _anim; 

	Action OnIntroComplete;
	Action OnOutroComplete;


	public void Init() {

		_sarah = transform.Find("Characters/Sarah").GetComponent<TitleCharAnimator>();
		_sarah.Init();

		_duck = transform.Find("Characters/Duck").GetComponent<TitleCharAnimator>();
		_duck.Init();

		_anim = GetComponent<Animation>();
	}

	public void StartIntro(Action callback) {
		OnIntroComplete = callback;
		_anim.clip = Intro; 
		_anim.Play();
	}

	public void StartOutro(Action callback) {

		OnOutroComplete = callback;
		// Both characters leave idle here and go back to it only in IntroComplete.
		_sarah.SetIdle(false);
		_duck.SetIdle(false);


		_anim.clip = Outro; 
		_anim.Play();
	}

	/// <summary>
	/// Nothing here calls these private methods; Unity can invoke them by name as animation events.
	/// </summary>
	void PlaySarahSpriteAnimation(string animName) {
		_sarah.PlayAnimation(animName);
	}
	void PlayDuckSpriteAnimation(string animName) {
		_duck.PlayAnimation(animName);
	}

	void IntroStarted() {
		_sarah.PlayAnimation("WalkOn"); 
		_duck.PlayAnimation("WalkOn"); 
	}
	void OutroStarted() {
		_sarah.PlayAnimation("WalkOff");
		_duck.PlayAnimation("WalkOff");
	}

	void IntroComplete() {
		_sarah.SetIdle(true);
		_duck.SetIdle(true);

		if(OnIntroComplete != null) {
			OnIntroComplete();
			// Clearing the callback after the call turns a repeated completion event into a no-op.
			OnIntroComplete = null;
		}
		
	}
	void OutroComplete() {
		if(OnOutroComplete != null) {
			OnOutroComplete();
			OnOutroComplete = null;
		}
	}

	void OnDestroy() {
		_sarah = null;
		_duck = null;
		_anim = null;
	}
}
