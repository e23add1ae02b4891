// Stand-in for DOTween's shortcut extensions (DOMoveX/Y, DOPunchPosition, DOShakePosition, DOColor, DOKill); own code written from the game's calls.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.KillTarget(target, complete);
        }

        /// <summary>
        /// The start x is read when the tween is built, whereas DOTween reads it when the tween
        /// starts. snapping is ignored here, while DOTween rounds to whole numbers when it is true.
        /// </summary>
        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            float start = target.position.x;
            return new Tweener(target, duration, (p, loop) =>
            {
                Vector3 pos = target.position;
                pos.x = start + (endValue - start) * (p + loop);
                target.position = pos;
            });
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            float start = target.position.y;
            return new Tweener(target, duration, (p, loop) =>
            {
                Vector3 pos = target.position;
                pos.y = start + (endValue - start) * (p + loop);
                target.position = pos;
            });
        }

        /// <summary>Swings localPosition along punch, vibrato half-waves fading out, and ends where it began (moves made meanwhile are kept).</summary>
        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1, bool snapping = false)
        {
            // elasticity and snapping are ignored here. DOTween uses elasticity to set how far the
            // swing goes past the start.
            Vector3 last = Vector3.zero;
            Tweener tween = new Tweener(target, duration, (p, loop) =>
            {
                Vector3 offset = punch * ((float)Math.Sin(p * Math.Max(1, vibrato) * Math.PI) * (1f - p));
                target.localPosition += offset - last;
                last = offset;
            });
            tween.ease = Ease.Linear;
            return tween;
        }

        /// <summary>Jitters localPosition within strength, vibrato times per second pattern, and ends where it began.</summary>
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            // randomness and snapping are unused here, and the offset follows fixed sine waves
            // instead of DOTween's random shake directions.
            Vector3 last = Vector3.zero;
            Tweener tween = new Tweener(target, duration, (p, loop) =>
            {
                float k = p * Math.Max(1, vibrato) * 2.399f;
                float fade = fadeOut ? 1f - p : (p >= 1f ? 0f : 1f);
                Vector3 offset = new Vector3(strength.x * (float)Math.Sin(k * 3.1f), strength.y * (float)Math.Cos(k * 2.3f), strength.z * (float)Math.Sin(k * 1.7f)) * fade;
                target.localPosition += offset - last;
                last = offset;
            });
            tween.ease = Ease.Linear;
            return tween;
        }
    }

    public static class ShortcutExtensions43
    {
        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            Color start = target.color;
            return new Tweener(target, duration, (p, loop) =>
            {
                target.color = start + (endValue - start) * (p + loop);
            });
        }
    }
}
