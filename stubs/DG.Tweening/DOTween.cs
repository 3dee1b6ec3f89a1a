// Stand-in for the DOTween plug-in (DG.Tweening), written from the game's calls: tweens move a
// value from where it is when they start to their end value each frame, with their ease, delay
// and loops, then run their completion callback; tweens whose target is destroyed stop.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease { Linear, InSine, OutSine, InQuad, OutQuad, OutExpo, OutElastic, InBack, OutBack }

    public enum LoopType { Restart, Yoyo }

    public class Tween
    {
        internal object target;
        internal object id;
        internal Action begin;
        internal Action<float> apply;
        internal float duration, delay, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal float amplitude = 1.70158f, period;
        internal int loops = 1;
        internal LoopType loopType;
        internal TweenCallback onComplete;
        internal bool killed, begun;

        public Tween SetEase(Ease value) { ease = value; return this; }

        public Tween SetEase(Ease value, float amplitude, float period)
        {
            ease = value;
            this.amplitude = amplitude;
            this.period = period;
            return this;
        }

        public Tween SetDelay(float value) { delay = value; return this; }

        public Tween SetLoops(int value, LoopType type)
        {
            loops = value;
            loopType = type;
            return this;
        }

        public Tween OnComplete(TweenCallback action) { onComplete = action; return this; }

        public Tween SetTarget(object value) { target = value; return this; }

        public Tween SetId(object value) { id = value; return this; }

        /// <summary>Stops the tween; with complete, it jumps to its end and runs its callback.</summary>
        public void Kill(bool complete = false)
        {
            if (killed) return;
            killed = true;
            if (!complete) return;
            if (!begun) begin();
            apply(Eased(loops > 0 && loopType == LoopType.Yoyo && loops % 2 == 0 ? 0f : 1f));
            onComplete?.Invoke();
        }

        internal void Step(float dt)
        {
            if (target is UnityEngine.Object o && !o) { killed = true; return; }
            if (delay > 0f) { delay -= dt; if (delay > 0f) return; dt = -delay; delay = 0f; }
            if (!begun) { begun = true; begin(); }
            elapsed += dt;
            int loop = duration <= 0f ? loops : (int)(elapsed / duration);
            bool finished = loops >= 0 && loop >= loops;
            float t = finished ? 1f : (elapsed - loop * duration) / duration;
            bool backwards = loopType == LoopType.Yoyo && (finished ? (loops - 1) % 2 == 1 : loop % 2 == 1);
            apply(Eased(backwards ? 1f - t : t));
            if (finished)
            {
                killed = true;
                onComplete?.Invoke();
            }
        }

        private float Eased(float t)
        {
            const float Pi = (float)Math.PI;
            float s = amplitude;
            switch (ease)
            {
                case Ease.InSine: return 1f - (float)Math.Cos(t * Pi / 2f);
                case Ease.OutSine: return (float)Math.Sin(t * Pi / 2f);
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return -t * (t - 2f);
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                case Ease.InBack: return t * t * ((s + 1f) * t - s);
                case Ease.OutBack: t -= 1f; return t * t * ((s + 1f) * t + s) + 1f;
                case Ease.OutElastic:
                    if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                    float p = period == 0f ? duration * 0.3f : period;
                    float a = amplitude, s0;
                    if (a < 1f) { a = 1f; s0 = p / 4f; }
                    else s0 = p / (2f * Pi) * (float)Math.Asin(1f / a);
                    return a * (float)Math.Pow(2, -10 * t) * (float)Math.Sin((t * duration - s0) * (2f * Pi) / p) + 1f;
                default: return t;
            }
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        internal static void Reset() { tweens.Clear(); }

        internal static void Tick(float dt)
        {
            foreach (Tween t in tweens.ToList()) if (!t.killed) t.Step(dt);
            tweens.RemoveAll(t => t.killed);
        }

        internal static Tween Add<T>(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            T start = default(T);
            var tween = new Tween { target = target, duration = duration };
            tween.begin = () => start = getter();
            tween.apply = t => setter(lerp(start, endValue, t));
            tweens.Add(tween);
            return tween;
        }

        public static Tween To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Add(null, getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t);
        }

        public static Tween To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Add(null, getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t);
        }

        /// <summary>Kills the tweens with this target or id; returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            List<Tween> hits = tweens.Where(t => !t.killed && (Equals(t.target, targetOrId) || Equals(t.id, targetOrId))).ToList();
            foreach (Tween t in hits) t.Kill(complete);
            return hits.Count;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOFade(this UnityEngine.UI.Graphic target, float endValue, float duration)
        {
            return DOTween.Add(target, () => target.color.a, a => { Color c = target.color; c.a = a; target.color = c; }, endValue, duration, (a, b, t) => a + (b - a) * t);
        }

        public static Tween DOFade(this AudioSource target, float endValue, float duration)
        {
            return DOTween.Add(target, () => target.volume, v => target.volume = v, endValue, duration, (a, b, t) => a + (b - a) * t);
        }

        /// <summary>
        /// snapping is ignored here and values move smoothly; in DOTween, true rounds every tweened
        /// value to whole numbers.
        /// </summary>
        public static Tween DOAnchorPos3D(this RectTransform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.Add(target, () => target.anchoredPosition3D, v => target.anchoredPosition3D = v, endValue, duration, Vector3.LerpUnclamped);
        }

        public static Tween DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(target, () => target.localScale, v => target.localScale = v, endValue, duration, Vector3.LerpUnclamped);
        }
    }
}
