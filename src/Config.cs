/*
 * ScriptableObject asset holding tunable game values: analytics IDs per store, animal talk
 * distance range, talk and interaction chances, cooldown, volume, bubble cap and update interval.
 */
using UnityEngine;

public class Config : ScriptableObject
{
	public string FlurryIdiOS;
    public string FlurryIdGooglePlay;
    public string FlurryIdAmazon;
    
    public float minAnimalTalkingDistance;
	public float maxAnimalTalkingDistance;
    
    public float chanceToTalk;
    public float chanceToInteract;
    public float interactiveObjectCooldown;
    
    public float SFXVolume;
    
    public int MaxAnimalsWithBubbles;
    
    public float SecondsToWaitBetweenAnimalNeedUpdates;
}
