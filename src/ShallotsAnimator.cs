/*
 * Makes Shallots jump whenever a voice clip whose name contains "SHALLOTS" starts on the VO
 * channel, and raises started and complete callbacks around that clip. The complete handler is
 * attached per clip and detached once the remembered clip finishes. OnDestroy detaches both
 * handlers from the shared sound service.
 */
using UnityEngine;
using System;
using static ValnoNor.Services;

public class ShallotsAnimator : MonoBehaviour {
    tk2dSpriteAnimator _shallotsAnim;

    string _currentShallotVO;

    public Action OnShallotVOStarted, OnShallotVOComplete;
    
    void Start()
    {
        Sound.VOChannel.OnAudioStarted += HandleVOStarted;

        _shallotsAnim = GetComponentInChildren<tk2dSpriteAnimator>();
    }

    private void HandleVOStarted(AudioVO vo)
    {
        if (vo.ClipName.ToString().Contains("SHALLOTS"))
        {
            // Subscribed once at a time; it is removed when the matching clip completes.
            Sound.VOChannel.OnAudioComplete -= HandleShallotVOComplete;
            Sound.VOChannel.OnAudioComplete += HandleShallotVOComplete;

            if (OnShallotVOStarted != null)
                OnShallotVOStarted();

            _currentShallotVO = vo.ClipName;

            _shallotsAnim.Play("Shallots/Jump");
        }
    }

    private void HandleShallotVOComplete(AudioVO vo)
    {
        // Only the most recently started Shallots clip counts, so if a second one starts before
        // the first finishes, the first clip's completion is ignored.
        if (vo.ClipName == _currentShallotVO)
        {
            Sound.VOChannel.OnAudioComplete -= HandleShallotVOComplete;

            if (OnShallotVOComplete != null)
                OnShallotVOComplete();
        }
    }
    
    void OnDestroy()
    {
        _shallotsAnim = null;

        Sound.VOChannel.OnAudioStarted -= HandleVOStarted;
        Sound.VOChannel.OnAudioComplete -= HandleShallotVOComplete;

        OnShallotVOStarted = null;
        OnShallotVOComplete = null;
    }
}
