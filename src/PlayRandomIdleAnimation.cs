/*
 * An endless coroutine waits a random interval that respects pausing, then plays a random
 * animation on this object's sprite animator if that animator is idle, avoiding an immediate
 * repeat where it can.
 */
using System.Collections;
using System.Collections.Generic;
using ValnoNor;
using UnityEngine;

public class PlayRandomIdleAnimation : ScaryBehaviour {

	public List<string> AnimationsToPlay;
	public float MinRange;
	public float MaxRange;

    private tk2dSpriteAnimator _anim;
    private string _lastAnim;
	// Use this for initialization
	
    public override void Start () 
    {
		base.Start();
		_anim = GetComponent<tk2dSpriteAnimator>();
        Invoke("DelayedStart", 0.1f);
	}

    private void DelayedStart()
    {
        StartCoroutine(PlayAnimation());
    }

    private IEnumerator PlayAnimation()
    {
        while(true)
        {
            // The delay is in seconds between MinRange and MaxRange, since it is reduced by
            // Time.deltaTime each frame.
            float delay = Random.Range(MinRange, MaxRange);
            while(delay > 0)
            {
                // While _paused is set, the countdown freezes but the loop still yields once per
                // frame.
                if(!_paused) delay -= Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            if(_anim.Playing == false)
            {
                string animToPlay = AnimationsToPlay[Random.Range(0, AnimationsToPlay.Count)];

                if(AnimationsToPlay.Count > 1)
                {
                    //Tries to pick different anim if possible
                    for (int i = 0; animToPlay == _lastAnim && i < 50; i ++) 
                    {
                        animToPlay = AnimationsToPlay[Random.Range(0, AnimationsToPlay.Count)];
                    }
                }

                _anim.Play(animToPlay);
                _lastAnim = animToPlay;
            }
            else
            {
                // If the animator is busy, the loop waits one frame and then draws a whole new
                // delay, so each busy check costs a full random interval.
                yield return new WaitForEndOfFrame();
            }
        }
    }
}
