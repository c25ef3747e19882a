// Stand-in for DOTween Pro: DOTweenAnimation, a component that builds one tween on its target and replays it.
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;

namespace DG.Tweening.Core
{
    public enum DOTweenAnimationType { None, Fade }
}

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public float duration = 1f;
        public float endValueFloat;
        public string id = "";
        public Component target;
        public DOTweenAnimationType animationType;
        public Tween tween;

        // Builds the tween unless a subclass has built it already. It plays at once and is kept after
        // it completes, so that it can be replayed.
        protected virtual void Awake()
        {
            if (tween == null && animationType == DOTweenAnimationType.Fade && target is Graphic)
                tween = ((Graphic)target).DOFade(endValueFloat, duration);
            if (tween == null) return;
            tween.id = id;
            tween.SetAutoKill(false);
        }

        // fromHere: the tween reads its start value again from where the target is now.
        public void DORestart(bool fromHere = false)
        {
            if (tween == null) return;
            if (fromHere) tween.started = false;
            tween.Restart();
        }

        // Plays every tween, on any DOTweenAnimation, that has this id.
        public void DOPlayById(string id)
        {
            foreach (var t in DOTween.s_tweens.ToArray())
                if (Equals(t.id, id)) t.Play();
        }
    }
}
