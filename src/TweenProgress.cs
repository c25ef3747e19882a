using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Moves the progress bar of its object to a value, then runs onFinished.
/// </summary>
public class TweenProgress : MonoBehaviour
{
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    Tween _tween;

    /// <summary>Where the bar is; setting it moves the bar there at once.</summary>
    public float value
    {
        get { return GetComponent<UIProgressBar>().value; }
        set { GetComponent<UIProgressBar>().value = value; }
    }

    /// <summary>
    /// A duration of 0 puts the bar there at once and runs nothing.
    /// </summary>
    public static TweenProgress Begin(GameObject go, float duration, float value)
    {
        var tween = go.GetComponent<TweenProgress>();
        if (tween == null) tween = go.AddComponent<TweenProgress>();
        tween.Play(duration, value);
        return tween;
    }

    void Play(float duration, float to)
    {
        if (_tween != null) _tween.Kill();
        _tween = null;
        if (duration <= 0f)
        {
            value = to;
            return;
        }
        _tween = DOTween.To(() => value, v => value = v, to, duration)
            .SetEase(Ease.Linear)
            .OnComplete(() =>
            {
                _tween = null;
                EventDelegate.Execute(onFinished);
            });
    }

    // The tween outlives its object otherwise, as when a scene loads while it runs.
    void OnDestroy()
    {
        if (_tween != null) _tween.Kill();
    }
}
