// Stand-in for DOTween (DG.Tweening): tweens run in the engine's frame loop, linearly from the value at start to the end value, then call OnComplete.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Linear, InQuad, OutQuad, OutQuint, InBack, OutBack, OutBounce }
    public delegate void TweenCallback();

    public class Tween
    {
        internal UnityEngine.Object target;
        internal float duration, delay, elapsed;
        internal bool independent, killed;
        internal Func<Action<float>> begin;
        internal Action<float> apply;
        internal TweenCallback onComplete;
    }
    public class Tweener : Tween { }

    public static class DOTween
    {
        internal static List<Tween> tweens = new List<Tween>();

        internal static Tweener Make(UnityEngine.Object target, float duration, Func<Action<float>> begin)
        {
            var t = new Tweener { target = target, duration = duration, begin = begin };
            tweens.Add(t);
            return t;
        }

        // Advances every tween by the frame's scaled time (unscaled after SetUpdate(true)); tweens of destroyed targets are dropped.
        internal static void StepAll()
        {
            foreach (var t in tweens.ToList())
            {
                if (t.killed || !t.target) { tweens.Remove(t); continue; }
                float dt = t.independent ? Time.unscaledDeltaTime : Time.deltaTime;
                if (t.delay > 0)
                {
                    t.delay -= dt;
                    if (t.delay > 0) continue;
                    dt = -t.delay;
                }
                if (t.apply == null) t.apply = t.begin();
                t.elapsed += dt;
                float p = t.elapsed + 1e-4f >= t.duration ? 1 : t.elapsed / t.duration;
                Engine.Guard(() => t.apply(p));
                if (p < 1) continue;
                tweens.Remove(t);
                if (t.onComplete != null) Engine.Guard(() => t.onComplete());
            }
        }

        internal static int Kill(object target)
        {
            var hit = tweens.Where(t => ReferenceEquals(t.target, target)).ToList();
            foreach (var t in hit) { t.killed = true; tweens.Remove(t); }
            return hit.Count;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.independent = isIndependentUpdate; return t; }
        /// <summary>
        /// The ease is ignored, so every tween runs linearly; DOTween applies the chosen curve, and
        /// without SetEase it uses its own default ease rather than Linear.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween => t;
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        static Tweener To<V>(UnityEngine.Object o, float d, Func<V> get, Action<V> set, Func<V, V, float, V> lerp, V end)
        {
            return DOTween.Make(o, d, () => { var s = get(); return p => set(lerp(s, end, p)); });
        }

        public static Tweener DOSizeDelta(this RectTransform t, Vector2 endValue, float duration)
        {
            return To(t, duration, () => t.sizeDelta, v => t.sizeDelta = v, Vector2.Lerp, endValue);
        }
        public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration)
        {
            return To(t, duration, () => t.anchoredPosition.x, x => t.anchoredPosition = new Vector2(x, t.anchoredPosition.y), Mathf.Lerp, endValue);
        }
        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration)
        {
            return To(t, duration, () => t.anchoredPosition.y, y => t.anchoredPosition = new Vector2(t.anchoredPosition.x, y), Mathf.Lerp, endValue);
        }
        public static Tweener DOScale(this Transform t, float endValue, float duration) => t.DOScale(Vector3.one * endValue, duration);
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return To(t, duration, () => t.localScale, v => t.localScale = v, Vector3.Lerp, endValue);
        }
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
        {
            return To(t, duration, () => t.position, v => t.position = v, Vector3.Lerp, endValue);
        }
        public static Tweener DOColor(this Graphic g, Color endValue, float duration)
        {
            return To(g, duration, () => g.color, c => g.color = c, Color.Lerp, endValue);
        }
        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration)
        {
            return To(g, duration, () => g.alpha, a => g.alpha = a, Mathf.Lerp, endValue);
        }
        /// <summary>
        /// The complete flag is ignored: tweens stop where they stand and OnComplete never runs,
        /// whereas DOTween's DOKill(true) first sends them to their end values and fires their
        /// completion callbacks.
        /// </summary>
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target);
    }
}
