// Stand-in for DOTween: the chained settings and the controls of a tween.
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        /// <summary>
        /// DOTween lets any Tween, sequences included, take an ease; this stub accepts only a
        /// Tweener.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tweener
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        /// <summary>
        /// DOTween ignores SetLoops once the tween has started; this stub overwrites the loops at
        /// any time.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            t.autoKill = autoKillOnCompletion;
            return t;
        }

        // An independent tween runs on unscaled time, so it plays while Time.timeScale is 0.
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween
        {
            t.isSpeedBased = isSpeedBased;
            return t;
        }

        public static T From<T>(this T t) where T : Tweener
        {
            t.MakeFrom();
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onKill = action;
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            t.playing = false;
            return t;
        }

        public static void Restart(this Tween t, bool includeDelay = true) { t.Restart(includeDelay); }

        public static void Kill(this Tween t, bool complete = false) { t.Kill(complete); }

        public static bool IsActive(this Tween t) { return t.active; }

        public static bool IsPlaying(this Tween t) { return t.active && t.playing; }
    }
}
