/*
 * Describes one sound request; Available true marks a queue slot free for reuse.
 */
using UnityEngine;

public class AudioVO
{
    public string ClipName;
    public float Volume;
    public float Delay;
    public float FadeTime;
    public bool Loop;
    public bool Available = true;
    public AudioSource Source;

    public override string ToString()
    {
        string str = "ClipName: " + ClipName;
        str += ", Volume: " + Volume;
        str += ", Delay: " + Delay;
        str += ", FadeTime: " + FadeTime;
        str += ", Loop: " + Loop;
        str += ", Available: " + Available;
        
        return str;
    }
}
