/*
 * Extends PlayerProfile with this game's saved fields: animal unlocks and states, unlock level,
 * tutorial step, and FirstTimeRun, which is exempt from resets.
 */
using System.Collections.Generic;

public class WLAPlayerProfile : PlayerProfile 
{
    [IgnoreFromReset]
    public int FirstTimeRun;

    public List<AnimalType> UnlockedAnimals;
    public List<string> AnimalHappiness;
    public List<string> AnimalNeeds;
    public List<string> AnimalsInLocation;

    public int UnlockLevel;

    //GAME PROGRESSION TUTORIAL
    public int TutorialStep;
}
