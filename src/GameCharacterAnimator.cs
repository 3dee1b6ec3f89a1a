/*
 * Plays a character's tk2d sprite clips, named "CharName/animName", and plays a quack sound for
 * the Quack clip. It also cycles through encouragement clips and fills idle time with random
 * blinks or idles. A timer in UpdateLoop fires DoBlink every 2 to 5 seconds, but DoBlink acts only
 * while the animator is idle and blinking is enabled. Blinking turns off when any clip other than
 * BlinkAnim starts, and turns back on when any clip completes.
 */
using UnityEngine;
using System;

public class GameCharacterAnimator : ValnoNor.ScaryBehaviour
{
    public string CharName;
    public string[] EncourageAnims;
    public string BlinkAnim;
    
    #region Blink Variables
    const float MIN_BLINK_TIME = 2f;
    const float MAX_BLINK_TIME = 5f;
    #endregion

    Action OnSpriteAnimComplete;

    string _currentAnimPath;

    int _encIdx;

    tk2dSpriteAnimator _spriteAnim;

    public override void Start()
    {
        base.Start();

        _spriteAnim = transform.GetChild(0).GetComponent<tk2dSpriteAnimator>();
        _spriteAnim.AnimationCompleted += HandleAnimationComplete;

        // Starts the encouragement cycle at a random entry, then PlayEncourageAnim steps forward
        // and wraps; with three entries starting at 2, the order is 2, 0, 1.
        _encIdx = UnityEngine.Random.Range(0, EncourageAnims.Length);
    }

    public virtual void PlaySpriteAnim(string animName)
    {
        _blinkEnabled = animName == BlinkAnim;

        _currentAnimPath = GetAnimPath(animName);

        _spriteAnim.Play(_currentAnimPath);
        CheckForSFX(animName);
    }

    protected virtual void CheckForSFX(string animName)
    {
        switch (animName)
        {
            case "Quack":
                ValnoNor.Services.Sound.SFXChannel.Play(Sounds.SndQuack2, 1f, false, 0.2f);
                break;

            default:
                break;
        }
    }

    void HandleAnimationComplete(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip)
    {
        // Only the clip this script last started raises OnSpriteAnimComplete, and clearing the
        // path afterwards stops a later completion of that clip from raising it again.
        if (clip.name == _currentAnimPath)
        {
            if (OnSpriteAnimComplete != null)
                OnSpriteAnimComplete();

            _currentAnimPath = string.Empty;
        }

        _blinkEnabled = true;
    }

    public virtual void DoBlink()
    {
        if (!_spriteAnim.Playing && _blinkEnabled)
        {
            // Range(0, 3) yields 0, 1 or 2, so Idle1, Idle2 and Blink are equally likely.
            int rand = UnityEngine.Random.Range(0, 3);

            string anim = "Blink";
            if (rand == 0)
                anim = "Idle1";
            else if (rand == 1)
                anim = "Idle2";

            PlaySpriteAnim(anim);
        }
    }

    public virtual void PlayEncourageAnim()
    {
        PlaySpriteAnim(EncourageAnims[_encIdx]);
        _encIdx++;
        if(_encIdx >= EncourageAnims.Length)
        {
            _encIdx = 0;
        }
    }

    protected override void OnDestroy()
    {
        OnSpriteAnimComplete = null;
        _spriteAnim = null;

        base.OnDestroy();
    }

    #region Blink
    float _blinkCounter;
    float _blinkTime;
    bool _blinkEnabled;
    public override void UpdateLoop()
    {
        base.UpdateLoop();

        UpdateBlinkTime();
    }

    void UpdateBlinkTime()
    {
        // _blinkTime starts at 0, so the first update calls DoBlink at once and then draws a fresh
        // 2 to 5 second interval.
        if (_blinkCounter >= _blinkTime)
        {
            DoBlink();
            ResetBlinkTime();
        }
        else
        {
            _blinkCounter += Time.deltaTime;
        }
    }

    void ResetBlinkTime()
    {
        _blinkCounter = 0;
        _blinkTime = UnityEngine.Random.Range(MIN_BLINK_TIME, MAX_BLINK_TIME);
    }
    #endregion

    #region SpriteUtils
    string GetAnimPath(string animName)
    {
        return CharName+"/"+animName;
    } 
    #endregion
}
