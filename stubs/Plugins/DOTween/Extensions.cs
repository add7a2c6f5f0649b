// Stand-in for DOTween's shortcut and settings extension methods that the app calls.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return new TweenerCore<Vector3>(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, Vector3.LerpUnclamped);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration) { return LocalAxis(target, 0, endValue, duration); }
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) { return LocalAxis(target, 1, endValue, duration); }
        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration) { return LocalAxis(target, 2, endValue, duration); }

        // Tweens one axis of localPosition and leaves the others to whatever else moves them.
        static Tweener LocalAxis(Transform target, int axis, float endValue, float duration)
        {
            return new TweenerCore<float>(target, () => target.localPosition[axis], v =>
            {
                Vector3 p = target.localPosition;
                p[axis] = v;
                target.localPosition = p;
            }, endValue, duration, Mathf.LerpUnclamped);
        }

        // Euler angles, each axis the short way round.
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return new TweenerCore<Vector3>(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration,
                (a, b, t) => new Vector3(a.x + Mathf.DeltaAngle(a.x, b.x) * t, a.y + Mathf.DeltaAngle(a.y, b.y) * t, a.z + Mathf.DeltaAngle(a.z, b.z) * t));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new TweenerCore<Vector3>(target, () => target.localScale, v => target.localScale = v, endValue, duration, Vector3.LerpUnclamped);
        }
    }

    public static class TweenSettingsExtensions
    {
        // -1 loops for ever.
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            // Takes effect at any time here, even on a running tween, while DOTween ignores
            // SetLoops once the tween has started.
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        // true: advances with unscaled time.
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.unscaled = isIndependentUpdate;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween
        {
            t.ease = ease;
            t.overshoot = overshoot;
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.killed)
            {
                return;
            }
            if (complete)
            {
                if (!t.started)
                {
                    t.Startup();
                }
                // Jumps to the end value even when loops is -1, whereas DOTween's Complete has no
                // effect on a tween with infinite loops.
                t.Apply(1f);
            }
            t.killed = true;
        }
    }
}
