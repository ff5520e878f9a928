// Stand-in for DOTween (DG.Tweening): the transform tweens the game uses, run on the engine stand-in's frame loop
// (UnityEngine.EngineLoop.Tick), linear, no easing. A tween starts from the value its target has on its first
// frame, calls OnComplete once at the end, and is dropped when its target was destroyed.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public class Tween
    {
        private readonly Transform target;
        private readonly float duration;
        private readonly Action start;
        private readonly Action<float> apply;
        private bool started;
        private float elapsed;
        private Action onComplete;

        /// <summary>start reads the target's value on the first frame; apply sets it for a progress of 0..1.</summary>
        internal Tween(Transform target, float duration, Action start, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.start = start;
            this.apply = apply;
            EngineLoop.Tick += Step;
        }

        /// <summary>Called once when the tween ends (never inside the call that made the tween).</summary>
        public Tween OnComplete(Action action)
        {
            onComplete = action;
            return this;
        }

        private void Step(float deltaTime)
        {
            if (target == null)
            {
                EngineLoop.Tick -= Step;
                return;
            }
            if (!started)
            {
                started = true;
                start();
            }
            elapsed += deltaTime;
            // The tolerance absorbs float drift, so 0.5 s ends after exactly 25 frames of 0.02 s.
            bool done = elapsed >= duration - 0.0001f;
            apply(done ? 1f : elapsed / duration);
            if (done)
            {
                EngineLoop.Tick -= Step;
                if (onComplete != null) onComplete();
            }
        }
    }

    public class Tweener : Tween
    {
        internal Tweener(Transform target, float duration, Action start, Action<float> apply)
            : base(target, duration, start, apply)
        {
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return new Tweener(target, duration, () => from = target.localScale,
                t => target.localScale = from + (endValue - from) * t);
        }

        /// <summary>
        /// Swings the rotation by punch in vibrato half-swings that fade out, ending where it began;
        /// elasticity (0..1) is how far the swings go back past the start.
        /// </summary>
        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato,
            float elasticity)
        {
            Vector3 from = Vector3.zero;
            float back = Math.Max(0f, Math.Min(1f, elasticity));
            return new Tweener(target, duration, () => from = target.eulerAngles, t =>
            {
                float swing = (float)Math.Sin(t * Math.Max(1, vibrato) * Math.PI);
                if (swing < 0) swing *= back;
                target.eulerAngles = from + punch * (swing * (1f - t));
            });
        }
    }

    /// <summary>A tween set up on an object: DOPlay scales the transform to endValueV3 over duration.</summary>
    public class DOTweenAnimation : MonoBehaviour
    {
        public float duration = 1f;
        public Vector3 endValueV3 = Vector3.one;

        public void DOPlay()
        {
            transform.DOScale(endValueV3, duration);
        }
    }
}
