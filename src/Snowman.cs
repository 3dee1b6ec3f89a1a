/*
 * Plays snow splat animations on the snowman's middle and top balls, plus a splat sound. Each
 * landing method finds two child animators by path and plays one of two splat clips on each.
 */
using UnityEngine;
using static ValnoNor.Services;

public class Snowman : ValnoNor.ScaryBehaviour {

    void MidSnowballLand()
    {
        tk2dSpriteAnimator anim = transform.Find("MidBall/Splat1").GetComponent<tk2dSpriteAnimator>();
        anim.Play("Snow/Splat1");


        tk2dSpriteAnimator anim2 = transform.Find("MidBall/Splat2").GetComponent<tk2dSpriteAnimator>();
        anim2.Play("Snow/Splat2");
    }

    /// <summary>
    /// Works like the middle ball, but the two clips are swapped between the children.
    /// </summary>
    void TopSnowballLand()
    {
        tk2dSpriteAnimator anim = transform.Find("TopBall/Splat1").GetComponent<tk2dSpriteAnimator>();
        anim.Play("Snow/Splat2");


        tk2dSpriteAnimator anim2 = transform.Find("TopBall/Splat2").GetComponent<tk2dSpriteAnimator>();
        anim2.Play("Snow/Splat1");
    }

    void PlaySplat()
    {
        Sound.SFXChannel.Play("SndSplat", 0.6f);
    }
}
