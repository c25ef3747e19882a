// Stand-in for DOTween: the tween engine's settings, its global calls and the per-frame update of every tween.
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public enum LogBehaviour { Default, Verbose, ErrorsOnly }

    public static class DOTween
    {
        public static bool useSafeMode = true;
        public static LogBehaviour logBehaviour = LogBehaviour.ErrorsOnly;
        public static bool defaultRecyclable;

        // The running tweens; a tween nested in a sequence is run by the sequence.
        internal static readonly List<Tween> s_tweens = new List<Tween>();

        static DOTween()
        {
            Engine.s_tickers.Add(() =>
            {
                foreach (var t in s_tweens.ToArray())
                    if (t.active) t.Update();
            });
            Engine.s_resetters.Add(s_tweens.Clear);
        }

        /// <summary>
        /// DOTween's Init returns an object for chaining capacity settings; this stub's Init
        /// returns nothing and only stores the three settings it is given.
        /// </summary>
        public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
        {
            if (recycleAllByDefault.HasValue) defaultRecyclable = recycleAllByDefault.Value;
            if (useSafeMode.HasValue) DOTween.useSafeMode = useSafeMode.Value;
            if (logBehaviour.HasValue) DOTween.logBehaviour = logBehaviour.Value;
        }

        internal static void Add(Tween t) { s_tweens.Add(t); }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new TweenerCore<float>(null, getter, setter, endValue, duration, Mathf.LerpUnclamped, (a, b) => Mathf.Abs(b - a));
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return new TweenerCore<Color>(null, getter, setter, endValue, duration, (a, b, f) => a + (b - a) * f, (a, b) =>
            {
                var d = b - a;
                return Mathf.Sqrt(d.r * d.r + d.g * d.g + d.b * d.b + d.a * d.a);
            });
        }

        // Tweens the alpha alone; the other channels keep what the getter gives.
        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return To(() => getter().a, a =>
            {
                var c = getter();
                c.a = a;
                setter(c);
            }, endValue, duration);
        }

        public static Sequence Sequence()
        {
            var s = new Sequence();
            Add(s);
            return s;
        }
    }
}
