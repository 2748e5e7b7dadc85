// Stand-in for DOTween (DG.Tweening): the DOxxx shortcuts the game calls, each a tween from the current value to the end value.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener V3(Object target, System.Func<Vector3> get, System.Action<Vector3> set, Vector3 end, float duration)
        {
            Vector3 start = default;
            return DOTween.Make(target, duration, () => start = get(), t => set(Vector3.LerpUnclamped(start, end, t)), () => (end - start).magnitude);
        }

        static Tweener F(Object target, System.Func<float> get, System.Action<float> set, float end, float duration)
        {
            float start = 0f;
            return DOTween.Make(target, duration, () => start = get(), t => set(start + (end - start) * t), () => Mathf.Abs(end - start));
        }

        static Tweener C(Object target, System.Func<Color> get, System.Action<Color> set, Color end, float duration)
        {
            Color start = default;
            return DOTween.Make(target, duration, () => start = get(), t => set(Color.LerpUnclamped(start, end, t)), () => 1f);
        }

        static Color WithAlpha(Color c, float a) { c.a = a; return c; }
        static float Snap(float v, bool snapping) => snapping ? Mathf.Round(v) : v;

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => V3(target, () => target.position, v => target.position = snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v, endValue, duration);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
            => F(target, () => target.localPosition.y, y => { var p = target.localPosition; p.y = Snap(y, snapping); target.localPosition = p; }, endValue, duration);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
            => V3(target, () => target.localScale, v => target.localScale = v, endValue, duration);

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
            => F(target, () => target.localScale.x, x => { var s = target.localScale; s.x = x; target.localScale = s; }, endValue, duration);

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
            => C(target, () => target.color, c => target.color = c, endValue, duration);

        public static Tweener DOFade(this Image target, float endValue, float duration)
            => F(target, () => target.color.a, a => target.color = WithAlpha(target.color, a), endValue, duration);

        public static Tweener DOFade(this Text target, float endValue, float duration)
            => F(target, () => target.color.a, a => target.color = WithAlpha(target.color, a), endValue, duration);

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
            => F(target, () => target.fillAmount, v => target.fillAmount = v, Mathf.Clamp01(endValue), duration);

        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration)
            => F(target, () => target.orthographicSize, v => target.orthographicSize = v, endValue, duration);
    }
}
