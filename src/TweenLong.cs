using DG.Tweening;
using UnityEngine;

/// <summary>
/// Counts the label of its object from the number it shows to a new one.
/// </summary>
public class TweenLong : MonoBehaviour
{
    long _value;
    string _format;
    Tween _tween;

    /// <summary>
    /// The format gets the number as {0}; a duration of 0 shows the new number at once.
    /// </summary>
    public static TweenLong Begin(GameObject go, float duration, long value, string format = null)
    {
        var tween = go.GetComponent<TweenLong>();
        if (tween == null) tween = go.AddComponent<TweenLong>();
        tween.Play(duration, value, format ?? "{0:N0}");
        return tween;
    }

    void Play(float duration, long value, string format)
    {
        if (_tween != null) _tween.Kill();
        _format = format;
        long from = _value;
        if (duration <= 0f)
        {
            Show(value);
            return;
        }
        _tween = DOTween.To(() => 0f, t => Show(from + (long)((value - from) * t)), 1f, duration)
            .SetEase(Ease.Linear)
            .OnComplete(() => Show(value));
    }

    // The tween outlives its object otherwise, as when a scene loads while it runs.
    void OnDestroy()
    {
        if (_tween != null) _tween.Kill();
    }

    void Show(long value)
    {
        _value = value;
        GetComponent<UILabel>().text = string.Format(_format, value);
    }
}
