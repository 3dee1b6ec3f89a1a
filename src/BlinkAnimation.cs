/*
 * Each time a random countdown expires, this plays a random animation on this object's sprite
 * animator, unless the watched animator is busy. Setup must run first, because it fetches the
 * animator and seeds the first delay.
 */
using System.Collections.Generic;
using UnityEngine;
using ValnoNor;

public class BlinkAnimation : ScaryBehaviour {

    public tk2dSpriteAnimator AnimatorToWatch;
	public List<string> AnimationsToPlay;
	public float MinRange;
	public float MaxRange;

    private tk2dSpriteAnimator _anim;
    private string _lastAnim;
    private float _blinkDelay;

    public override void Setup() 
    {
		base.Setup();
        _anim = GetComponent<tk2dSpriteAnimator>();
		_blinkDelay = Random.Range(MinRange, MaxRange);
    }

    public override void UpdateLoop()
    {
        _blinkDelay -= Time.deltaTime;

        if(_blinkDelay <= 0)
        {
            // The delay resets even when playback is skipped, so a busy watched animator just
            // postpones the next attempt by a fresh random interval.
            _blinkDelay = Random.Range(MinRange, MaxRange);

            if(AnimatorToWatch == null || AnimatorToWatch.Playing == false)
	        {
				// Integer Random.Range excludes its upper bound, so the index stays inside the
				// list; the list must hold at least one name.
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
	    }
    }

    public void ForceStop()
    {
        if(_anim != null)
        {
		    _anim.StopAndResetFrame();	
        }
    }

    public bool IsPlaying()
    {
        if(_anim != null)
        {
		    return _anim.Playing;	
        }
        return false;
    }

}
