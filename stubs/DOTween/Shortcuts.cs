// Stand-in for DOTween (not the real plug-in): the shortcuts and settings the game calls, creating real tweens.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();

        internal static Tweener To(UnityEngine.Object target, Func<float> get, Action<float> set, float end, float duration) =>
            new TweenerCore(target, duration, () =>
            {
                float start = get();
                return t => set(start + (end - start) * t);
            });
    }

    public static class DOTweenModuleSprite
    {
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration) =>
            DOTween.To(target, () => target.color.a, a => { var c = target.color; c.a = a; target.color = c; }, endValue, duration);
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            DOTween.To(target, () => target.alpha, a => target.alpha = a, endValue, duration);

        // Serves Image and TMP_Text too (both are Graphics).
        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            DOTween.To(target, () => target.color.a, a => { var c = target.color; c.a = a; target.color = c; }, endValue, duration);
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            new TweenerCore(target, duration, () =>
            {
                Vector3 start = target.position;
                return t => target.position = start + (endValue - start) * t;
            });

        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration) =>
            DOTween.To(target, () => target.orthographicSize, s => target.orthographicSize = s, endValue, duration);
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            t.ease = animCurve;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            DOTweenUpdater.Remove(t);
            s.items.Add(t);
            return s;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>
        /// Returns the tween unchanged. Tweens in this stub always run from the moment they are
        /// created and cannot be paused, unlike DOTween, whose Play resumes a paused tween.
        /// </summary>
        public static T Play<T>(this T t) where T : Tween => t;

        public static void Kill(this Tween t) => t.active = false;
    }
}
