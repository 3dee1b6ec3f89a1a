/*
 * A Unity property attribute whose selectedSound field holds a sound name.
 */
using UnityEngine;

public class SoundListAttribute : PropertyAttribute
{
    public string selectedSound;
}
