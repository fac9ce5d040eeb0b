// Stand-in for DOTween's UI shortcuts: RectTransform size, Image and Text colour and alpha, CanvasGroup alpha, Slider value.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Only these shortcuts exist in this stub; DOTween's UI module has many more, such as
    /// DOAnchorPos for RectTransform and DOText for Text.
    /// </summary>
    public static class DOTweenModuleUI
    {
        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            return ShortcutExtensions.On(target, Tweens.Vector2(() => target.sizeDelta, v => target.sizeDelta = v, endValue, duration));
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return ShortcutExtensions.On(target, Tweens.Float(() => target.color.a, a => target.color = WithAlpha(target.color, a), endValue, duration));
        }

        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            return ShortcutExtensions.On(target, Tweens.Color(() => target.color, c => target.color = c, endValue, duration));
        }

        public static Tweener DOFade(this Text target, float endValue, float duration)
        {
            return ShortcutExtensions.On(target, Tweens.Float(() => target.color.a, a => target.color = WithAlpha(target.color, a), endValue, duration));
        }

        public static Tweener DOColor(this Text target, Color endValue, float duration)
        {
            return ShortcutExtensions.On(target, Tweens.Color(() => target.color, c => target.color = c, endValue, duration));
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return ShortcutExtensions.On(target, Tweens.Float(() => target.alpha, a => target.alpha = a, endValue, duration));
        }

        public static Tweener DOValue(this Slider target, float endValue, float duration)
        {
            return ShortcutExtensions.On(target, Tweens.Float(() => target.value, v => target.value = v, endValue, duration));
        }

        internal static Color WithAlpha(Color c, float a)
        {
            c.a = a;
            return c;
        }
    }
}
