using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Slides its object between two local positions: forward to To (shown), back to From (hidden).
/// </summary>
public class UIDOTweenPosition : MonoBehaviour
{
    public Vector3 From;
    public Vector3 To;
    public float Duration = 0.25f;

    Tween _tween;

    public void Play(bool forward, Action onComplete = null)
    {
        if (_tween != null) _tween.Kill();
        _tween = transform.DOLocalMove(forward ? To : From, Duration).SetEase(Ease.OutQuad).OnComplete(() =>
        {
            _tween = null;
            if (onComplete != null) onComplete();
        });
    }
}
