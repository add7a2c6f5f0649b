// Stand-in for DOTween Pro's DOTweenAnimation: one tween described by fields (set in Unity's editor, here by the start).
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    // Move: anchoredPosition of a RectTransform (else world position); Fade: alpha of the object's Graphic.
    public enum DOTweenAnimationType { None, Move, LocalMove, LocalRotate, Scale, Fade }

    public class DOTweenAnimation : MonoBehaviour
    {
        public string id = "";
        public DOTweenAnimationType animationType;
        public Vector3 endValueV3;
        public float endValueFloat;
        public float duration = 1f;
        public float delay;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType;
        public bool isIndependentUpdate;
        // Plays once on Start; off by default here, as the app restarts its tweens by id.
        public bool autoPlay;

        Tween tween;

        void Start()
        {
            if (autoPlay)
            {
                Restart();
            }
        }

        // Restarts, from the value they started from the first time, the tweens with this id on this object.
        public void DORestartById(string id)
        {
            foreach (DOTweenAnimation a in GetComponents<DOTweenAnimation>())
            {
                if (a.id == id)
                {
                    a.Restart();
                }
            }
        }

        void Restart()
        {
            if (tween == null || tween.killed)
            {
                tween = Create();
            }
            if (tween != null)
            {
                tween.Restart();
            }
        }

        Tween Create()
        {
            Tweener t;
            Transform tr = transform;
            switch (animationType)
            {
                case DOTweenAnimationType.Move:
                    var rt = tr as RectTransform;
                    t = rt != null
                        ? new TweenerCore<Vector2>(rt, () => rt.anchoredPosition, v => rt.anchoredPosition = v, endValueV3, duration, Vector2.LerpUnclamped)
                        : new TweenerCore<Vector3>(tr, () => tr.position, v => tr.position = v, endValueV3, duration, Vector3.LerpUnclamped);
                    break;
                case DOTweenAnimationType.LocalMove: t = tr.DOLocalMove(endValueV3, duration); break;
                case DOTweenAnimationType.LocalRotate: t = tr.DOLocalRotate(endValueV3, duration); break;
                case DOTweenAnimationType.Scale: t = tr.DOScale(endValueV3, duration); break;
                case DOTweenAnimationType.Fade:
                    Graphic g = GetComponent<Graphic>();
                    if (g == null)
                    {
                        Debug.LogWarning("DOTweenAnimation " + id + ": no Graphic to fade on " + name);
                        return null;
                    }
                    t = new TweenerCore<float>(g, () => g.color.a, a => { Color c = g.color; c.a = a; g.color = c; }, endValueFloat, duration, Mathf.LerpUnclamped);
                    break;
                default: return null;
            }
            t.delay = delay;
            t.ease = easeType;
            t.loops = loops;
            t.loopType = loopType;
            t.unscaled = isIndependentUpdate;
            t.autoKill = false;
            t.playing = false;
            return t;
        }
    }
}
