// Stand-in for the DOTween tweening plug-in: the shortcut tweens of transforms, UI anchors and alpha.
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            To(target, duration, () => target.localScale, v => target.localScale = v, endValue);

        /// <summary>Scales all three axes to endValue.</summary>
        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            To(target, duration, () => target.position, v => target.position = v, endValue);

        public static Tweener DOMoveX(this Transform target, float endValue, float duration) =>
            To(target, duration, () => target.position.x, x => target.position = new Vector3(x, target.position.y, target.position.z), endValue);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) =>
            To(target, duration, () => target.localPosition, v => target.localPosition = v, endValue);

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration) =>
            To(target, duration, () => target.localPosition.x, x => target.localPosition = new Vector3(x, target.localPosition.y, target.localPosition.z), endValue);

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration) =>
            To(target, duration, () => target.anchoredPosition.x, x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y), endValue);

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration) =>
            To(target, duration, () => target.anchoredPosition.y, y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y), endValue);

        public static Tweener DOFade(this Image target, float endValue, float duration) =>
            To(target, duration, () => target.color.a, a => target.color = new Color(target.color.r, target.color.g, target.color.b, a), endValue);

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration) =>
            To(target, duration, () => target.color.a, a => target.color = new Color(target.color.r, target.color.g, target.color.b, a), endValue);

        /// <summary>Kills every tween whose target is this component; returns how many.</summary>
        public static int DOKill(this Component target) => DOTween.Kill(target);

        static Tweener To(Object target, float duration, Func<float> get, Action<float> set, float endValue) =>
            DOTween.Add(new Tweener(target, duration, () =>
            {
                float from = get();
                // Progress maps to the value in a straight line from start to end, unlike DOTween,
                // which applies its default ease (OutQuad) unless another ease is set.
                return k => set(Mix(from, endValue, k));
            }));

        static Tweener To(Object target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 endValue) =>
            DOTween.Add(new Tweener(target, duration, () =>
            {
                Vector3 from = get();
                return k => set(new Vector3(Mix(from.x, endValue.x, k), Mix(from.y, endValue.y, k), Mix(from.z, endValue.z, k)));
            }));

        /// <summary>Linear, but exactly the start at 0 and the end at 1.</summary>
        static float Mix(float from, float to, float k) => k <= 0f ? from : k >= 1f ? to : from + (to - from) * k;
    }
}
