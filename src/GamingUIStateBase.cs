/*
 * Gives GamingUIManager states a canvas fade that runs on unscaled time and toggles raycast
 * blocking.
 */
using UnityEngine;
using DG.Tweening;

public abstract class GamingUIStateBase : Prime31.StateKit.SKState<GamingUIManager> {
    public void DoFade (CanvasGroup canvasGroup, int alpha, float tweenDuration = 0.3f) {
        // Only a fully opaque target accepts input.
        canvasGroup.blocksRaycasts = alpha == 1;
        canvasGroup.DOFade (alpha, tweenDuration).SetUpdate (isIndependentUpdate: true).OnComplete (delegate () {
        });
    }
}
