using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Fades and zooms for NGUI objects. A new fade of a widget or panel replaces the one running.
/// </summary>
public static class NGUIExtension
{
    static readonly Dictionary<UIRect, Tween> _fades = new Dictionary<UIRect, Tween>();

    /// <summary>
    /// Fades the object's panel or widget in or out; an object without one has nothing to fade.
    /// </summary>
    public static void _TweenAlpha(this GameObject go, bool show, float duration = 0.25f, Action onComplete = null)
    {
        var rect = go.GetComponent<UIRect>();
        if (rect == null)
        {
            if (onComplete != null) onComplete();
            return;
        }
        rect._TweenAlpha(show, duration, onComplete);
    }

    public static void _TweenAlpha(this Component component, bool show, float duration = 0.25f, Action onComplete = null)
    {
        var rect = component as UIRect;
        if (rect == null)
        {
            component.gameObject._TweenAlpha(show, duration, onComplete);
            return;
        }

        Tween running;
        if (_fades.TryGetValue(rect, out running))
        {
            _fades.Remove(rect);
            running.Kill();
        }

        float alpha = show ? 1f : 0f;
        if (duration <= 0f)
        {
            rect.alpha = alpha;
            if (onComplete != null) onComplete();
            return;
        }

        Tween fade = DOTween.To(() => rect.alpha, a => rect.alpha = a, alpha, duration)
            .SetEase(Ease.Linear)
            .OnComplete(() =>
            {
                _fades.Remove(rect);
                if (onComplete != null) onComplete();
            });
        _fades[rect] = fade;
    }

    /// <summary>
    /// Zooms the object in from nothing, fully opaque, or out to nothing.
    /// </summary>
    public static void _TweenScale(this GameObject go, bool show, Action onComplete)
    {
        go.transform.DOKill();
        if (show)
        {
            go._TweenAlpha(true, 0f);
            go.transform.localScale = Vector3.zero;
        }
        go.transform.DOScale(show ? Vector3.one : Vector3.zero, 0.25f).OnComplete(() =>
        {
            if (onComplete != null) onComplete();
        });
    }
}
