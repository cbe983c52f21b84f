// Stand-in for DOTween (Demigiant), written for this project: tweens, their settings and eases.
using System;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only these eight eases exist in this stub. DOTween's Ease has many more, such as the InOut
    /// variants.
    /// </summary>
    public enum Ease { Linear, InSine, OutSine, OutQuad, OutCirc, InBack, OutBack, OutBounce }

    /// <summary>
    /// This stub has no Incremental loop type, which DOTween offers.
    /// </summary>
    public enum LoopType { Restart, Yoyo }

    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal float duration;
        internal float delay;
        internal float elapsed;
        internal int loops = 1;
        internal int completedLoops;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal bool speedBased;
        internal bool started;
        internal bool finished;
        internal bool killed;
        internal float distance;
        internal TweenCallback onComplete;

        // Captures the start value; returns the distance to the end value (for speed-based tweens).
        internal abstract float Begin();

        // Sets the value at an eased position: 0 is the start value, 1 the end value.
        internal abstract void Apply(float position);

        // Advances by deltaTime; a tween whose target was destroyed is killed without OnComplete.
        internal void Step(float deltaTime)
        {
            if (killed)
            {
                return;
            }
            if (!ReferenceEquals(target, null) && target == null)
            {
                killed = true;
                return;
            }
            if (finished || Advance(deltaTime))
            {
                killed = true;
                if (onComplete != null)
                {
                    onComplete();
                }
            }
        }

        // Moves the value on; true when the last loop has ended.
        bool Advance(float deltaTime)
        {
            if (delay > 0f)
            {
                delay -= deltaTime;
                if (delay > 0f)
                {
                    return false;
                }
                deltaTime = -delay;
                delay = 0f;
            }
            if (!started)
            {
                distance = Begin();
                started = true;
            }
            if (speedBased)
            {
                duration = duration > 0f ? distance / duration : 0f;
                speedBased = false;
            }
            if (duration <= 0f)
            {
                Apply(1f);
                return true;
            }
            elapsed += deltaTime;
            while (elapsed >= duration)
            {
                elapsed -= duration;
                completedLoops++;
                if (loops >= 0 && completedLoops >= loops)
                {
                    Apply(IsForward(completedLoops - 1) ? 1f : 0f);
                    return true;
                }
            }
            float t = elapsed / duration;
            Apply(Evaluate(ease, IsForward(completedLoops) ? t : 1f - t));
            return false;
        }

        bool IsForward(int loop)
        {
            return loopType == LoopType.Restart || loop % 2 == 0;
        }

        internal static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.InSine:
                    return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine:
                    return (float)Math.Sin(t * Math.PI / 2);
                case Ease.OutQuad:
                    return t * (2f - t);
                case Ease.OutCirc:
                    return (float)Math.Sqrt(1f - (t - 1f) * (t - 1f));
                case Ease.InBack:
                    return t * t * ((s + 1f) * t - s);
                case Ease.OutBack:
                    t -= 1f;
                    return t * t * ((s + 1f) * t + s) + 1f;
                case Ease.OutBounce:
                    if (t < 1f / 2.75f)
                    {
                        return 7.5625f * t * t;
                    }
                    if (t < 2f / 2.75f)
                    {
                        t -= 1.5f / 2.75f;
                        return 7.5625f * t * t + 0.75f;
                    }
                    if (t < 2.5f / 2.75f)
                    {
                        t -= 2.25f / 2.75f;
                        return 7.5625f * t * t + 0.9375f;
                    }
                    t -= 2.625f / 2.75f;
                    return 7.5625f * t * t + 0.984375f;
                default:
                    return t;
            }
        }
    }

    public sealed class Tweener : Tween
    {
        readonly Func<float> begin;
        readonly Action<float> apply;

        internal Tweener(UnityEngine.Object target, float duration, Func<float> begin, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            this.apply = apply;
        }

        internal override float Begin() { return begin(); }

        internal override void Apply(float position) { apply(position); }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (delay > 0f && !t.finished)
            {
                // the start value is taken again when the delay is over
                t.delay = delay;
                t.started = false;
            }
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        // The duration given to the shortcut becomes units per second.
        public static T SetSpeedBased<T>(this T t) where T : Tween
        {
            t.speedBased = !t.finished;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }
}
