/*
 * Plays a DOTween animation each time its message arrives, hiding the animated object at startup
 * and when each playback completes; the message value is ignored.
 */
using UnityEngine;
using DG.Tweening;

public class UIMsgUGUIEffect : UIMsgCtrl<object>
{
    public DOTweenAnimation Anim;

    protected override void Awake()
    {
        base.Awake();

        // The completion hook hides the object after each run, so every message shows it for
        // exactly one playback.
        Anim.tween.OnComplete(() =>
        {
            Anim.gameObject.SetActive(false);
        });
        Anim.gameObject.SetActive(false);
    }

    protected override void Handler(object value)
    {
        if (Anim != null)
        {
            Anim.gameObject.SetActive(true);
            // Restarts from the beginning even if a playback is in progress.
            Anim.DORestart(false);
        }
    }
}
