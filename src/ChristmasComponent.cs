/*
 * Changes or removes its GameObject on Awake, depending on whether the current local month is
 * December. In December it can destroy itself, tint any assigned Text, Image, SpriteRenderer or
 * tk2dSprite, and swap their sprites. In any other month it can only destroy itself. Each target
 * is optional and is skipped when it is not assigned.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ChristmasComponent : MonoBehaviour
{
    public bool DestroyIfNotChristmas;

    public bool DestroyIfChristmas;

    public bool SetColour;

    public Color ChristmasColour;

    public bool SetSprite;

    public string tk2dSpriteName;

    public Sprite UnitySprite;

    public Text TextToColour;

    public Image ImageToColour;

    public SpriteRenderer SpriteToColour;

    public tk2dSprite tk2dSpriteToColour;
    
    void Awake()
    {
        if (DateTime.Now.Month == 12)
        {
            if (DestroyIfChristmas)
            {
                Destroy(gameObject);

                // Returning here skips recolouring an object that is already scheduled for removal
                // at the end of the frame.
                return;
            }

            if (SetColour)
            {
                if (TextToColour != null) TextToColour.color = ChristmasColour;
                if (ImageToColour != null) ImageToColour.color = ChristmasColour;
                if (SpriteToColour != null) SpriteToColour.color = ChristmasColour;
                if (tk2dSpriteToColour != null) tk2dSpriteToColour.color = ChristmasColour;
            }

            if (SetSprite)
            {
                // The Image and the SpriteRenderer both get the same UnitySprite, while the tk2d
                // sprite is looked up by name in its current collection.
                if (ImageToColour != null) ImageToColour.sprite = UnitySprite;
                if (SpriteToColour != null) SpriteToColour.sprite = UnitySprite;
                if (tk2dSpriteToColour != null) tk2dSpriteToColour.SetSprite(tk2dSpriteName);
            }
        }
        else
        {
            if (DestroyIfNotChristmas)
            {
                Destroy(gameObject);

                return;
            }
        }
    }
}
