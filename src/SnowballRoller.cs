/*
 * Lets the player drag a snowball left and right to roll it, growing it from 0.4 to full scale as
 * total distance builds up to 7000 units. Input down and input up toggle rolling, and while the
 * section is active UpdateLoop moves the ball toward the pointer each frame. Every 2000 units
 * raises OnSnowballEncourageTrigger, and every 500 units plays the next of two alternating roll
 * sounds. Once past 7000 units, crossing back over the starting x snaps the ball there and
 * completes the section. StartSection must run first, because it measures the sprite and records
 * the start position.
 */
using UnityEngine;
using Scaffolding;

public class SnowballRoller : SnowballGameSection
{
    #region Properties
    const float SNOWBALL_BOUNDS = 200f;
    const float SNOWBALL_DRAG_DIST = 1000f;
    const float SNOWBALL_MAX_SPEED = 18f;
    const float SNOWBALL_ROLL_SPEED = 2f;

    const float SNOWBALL_MIN_SCALE = 0.4f;
    const float SNOWBALL_MAX_SCALE = 1f;

    float _snowballStartX;
    float _snowballStartY;
    float _snowballHeight;
    float _snowballScaleIncrease;
    #endregion

    #region SFX
    float _distTravelled;
    float _encourageDist;

    float _nextSFX = 0;
    const float SFX_GAP = 500f;

    const float MAX_DISTANCE = 7000f;

    int _rollSFX = 0;
    const int MAX_ROLL_SFX = 2;
    #endregion

    GameObject _snowball;
    GameObject _snowballHolder;
    GameObject _snowballSprite;
    bool _rolling;
    bool _complete;

    public System.Action OnSnowballEncourageTrigger;

    float _globalScale = 1;

    #region MonoBehaviour
    public override void Start()
    {
        // Finds SnowBall, its SnowballHolder and that holder's SnowballSprite by child name; if a
        // child is missing, transform.Find returns null and reading .gameObject throws.
        _snowball = transform.Find("SnowBall").gameObject;
        _snowballHolder = _snowball.transform.Find("SnowballHolder").gameObject;
        _snowballSprite = _snowballHolder.transform.Find("SnowballSprite").gameObject;

        base.Start();
    }

    public override void StartSection()
    {
        _snowballHeight = _snowballSprite.GetComponent<tk2dBaseSprite>().GetBounds().size.y;
        _snowballStartX = _snowball.transform.position.x;
        // Records the ball's bottom edge, which is the holder's y minus half its scaled height, so
        // that PositionSnowball can grow the ball upward from the same ground line.
        _snowballStartY = _snowballHolder.transform.position.y - (_snowballHolder.transform.localScale.x * (_snowballHeight / 2));

        _snowballScaleIncrease = SNOWBALL_MAX_SCALE - SNOWBALL_MIN_SCALE;

        _globalScale = _snowballHolder.transform.lossyScale.x;

        PositionSnowball();

        base.StartSection();
    }

    public override void HandleInputDown(InputTracker tracker)
    {
        base.HandleInputDown(tracker);

        _rolling = true;
    }

    public override void HandleInputUp(InputTracker tracker)
    {
        _rolling = false;

        base.HandleInputUp(tracker);
    }

