// Stand-in for DOTween's extension methods (DG.Tweening): the shortcuts that make tweens of
// transforms and materials, the settings chained on a tween, and Kill.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener Make<T>(object target, Func<T> getter, Action<T> setter, T endValue, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            return DOTween.Add(new TweenerCore<T>(target, getter, setter, endValue, duration, lerp, add));
        }
        static Tweener Make(object target, Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return Make(target, getter, setter, endValue, duration, Mathf.Lerp, (a, b) => a + b);
        }

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
        {
            return Make(t, () => t.position, v => t.position = v, endValue, duration, Vector3.Lerp, (a, b) => a + b);
        }
        public static Tweener DOMoveX(this Transform t, float endValue, float duration)
        {
            return Make(t, () => t.position.x, v => t.position = new Vector3(v, t.position.y, t.position.z), endValue, duration);
        }
        public static Tweener DOMoveY(this Transform t, float endValue, float duration)
        {
            return Make(t, () => t.position.y, v => t.position = new Vector3(t.position.x, v, t.position.z), endValue, duration);
        }
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration)
        {
            return Make(t, () => t.localPosition.y, v => t.localPosition = new Vector3(t.localPosition.x, v, t.localPosition.z), endValue, duration);
        }
        public static Tweener DOScaleY(this Transform t, float endValue, float duration)
        {
            return Make(t, () => t.localScale.y, v => t.localScale = new Vector3(t.localScale.x, v, t.localScale.z), endValue, duration);
        }
        // Rotations take the shortest way to the end orientation.
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Make(t, () => t.rotation, v => t.rotation = v, Quaternion.Euler(endValue), duration, Quaternion.Slerp, (a, b) => a * b);
        }
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Make(t, () => t.localRotation, v => t.localRotation = v, Quaternion.Euler(endValue), duration, Quaternion.Slerp, (a, b) => a * b);
        }
        public static Tweener DOColor(this Material m, Color endValue, float duration)
        {
            return Make(m, () => m.color, v => m.color = v, endValue, duration, Color.Lerp, (a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a));
        }
    }

    public static class TweenSettingsExtensions
    {
        // A count of -1 loops for ever.
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }
        // The end value becomes the start value plus the given one.
        public static T SetRelative<T>(this T t) where T : Tween
        {
            t.relative = true;
            return t;
        }
        public static T OnComplete<T>(this T t, Action action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        // Stops the tween where it is, without completing it; a null tween is ignored.
        public static void Kill(this Tween t)
        {
            if (t == null)
                return;
            t.killed = true;
            DOTween.active.Remove(t);
        }
    }
}
