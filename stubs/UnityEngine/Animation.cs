// Stand-in for Unity's animation (legacy Animation, Animator, AnimationClip, AnimationEvent).
// Nothing moves: a clip plays over its length (the time of its last event) and sends each event to
// the GameObject's components by function name at its time. Part of the plain Unity stand-in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class AnimationEvent
    {
        public string functionName;
        public float time;
        public string stringParameter;
    }

    public sealed class AnimationClip : Object
    {
        private readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();

        public AnimationEvent[] events
        {
            get { return m_Events.ToArray(); }
            set { m_Events.Clear(); m_Events.AddRange(value); }
        }

        public void AddEvent(AnimationEvent evt) { m_Events.Add(evt); }

        /// <summary>A clip without curves lasts until its last event.</summary>
        public float length { get { return m_Events.Count == 0 ? 0f : m_Events.Max(e => e.time); } }
    }

    public sealed class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float time;
        public float speed = 1f;
        internal bool playing;
        private float lastTime = -1f;

        internal void Restart() { time = 0f; lastTime = -1f; playing = true; }

        /// <summary>Moves the state on and sends the events it passes to the GameObject.</summary>
        internal void Advance(GameObject go, float deltaTime)
        {
            if (!playing) return;
            if (time < lastTime) lastTime = time - 1e-6f;
            float from = lastTime;
            time += deltaTime * speed;
            if (time >= clip.length) time = clip.length;
            lastTime = time;
            foreach (AnimationEvent e in clip.events.Where(e => e.time > from && e.time <= time).OrderBy(e => e.time))
            {
                go.SendMessage(e.functionName, e.stringParameter);
            }
            if (time >= clip.length) playing = false;
        }
    }

    /// <summary>Legacy animation: plays its clip on start when playAutomatically is set.</summary>
    public sealed class Animation : Behaviour, IEnumerable, IFrameTicker
    {
        public AnimationClip clip;
        public bool playAutomatically = true;
        [NonSerialized] private readonly List<AnimationState> states = new List<AnimationState>();

        private void Start()
        {
            if (playAutomatically && clip != null) Play();
        }

        public void AddClip(AnimationClip newClip, string newName)
        {
            if (this[newName] == null) states.Add(new AnimationState { name = newName, clip = newClip });
        }

        public AnimationState this[string stateName] { get { return states.FirstOrDefault(s => s.name == stateName); } }

        public bool Play()
        {
            if (clip == null) return false;
            AddClip(clip, clip.name);
            foreach (AnimationState s in states) s.playing = false;
            this[clip.name].Restart();
            return true;
        }

        public IEnumerator GetEnumerator()
        {
            if (clip != null) AddClip(clip, clip.name);
            return states.ToList().GetEnumerator();
        }

        void IFrameTicker.Advance(float deltaTime)
        {
            foreach (AnimationState s in states.ToList()) s.Advance(gameObject, deltaTime);
        }
    }

    /// <summary>Plays a state by name; its clips are the host's (Engine.SetAnimatorClips).</summary>
    public sealed class Animator : Behaviour, IFrameTicker
    {
        [SerializeField] internal List<AnimationClip> clips = new List<AnimationClip>();
        [NonSerialized] private AnimationState current;

        public void Play(string stateName)
        {
            AnimationClip c = clips.FirstOrDefault(x => x.name == stateName);
            if (c == null)
            {
                Debug.LogWarning("Animator.GotoState: State could not be found: " + stateName);
                return;
            }
            current = new AnimationState { name = stateName, clip = c };
            current.Restart();
        }

        void IFrameTicker.Advance(float deltaTime)
        {
            if (current != null) current.Advance(gameObject, deltaTime);
        }
    }
}
