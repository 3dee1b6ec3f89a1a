using UnityEngine;
using ValnoNor;

public class TitleCharAnimator : ScaryBehaviour
{
    //ANIM TIME CONSTANTS
    private const float IDLE_ANIM_TIME_MIN = 2;
    private const float IDLE_ANIM_TIME_MAX = 4;
    private const int MAX_IDLE_ANIMS = 3;

    public string CharacterName;

    protected tk2dSpriteAnimator _animator;
    private bool _idleEnabled;
    private float _idleAnimCounter;
    private float _idleAnimTime;
    protected int _idleIdx;

    public virtual void Init()
    {
        //Assigning sprite animator, finding
        _animator = GetComponentInChildren<tk2dSpriteAnimator>();
        _idleEnabled = false;

        //Starting idle animation index, randomized
        _idleIdx = Random.Range(0, MAX_IDLE_ANIMS);
    }

    /// <summary>
    /// Disabling keeps the counter, so re-enabling resumes the current wait.
    /// </summary>
    public void SetIdle(bool toggle)    //Used to turn on and off Idle anims
    {
        _idleEnabled = toggle;
    }

    public virtual void PlayAnimation(string anim)
    {
        if (_animator != null) _animator.Play(CharacterName + "/" + anim);
    }

    //Updates idle animation timing
    public override void UpdateLoop()
    {
        base.UpdateLoop();
        //Idle animation loop
        if (_idleEnabled)
        {
            //When idle animation ends
            if (_idleAnimCounter >= _idleAnimTime)
            {
                //Play anims in sequence
                PlayAnimation("Idle" + (_idleIdx+1));
                _idleIdx++;
                // Wrap so clips cycle Idle1, Idle2, Idle3, then Idle1 again.
                if (_idleIdx >= MAX_IDLE_ANIMS) _idleIdx = 0;
                //Reset timing
                ResetIdleTime(); 
            }

            //Otherwise increment counter
            else _idleAnimCounter += Time.deltaTime;
        }
    }

    //Resets time for idle animation
    private void ResetIdleTime()
    {
        _idleAnimCounter = 0;
        // Float Range includes both ends, so each wait is 2 to 4 seconds.
        _idleAnimTime = Random.Range(IDLE_ANIM_TIME_MIN, IDLE_ANIM_TIME_MAX);
    }

    protected override void OnDestroy()
    {
        _animator = null; 
        base.OnDestroy();
    }
}
