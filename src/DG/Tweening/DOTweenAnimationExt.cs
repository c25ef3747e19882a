/*
 * Lets a Fade animation drive a UIWidget's alpha or a CanvasGroup's fade by building the tween
 * before the base Awake runs.
 */
using System;
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening;

namespace DG.Tweening{
    [AddComponentMenu("DOTween/DOTween Animation Ext")]
    public class DOTweenAnimationExt : DOTweenAnimation{
	    protected override void Awake(){
		    if (target != null) {
			    Type type = target.GetType();
			    
			    switch (animationType) {
				    case DOTweenAnimationType.Fade:
					    // Any other animation type or target type leaves tween as it was here.
					    if (type.IsSameOrSubclassOf(typeof(UIWidget))) {
						    tween = DOTween.To (() => (target as UIWidget).alpha, v => (target as UIWidget).alpha = v, endValueFloat, duration);
					    } else if (type.IsSameOrSubclassOf (typeof(CanvasGroup))) {
						    tween = (target as CanvasGroup).DOFade (endValueFloat, duration);
					    }
					    break;
				    default:
					    break;
			    }
		    }
		    base.Awake();
	    }
    }
}
