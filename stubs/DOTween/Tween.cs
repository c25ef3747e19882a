// Stand-in for DOTween: tweens, their timeline (delay, loops, ease) and the value tweeners.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only these four eases exist in this stub, and Evaluate treats any other value as Linear;
    /// DOTween's Ease also has In, InOut and other curves such as InSine and OutBack.
    /// </summary>
    public enum Ease { Linear, OutSine, OutQuad, OutQuart }

    public enum LoopType { Restart, Yoyo }

    public enum RotateMode { Fast, FastBeyond360 }

    public abstract class Tween
    {
        public float timeScale = 1f;
        internal object target, id;
        internal float delay, duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool autoKill = true, isSpeedBased, isIndependentUpdate;
        internal TweenCallback onComplete, onKill;
        internal bool active = true, playing = true, complete, started;
        // Time since the tween (re)started, delay included.
        internal float elapsed;

        /// <summary>
        /// A loops value of -1, which DOTween plays forever, gets no special case here. With
        /// duration 2 and no delay, the full length is -2, so Goto finds the tween done on its
        /// first update, renders the end value and completes at once.
        /// </summary>
        internal float FullDuration { get { return delay + duration * loops; } }

        internal virtual void Startup() { started = true; }

        // Sets the values for a time inside the looping run (delay excluded).
        internal abstract void Render(float t);

        // The time inside the current loop; Yoyo runs the odd loops backwards.
        internal float LoopTime(float t)
        {
            if (duration <= 0f) return t;
            int loop = Math.Min((int)(t / duration), loops - 1);
            float local = t - loop * duration;
            return loopType == LoopType.Yoyo && loop % 2 == 1 ? duration - local : local;
        }

        // Moves to a time since the start; true once the last loop has ended.
        internal bool Goto(float to)
        {
            elapsed = to;
            if (elapsed < delay) return false;
            if (!started) Startup();
            float full = duration * loops;
            bool done = elapsed - delay >= full;
            Render(done ? full : elapsed - delay);
            return done;
        }

        internal void Update()
        {
            if (DOTween.useSafeMode && target is UnityEngine.Object && (UnityEngine.Object)target == null)
            {
                Kill(false);
                return;
            }
            if (!playing) return;
            float dt = (isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime) * timeScale;
            try
            {
                if (!Goto(elapsed + dt)) return;
                playing = false;
                complete = true;
                if (onComplete != null) onComplete();
                if (autoKill && complete) Kill(false);
            }
            catch (Exception e) when (DOTween.useSafeMode)
            {
                Debug.LogException(e);
                Kill(false);
            }
        }

        internal void Play()
        {
            if (active && !complete) playing = true;
        }

        internal void Restart(bool includeDelay)
        {
            if (!active) return;
            elapsed = includeDelay ? 0f : delay;
            if (started || elapsed >= delay)
            {
                if (!started) Startup();
                Render(0f);
            }
            complete = false;
            playing = true;
        }

        internal void Kill(bool complete)
        {
            if (!active) return;
            if (complete && !this.complete)
            {
                Goto(FullDuration);
                if (onComplete != null) onComplete();
            }
            active = playing = false;
            DOTween.s_tweens.Remove(this);
            if (onKill != null) onKill();
        }
    }

    // A tween of one value from its start to an end value.
    public abstract class Tweener : Tween
    {
        internal Ease ease = Ease.OutQuad;

        internal abstract void MakeFrom();

        internal static float Evaluate(Ease ease, float f)
        {
            switch (ease)
            {
                case Ease.OutSine: return Mathf.Sin(f * Mathf.PI * 0.5f);
                case Ease.OutQuad: return 1f - (1f - f) * (1f - f);
                case Ease.OutQuart: return 1f - Mathf.Pow(1f - f, 4f);
                default: return f;
            }
        }
    }

    public class Sequence : Tween
    {
        readonly List<KeyValuePair<float, Tween>> m_children = new List<KeyValuePair<float, Tween>>();
        float m_lastStart;

        public Sequence Append(Tween t) { return Insert(duration, t); }

        public Sequence Join(Tween t) { return Insert(m_lastStart, t); }

        Sequence Insert(float start, Tween t)
        {
            DOTween.s_tweens.Remove(t);
            m_children.Add(new KeyValuePair<float, Tween>(start, t));
            m_lastStart = start;
            duration = Math.Max(duration, start + t.FullDuration);
            return this;
        }

        // A nested tween starts (and reads its start value) only when the sequence reaches it.
        internal override void Render(float t)
        {
            float local = LoopTime(t);
            foreach (var c in m_children)
                if (local >= c.Key) c.Value.Goto(Math.Min(local - c.Key, c.Value.FullDuration));
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    internal sealed class TweenerCore<T> : Tweener
    {
        readonly DOGetter<T> m_getter;
        readonly DOSetter<T> m_setter;
        readonly Func<T, T, float, T> m_lerp;
        readonly Func<T, T, float> m_distance;
        T m_start, m_end;
        bool m_from;

        internal TweenerCore(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp, Func<T, T, float> distance)
        {
            this.target = target;
            this.duration = duration;
            m_getter = getter;
            m_setter = setter;
            m_end = endValue;
            m_lerp = lerp;
            m_distance = distance;
            DOTween.Add(this);
        }

        // The end value becomes the start, set at once; the current value becomes the end.
        internal override void MakeFrom()
        {
            m_start = m_end;
            m_end = m_getter();
            m_from = true;
            m_setter(m_start);
        }

        internal override void Startup()
        {
            base.Startup();
            if (!m_from) m_start = m_getter();
            // Speed-based: the duration given was units (or degrees) per second.
            if (isSpeedBased) duration = duration > 0f ? m_distance(m_start, m_end) / duration : 0f;
        }

        internal override void Render(float t)
        {
            float f = duration > 0f ? LoopTime(t) / duration : 1f;
            m_setter(m_lerp(m_start, m_end, Evaluate(ease, f)));
        }
    }
}
