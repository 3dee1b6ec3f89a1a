/*
 * Sets this object's sprite to one of six numbered bugbie sprites at random, since integer
 * Random.Range(1,7) yields 1 to 6.
 */
using UnityEngine;

public class SetRandomBugbie : MonoBehaviour {

	void Start () 
    {
        tk2dSprite sprite = GetComponent<tk2dSprite>();

        string name = "bugbies_0" + Random.Range(1,7);

        sprite.spriteId = sprite.GetSpriteIdByName(name);
	}
}