    public override void UpdateLoop()
    {
        base.UpdateLoop();

        if (_sectionActive)
        {
            if (_rolling)
            {
                
                float pointerX =  Camera.main.ScreenToWorldPoint(_currentTracker.Position).x;

                #region Travel Math
                // The distance is positive when the pointer is left of the ball and negative when
                // it is right.
                float travelDist = _snowball.transform.position.x - pointerX;
                //only allow us to roll by 1000 pixels at a time, anymore and it's a drag and the finger has jumped position
                if (Mathf.Abs(travelDist) < SNOWBALL_DRAG_DIST)
                {
                    float newX = _snowball.transform.position.x;
                    // Caps motion at 18 units per frame toward the pointer: with the ball at 100
                    // and the pointer at 50, travelDist becomes 18 and newX 82, while a pointer at
                    // 90 is reached directly.
                    if (Mathf.Abs(travelDist) > SNOWBALL_MAX_SPEED)
                    {
                        
                        if (travelDist > 0)
                        {
                            travelDist = SNOWBALL_MAX_SPEED;
                            newX -= SNOWBALL_MAX_SPEED;
                        }
                        else
                        {
                            travelDist = -SNOWBALL_MAX_SPEED;
                            newX += SNOWBALL_MAX_SPEED;
                        }
                    }
                    else
                    {
                        newX = pointerX;
                    }

                    // Distance counts capped movement in either direction, so rolling back and
                    // forth also adds up.
                    _distTravelled += Mathf.Abs(travelDist);
                    _encourageDist += Mathf.Abs(travelDist);

                    // Rotates by twice the signed distance in degrees, so a capped frame turns the
                    // sprite 36 degrees.
                    _snowballSprite.transform.Rotate(Vector3.forward * travelDist * 2);

                    #region Detect Completion
                    if (_distTravelled > MAX_DISTANCE)
                    {
                        // Completion needs the ball to cross or land on the start x this frame,
                        // from either side; a ball sitting exactly at the start x matches neither
                        // branch.
                        if (_snowball.transform.position.x < _snowballStartX && newX >= _snowballStartX)
                        {
                            newX = _snowballStartX;
                            _complete = true;
                        }
                        else if (_snowball.transform.position.x > _snowballStartX && newX <= _snowballStartX)
                        {
                            newX = _snowballStartX;
                            _complete = true;
                        }
                    } 
                    #endregion

                    _snowball.transform.position = new Vector3(newX, _snowball.transform.position.y, _snowball.transform.position.z);
                }

                // Resets to 0 rather than subtracting 2000, so any overshoot past 2000 does not
                // carry over to the next trigger.
                if (_encourageDist >= 2000f)
                {
                    _encourageDist = 0;
                    if (OnSnowballEncourageTrigger != null)
                        OnSnowballEncourageTrigger();
                }

                #region Play SFX
                // _nextSFX starts at 0, so the first movement plays a sound; since the ball moves
                // at most 18 units per frame, each 500-unit step yields one sound.
                if (_distTravelled > _nextSFX)
                {
                    PlayRollSFX();
                } 
                #endregion

                PositionSnowball();
                #endregion
            }

            // CompleteSection clears _sectionActive, so this runs once for each active section.
            if (_complete)
            {
                CompleteRolling();
            }
        }
    }

    void PlayRollSFX()
    {
        // Plays SndRoll1, then SndRoll2, and repeats, because _rollSFX wraps at 2.
        ValnoNor.Services.Sound.SFXChannel.Play("SndRoll" + (_rollSFX + 1));
        _rollSFX++;
        if (_rollSFX >= MAX_ROLL_SFX)
        {
            _rollSFX = 0;
        }

        _nextSFX += SFX_GAP;
    }

    #endregion

    void CompleteRolling()
    {
        CompleteSection();
    }

    void PositionSnowball()
    {
        // Growth is linear and clamped at 1: at 3500 units percentMoved is 0.5 and scale is 0.4 +
        // 0.5 × 0.6 = 0.7.
        float percentMoved = _distTravelled / MAX_DISTANCE;

        if (percentMoved > 1f)
            percentMoved = 1f;

        float scale = SNOWBALL_MIN_SCALE + (percentMoved * _snowballScaleIncrease);

        // Lifts the holder half its scaled height above the recorded bottom, so the ball stays on
        // the same line as it grows.
        _snowballHolder.transform.position = new Vector3(_snowballHolder.transform.position.x, _snowballStartY + (scale * (_snowballHeight / 2)), _snowballHolder.transform.position.z);
        _snowballHolder.transform.localScale = new Vector3(scale, scale, 1);
    }

    #region IDisposable
    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    #endregion
}
