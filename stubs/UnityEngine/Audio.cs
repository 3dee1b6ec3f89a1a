// Stand-in for Unity's audio (AudioSource, AudioClip, AudioListener, and UnityEngine.Audio's mixer).
// No sound is made: a source plays its clip in game time and stops at the clip's end; a mixer is
// read from a text asset listing its groups and exposed parameters. Part of the plain Unity
// stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public AudioClip(string name, float length) { this.name = name; this.length = length; }

        public float length { get; private set; }
    }

    public sealed class AudioListener : Behaviour { }

    public sealed class AudioSource : Behaviour, IFrameTicker
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        [NonSerialized] private bool playing;
        [NonSerialized] private float delay;
        [NonSerialized] private float position;

        public bool isPlaying { get { return playing; } }
        public float time { get { return position; } set { position = value; } }

        public void Play() { PlayDelayed(0f); }

        public void PlayDelayed(float delay)
        {
            if (clip == null) return;
            this.delay = delay;
            position = 0f;
            playing = true;
        }

        /// <summary>Stops where it is; Play starts the clip again.</summary>
        public void Pause() { playing = false; }

        public void Stop() { playing = false; position = 0f; }

        void IFrameTicker.Advance(float deltaTime)
        {
            if (!playing || clip == null) return;
            if (delay > 0f) { delay -= deltaTime; return; }
            position += deltaTime * pitch;
            if (position < clip.length) return;
            if (loop) { position -= clip.length; return; }
            Stop();
        }
    }
}

namespace UnityEngine.Audio
{
    public sealed class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; internal set; }
    }

    /// <summary>
    /// Read from a text asset: &lt;mixer&gt;&lt;group path="Master/SFX"/&gt;...&lt;parameter
    /// name="sfxVolume" value="0"/&gt;&lt;/mixer&gt;.
    /// </summary>
    public sealed class AudioMixer : Object
    {
        private readonly List<AudioMixerGroup> groups = new List<AudioMixerGroup>();
        private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        internal static AudioMixer Parse(TextAsset asset)
        {
            XElement root = XElement.Parse(asset.text);
            var mixer = new AudioMixer { name = asset.name };
            foreach (XElement g in root.Elements("group"))
            {
                mixer.groups.Add(new AudioMixerGroup { name = (string)g.Attribute("path"), audioMixer = mixer });
            }
            foreach (XElement p in root.Elements("parameter"))
            {
                mixer.parameters[(string)p.Attribute("name")] = (float)p.Attribute("value");
            }
            return mixer;
        }

        /// <summary>Groups whose path starts with the given path.</summary>
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            return groups.Where(g => g.name.StartsWith(subPath, StringComparison.Ordinal)).ToArray();
        }

        public bool GetFloat(string name, out float value) { return parameters.TryGetValue(name, out value); }

        public bool SetFloat(string name, float value)
        {
            if (!parameters.ContainsKey(name)) return false;
            parameters[name] = value;
            return true;
        }
    }
}
