// Stand-in for DOTween's tweens (DG.Tweening): value tweens advanced each frame by a hidden runner object.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public enum Ease { Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, OutCubic, InCirc, OutCirc, OutBack, OutElastic }

    public enum LoopType { Restart, Yoyo }

    public abstract class Tween
    {
        internal Object target;
        internal float duration, delay, elapsed, overshoot = 1.70158f;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1, completedLoops;
        internal LoopType loopType;
        internal bool unscaled, playing = true, started, killed, autoKill = true;

        internal Tween(Object target, float duration)
        {
            this.target = target;
            this.duration = duration;
            TweenRunner.Add(this);
        }

        // Takes the start value (on the first update, as DOTween does) and applies a 0..1 progress.
        internal abstract void Startup();
        internal abstract void Apply(float t);

        internal void Step(float dt)
        {
            if (!playing || killed)
            {
                return;
            }
            if (!(target is null) && target == null)
            {
                killed = true;
                return;
            }
            elapsed += dt;
            if (elapsed < delay)
            {
                return;
            }
            if (!started)
            {
                started = true;
                Startup();
            }
            float pos = elapsed - delay;
            while (pos >= duration)
            {
                completedLoops++;
                if (loops >= 0 && completedLoops >= loops || duration <= 0f)
                {
                    Apply(Yoyoed(completedLoops - 1) ? 0f : 1f);
                    playing = false;
                    killed = autoKill;
                    return;
                }
                pos -= duration;
                elapsed -= duration;
            }
            float p = pos / duration;
            Apply(Evaluate(Yoyoed(completedLoops) ? 1f - p : p));
        }

        bool Yoyoed(int loop) { return loopType == LoopType.Yoyo && loop % 2 == 1; }

        internal void Restart()
        {
            if (killed)
            {
                return;
            }
            elapsed = 0f;
            completedLoops = 0;
            playing = true;
            if (started)
            {
                Apply(0f);
            }
        }

        float Evaluate(float t)
        {
            const float pi = (float)Math.PI;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - Mathf.Cos(t * pi / 2f);
                case Ease.OutSine: return Mathf.Sin(t * pi / 2f);
                case Ease.InOutSine: return (1f - Mathf.Cos(pi * t)) / 2f;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                case Ease.OutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
                case Ease.InCirc: return 1f - Mathf.Sqrt(1f - t * t);
                case Ease.OutCirc: return Mathf.Sqrt(1f - (t - 1f) * (t - 1f));
                case Ease.OutBack: return 1f + (overshoot + 1f) * Mathf.Pow(t - 1f, 3f) + overshoot * (t - 1f) * (t - 1f);
                case Ease.OutElastic:
                    // Overshoot is ignored here: the amplitude stays 1 and the period 0.3 of the
                    // tween's length. DOTween instead takes an elastic ease's amplitude from the
                    // value that SetEase stores as overshoot.
                    float period = 0.3f;
                    return t <= 0f || t >= 1f ? t : Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - period / 4f) * 2f * pi / period) + 1f;
                default: return t * (2f - t);
            }
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener(Object target, float duration) : base(target, duration) { }
    }

    // A tween of one value of type T between the value read at startup and an end value.
    internal sealed class TweenerCore<T> : Tweener
    {
        readonly Func<T> getter;
        readonly Action<T> setter;
        readonly Func<T, T, float, T> lerp;
        readonly T end;
        T start;

        internal TweenerCore(Object target, Func<T> getter, Action<T> setter, T end, float duration, Func<T, T, float, T> lerp)
            : base(target, duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.end = end;
            this.lerp = lerp;
        }

        internal override void Startup() { start = getter(); }
        internal override void Apply(float t) { setter(t == 1f ? end : t == 0f ? start : lerp(start, end, t)); }
    }

    // The hidden object whose Update advances every live tween (DOTween's own manager plays this part).
    internal sealed class TweenRunner : MonoBehaviour
    {
        static TweenRunner runner;
        static readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween tween)
        {
            if (runner == null)
            {
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                runner = go.AddComponent<TweenRunner>();
            }
            tweens.Add(tween);
        }

        void Update()
        {
            foreach (Tween t in tweens.ToArray())
            {
                t.Step(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
            }
            tweens.RemoveAll(t => t.killed);
        }
    }
}
