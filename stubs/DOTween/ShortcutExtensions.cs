// Stand-in for DOTween's shortcut extensions (DO… on Transform, RectTransform, Graphic, Image, SpriteRenderer, ScrollRect) and DOKill.
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;
using DG.Tweening.Plugins;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform t, float endValue, float duration) => t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
            => TweenPlugins.Vec3(t, duration, () => t.localScale, v => t.localScale = v, endValue);

        /// <summary>
        /// Snapping is ignored by every shortcut in this stub; DOTween rounds the tweened values to
        /// whole numbers when it is true.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
            => TweenPlugins.Vec3(t, duration, () => t.position, v => t.position = v, endValue);
        public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false)
            => TweenPlugins.Float(t, duration, () => t.position.x, x => { var p = t.position; p.x = x; t.position = p; }, endValue);
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
            => TweenPlugins.Vec3(t, duration, () => t.localPosition, v => t.localPosition = v, endValue);
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false)
            => TweenPlugins.Float(t, duration, () => t.localPosition.x, x => { var p = t.localPosition; p.x = x; t.localPosition = p; }, endValue);
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false)
            => TweenPlugins.Float(t, duration, () => t.localPosition.y, y => { var p = t.localPosition; p.y = y; t.localPosition = p; }, endValue);

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => TweenPlugins.Rotate(t, false, endValue, duration, mode);
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => TweenPlugins.Rotate(t, true, endValue, duration, mode);

        public static Sequence DOLocalJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
            => TweenPlugins.Jump(t, () => t.localPosition, v => t.localPosition = v, endValue, jumpPower, numJumps, duration);
        public static Sequence DOJumpAnchorPos(this RectTransform t, Vector2 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
            => TweenPlugins.Jump(t, () => t.anchoredPosition, v => t.anchoredPosition = v, endValue, jumpPower, numJumps, duration);

        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration, bool snapping = false)
            => TweenPlugins.Vec2(t, duration, () => t.anchoredPosition, v => t.anchoredPosition = v, endValue);
        public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration, bool snapping = false)
            => TweenPlugins.Float(t, duration, () => t.anchoredPosition.x, x => t.anchoredPosition = new Vector2(x, t.anchoredPosition.y), endValue);
        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration, bool snapping = false)
            => TweenPlugins.Float(t, duration, () => t.anchoredPosition.y, y => t.anchoredPosition = new Vector2(t.anchoredPosition.x, y), endValue);
        public static Tweener DOSizeDelta(this RectTransform t, Vector2 endValue, float duration, bool snapping = false)
            => TweenPlugins.Vec2(t, duration, () => t.sizeDelta, v => t.sizeDelta = v, endValue);

        public static Tweener DOFade(this Graphic g, float endValue, float duration)
            => TweenPlugins.Float(g, duration, () => g.color.a, a => { var c = g.color; c.a = a; g.color = c; }, endValue);
        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration)
            => TweenPlugins.Float(r, duration, () => r.color.a, a => { var c = r.color; c.a = a; r.color = c; }, endValue);
        public static Tweener DOFillAmount(this Image i, float endValue, float duration)
            => TweenPlugins.Float(i, duration, () => i.fillAmount, v => i.fillAmount = v, endValue > 1 ? 1 : endValue < 0 ? 0 : endValue);

        public static Tweener DOHorizontalNormalizedPos(this ScrollRect s, float endValue, float duration, bool snapping = false)
            => TweenPlugins.Float(s, duration, () => s.horizontalNormalizedPosition, v => s.horizontalNormalizedPosition = v, endValue);
        public static Tweener DOVerticalNormalizedPos(this ScrollRect s, float endValue, float duration, bool snapping = false)
            => TweenPlugins.Float(s, duration, () => s.verticalNormalizedPosition, v => s.verticalNormalizedPosition = v, endValue);

        /// <summary>
        /// complete is ignored here, so tweens are only killed; DOTween's DOKill with complete true
        /// first jumps them to their end values and runs their completion callbacks.
        /// </summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            int n = 0;
            foreach (var t in TweenManager.tweens.ToArray())
                if (t.active && !t.nested && ReferenceEquals(t.target, target)) { t.Kill(); n++; }
            return n;
        }
    }
}
