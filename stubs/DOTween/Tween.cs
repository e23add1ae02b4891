// Stand-in for DOTween's core (DOTween, Tween/Tweener, Ease, LoopType, settings extensions); own code written from the game's calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType
    {
        Restart,
        Yoyo,
        Incremental
    }

    public enum Ease
    {
        Unset,
        Linear,
        InSine,
        OutSine,
        InOutSine,
        InQuad,
        OutQuad,
        InOutQuad,
        InCubic,
        OutCubic,
        InOutCubic,
        InQuart,
        OutQuart,
        InOutQuart,
        InQuint,
        OutQuint,
        InOutQuint,
        InExpo,
        OutExpo,
        InOutExpo,
        InCirc,
        OutCirc,
        InOutCirc,
        InElastic,
        OutElastic,
        InOutElastic,
        InBack,
        OutBack,
        InOutBack,
        InBounce,
        OutBounce,
        InOutBounce,
        Flash,
        InFlash,
        OutFlash,
        InOutFlash
    }

    /// <summary>Runs the live tweens once per frame (EngineLoop.OnUpdate) on Time.deltaTime.</summary>
    public static class DOTween
    {
        /// <summary>Held; tweens always stop silently when their target is destroyed.</summary>
        public static bool useSafeMode = true;

        private static readonly List<Tween> live = new List<Tween>();
        private static bool hooked;

        internal static void Add(Tween tween)
        {
            live.Add(tween);
            if (!hooked)
            {
                hooked = true;
                EngineLoop.OnUpdate += Tick;
                EngineLoop.OnReset += Drop;
            }
        }

        internal static void Remove(Tween tween)
        {
            live.Remove(tween);
        }

        internal static int KillTarget(object target, bool complete)
        {
            int count = 0;
            foreach (Tween tween in live.ToArray())
            {
                if (tween.active && ReferenceEquals(tween.target, target))
                {
                    tween.Kill(complete);
                    count++;
                }
            }
            return count;
        }

        private static void Tick()
        {
            foreach (Tween tween in live.ToArray())
            {
                if (tween.active)
                {
                    try
                    {
                        tween.Step(Time.deltaTime);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }

        private static void Drop()
        {
            live.Clear();
            hooked = false;
            EngineLoop.OnUpdate -= Tick;
            EngineLoop.OnReset -= Drop;
        }
    }

    /// <summary>
    /// A running interpolation: each frame its time advances; apply(p, loop) writes the value for eased
    /// progress p in loop number loop. Loop ends raise OnStepComplete, the last one OnComplete, then it is killed.
    /// </summary>
    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal Action<float, int> apply;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal TweenCallback onComplete;
        internal TweenCallback onStepComplete;
        internal bool active = true;
        private float elapsed;
        private int doneLoops;

        internal void Step(float delta)
        {
            UnityEngine.Object unityTarget = target as UnityEngine.Object;
            if (target is UnityEngine.Object && unityTarget == null)
            {
                active = false;
                DOTween.Remove(this);
                return;
            }
            elapsed += delta;
            while (active)
            {
                if (elapsed < duration)
                {
                    Apply(elapsed / duration);
                    return;
                }
                elapsed = duration > 0 ? elapsed - duration : 0;
                Apply(1f);
                doneLoops++;
                if (onStepComplete != null)
                {
                    onStepComplete();
                }
                if (loops >= 0 && doneLoops >= loops)
                {
                    Finish(true);
                    return;
                }
                if (duration <= 0)
                {
                    return;
                }
            }
        }

        private void Apply(float progress)
        {
            if (loopType == LoopType.Yoyo && doneLoops % 2 == 1)
            {
                progress = 1f - progress;
            }
            apply(Evaluate(ease, progress), loopType == LoopType.Incremental ? doneLoops : 0);
        }

        private void Finish(bool complete)
        {
            active = false;
            DOTween.Remove(this);
            if (complete && onComplete != null)
            {
                onComplete();
            }
        }

        internal void Kill(bool complete)
        {
            if (!active)
            {
                return;
            }
            if (complete)
            {
                doneLoops = loops > 0 ? loops - 1 : doneLoops;
                Apply(1f);
            }
            Finish(complete);
        }

        private static float Evaluate(Ease ease, float t)
        {
            const float HalfPi = (float)(Math.PI / 2);
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * HalfPi);
                case Ease.OutSine: return (float)Math.Sin(t * HalfPi);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - 4f * (1f - t) * (1f - t) * (1f - t);
                case Ease.InExpo: return t <= 0 ? 0 : (float)Math.Pow(2, 10 * (t - 1));
                case Ease.OutExpo: return t >= 1 ? 1 : 1f - (float)Math.Pow(2, -10 * t);
                case Ease.InCirc: return 1f - (float)Math.Sqrt(1f - t * t);
                case Ease.OutCirc: return (float)Math.Sqrt(1f - (1f - t) * (1f - t));
                case Ease.InBack: return t * t * (2.70158f * t - 1.70158f);
                case Ease.OutBack: return 1f + (t - 1f) * (t - 1f) * (2.70158f * (t - 1f) + 1.70158f);
                // Every ease without a case above falls back to the OutQuad curve 1 - (1 - t)^2 in
                // this stub, while DOTween gives each its own curve. This covers the Quart, Quint,
                // Elastic, Bounce and Flash kinds and InOutExpo, InOutCirc and InOutBack, so any
                // of them gives 0.75 at t = 0.5.
                default: return 1f - (1f - t) * (1f - t);
            }
        }
    }

    public class Tweener : Tween
    {
        internal Tweener(object target, float duration, Action<float, int> apply)
        {
            this.target = target;
            this.duration = duration;
            this.apply = apply;
            DOTween.Add(this);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            // DOTween turns 0 into 1 and anything below -1 into -1. This stub maps only 0, but any
            // negative count still loops forever, because Step ends a tween only when loops >= 0.
            t.loops = loops == 0 ? 1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loopType = loopType;
            return t.SetLoops(loops);
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStepComplete = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Stops the tween; with complete it first jumps to the end and raises OnComplete.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            t.Kill(complete);
        }
    }
}
