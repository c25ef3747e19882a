using System;
using UnityEngine;

/// <summary>
/// Plays every position tween under its object together, forward to show or back to hide, and
/// calls back when the last one ends (at once when there is none).
/// </summary>
public class UITweenSpecial : MonoBehaviour
{
    UIDOTweenPosition[] _tweens = new UIDOTweenPosition[0];

    /// <summary>
    /// Gathers the tweens; called before playing, so tweens added since are included.
    /// </summary>
    public void Initialize()
    {
        _tweens = GetComponentsInChildren<UIDOTweenPosition>(true);
    }

    public void Play(bool show, Action onComplete)
    {
        int running = _tweens.Length;
        if (running == 0)
        {
            if (onComplete != null) onComplete();
            return;
        }
        foreach (var tween in _tweens)
        {
            tween.Play(show, () =>
            {
                if (--running == 0 && onComplete != null) onComplete();
            });
        }
    }
}
