// Stand-in for DOTween: the shortcuts that tween a Transform, a CanvasGroup, a uGUI Graphic or Slider.
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener Vector(Object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return new TweenerCore<Vector3>(target, getter, setter, endValue, duration, Vector3.LerpUnclamped, Vector3.Distance);
        }

        static Tweener Float(Object target, DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new TweenerCore<float>(target, getter, setter, endValue, duration, Mathf.LerpUnclamped, (a, b) => Mathf.Abs(b - a));
        }

        // Fast takes the shortest turn to the end rotation; FastBeyond360 runs through the Euler angles,
        // so a difference of 360 is a full turn. Speed is in degrees per second.
        static Tweener Rotate(Transform target, DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Vector3 endValue, float duration, RotateMode mode)
        {
            if (mode == RotateMode.FastBeyond360)
                return Vector(target, () => getter().eulerAngles, v => setter(Quaternion.Euler(v)), endValue, duration);
            return new TweenerCore<Quaternion>(target, getter, setter, Quaternion.Euler(endValue), duration, Quaternion.SlerpUnclamped, Quaternion.Angle);
        }

        /// <summary>
        /// DOTween's DOMove, DOLocalMove and DOValue take an optional snapping flag that rounds
        /// values to integers; these stub shortcuts have no such parameter.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, () => target.rotation, q => target.rotation = q, endValue, duration, mode);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, () => target.localRotation, q => target.localRotation = q, endValue, duration, mode);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Float(target, () => target.alpha, a => target.alpha = a, endValue, duration);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return Float(target, () => target.color.a, a =>
            {
                var c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration);
        }

        public static Tweener DOValue(this Slider target, float endValue, float duration)
        {
            return Float(target, () => target.value, v => target.value = v, endValue, duration);
        }

        // Kills the running tweens of this target; returns how many.
        public static int DOKill(this Component target, bool complete = false)
        {
            var killed = DOTween.s_tweens.FindAll(t => t.target == (object)target);
            foreach (var t in killed) t.Kill(complete);
            return killed.Count;
        }
    }
}
