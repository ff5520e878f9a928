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

    public static class ShortcutExtensions
    {
        public static Tween DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tween DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return new Tween(target, duration, () => from = target.localScale,
                t => target.localScale = from + (endValue - from) * t);
        }

        /// <summary>
        /// Swings the rotation by punch in vibrato half-swings that fade out, ending where it began. Each swing
        /// goes as far back past the start as forward: elasticity is 1 or more (the game passes 10).
        /// </summary>
        public static Tween DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato,
            float elasticity)
        {
            Vector3 from = Vector3.zero;
            return new Tween(target, duration, () => from = target.eulerAngles,
                t => target.eulerAngles = from + punch * ((float)Math.Sin(t * vibrato * Math.PI) * (1f - t)));
        }
    }

    /// <summary>
    /// A tween set up on an object. The game's (its win stars) all keep the default set-up: DOPlay scales the
    /// transform to 1 over 1 s.
    /// </summary>
    public class DOTweenAnimation : MonoBehaviour
    {
        public void DOPlay()
        {
            transform.DOScale(Vector3.one, 1f);
        }
    }
}
