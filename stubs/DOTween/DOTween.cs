// Replacement for DOTween (DG.Tweening): a small tween engine of its own that moves values over the
// Unity stand-in's frames. Only the calls the game makes.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// OutQuad is what a tween eases by until SetEase says otherwise.
    /// </summary>
    public enum Ease
    {
        OutQuad,
        Linear
    }

    public enum LoopType
    {
        Yoyo
    }

    public static class DOTween
    {
        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            float from = getter();
            return new Tweener(duration, t => setter(from + (endValue - from) * t));
        }
    }

    /// <summary>
    /// Moves its value from where it was to the end value over the duration, advanced each frame by
    /// a behaviour made on first use. A finished tween is always dropped, so SetAutoKill changes
    /// nothing here.
    /// </summary>
    public class Tweener
    {
        private static readonly List<Tweener> running = new List<Tweener>();
        private static GameObject runner;

        private readonly float duration;
        private readonly Action<float> apply;
        private Ease ease = Ease.OutQuad;
        private int loops = 1;
        private float elapsed;
        private bool killed;
        private Action onComplete;

        internal Tweener(float duration, Action<float> apply)
        {
            this.duration = duration;
            this.apply = apply;
            if (runner == null)
            {
                runner = new GameObject("DOTween");
                runner.AddComponent<Runner>();
            }
            running.Add(this);
        }

        public Tweener SetAutoKill()
        {
            return this;
        }

        public Tweener SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        /// <summary>
        /// Yoyo loops go there and back in turn, each over the duration.
        /// </summary>
        public Tweener SetLoops(int loops, LoopType loopType)
        {
            this.loops = loops;
            return this;
        }

        /// <summary>
        /// Runs once, when the last loop ends.
        /// </summary>
        public Tweener OnComplete(Action action)
        {
            onComplete = action;
            return this;
        }

        /// <summary>
        /// Stops the tween where it is; its OnComplete never runs.
        /// </summary>
        public void Kill()
        {
            killed = true;
            running.Remove(this);
        }

        private void Advance(float deltaTime)
        {
            elapsed += deltaTime;
            float total = duration * loops;
            int loop = loops - 1;
            float t = 1f;
            if (elapsed < total)
            {
                loop = (int)(elapsed / duration);
                t = elapsed / duration - loop;
            }
            if (loop % 2 == 1)
            {
                t = 1f - t;
            }
            apply(ease == Ease.Linear ? t : t * (2f - t));
            if (elapsed >= total)
            {
                Kill();
                onComplete?.Invoke();
            }
        }

        private class Runner : MonoBehaviour
        {
            void Update()
            {
                foreach (Tweener tweener in running.ToArray())
                {
                    if (!tweener.killed)
                    {
                        tweener.Advance(Time.deltaTime);
                    }
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return DOTween.To(() => target.color.a, a => target.color.a = a, endValue, duration);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            Vector2 from = target.anchoredPosition;
            return new Tweener(duration, t => target.anchoredPosition = new Vector2(from.x + (endValue.x - from.x) * t, from.y + (endValue.y - from.y) * t));
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return DOTween.To(() => target.anchoredPosition.x, x => target.anchoredPosition.x = x, endValue, duration);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return DOTween.To(() => target.anchoredPosition.y, y => target.anchoredPosition.y = y, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = target.localScale;
            return new Tweener(duration, t => target.localScale = from + (endValue - from) * t);
        }

        /// <summary>
        /// Circles the camera vibrato times a second, the radius falling from strength to nothing,
        /// and ends where it began. randomness is not used: the path is the same every time.
        /// </summary>
        public static Tweener DOShakePosition(this Camera target, float duration, float strength, int vibrato, float randomness)
        {
            Transform transform = target.transform;
            Vector3 from = transform.position;
            return new Tweener(duration, t =>
            {
                double angle = 2 * Math.PI * vibrato * duration * t;
                transform.position = from + new Vector3((float)Math.Cos(angle), (float)Math.Sin(angle), 0) * (strength * (1f - t));
            }).SetEase(Ease.Linear);
        }
    }
}
