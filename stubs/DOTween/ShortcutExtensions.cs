// Stand-in for DOTween (Demigiant), written for this project: the shortcuts the game calls on its objects.
using System;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// Seeded with 1, so shakes follow the same sequence every run, unlike DOTween, whose
        /// shakes vary from run to run.
        /// </summary>
        static readonly System.Random random = new System.Random(1);

        // Kills the tweens whose target is this object; with complete, each first takes its end value and calls OnComplete.
        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenManager.Kill(target, complete);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return VectorTween(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return FloatTween(target, () => target.localScale.x, x =>
            {
                Vector3 s = target.localScale;
                s.x = x;
                target.localScale = s;
            }, endValue, duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return FloatTween(target, () => target.localScale.y, y =>
            {
                Vector3 s = target.localScale;
                s.y = y;
                target.localScale = s;
            }, endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return FloatTween(target, () => target.position.y, y =>
            {
                Vector3 p = target.position;
                p.y = y;
                target.position = p;
            }, endValue, duration);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return DORotateQuaternion(target, Quaternion.Euler(endValue.x, endValue.y, endValue.z), duration);
        }

        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            Quaternion start = Quaternion.identity;
            return TweenManager.Add(new Tweener(target, duration,
                () =>
                {
                    start = target.rotation;
                    return 0f;
                },
                e => target.rotation = Quaternion.Lerp(start, endValue, e)));
        }

        /// <summary>
        /// snapping and fadeOut are ignored here: the shake always fades. In DOTween, fadeOut false
        /// keeps full strength and snapping rounds to integers.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            return Shake(target, false, duration, strength, vibrato, randomness);
        }

        /// <summary>
        /// fadeOut is ignored here too; the shake always fades.
        /// </summary>
        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            return Shake(target, true, duration, strength, vibrato, randomness);
        }

        // Swings the scale towards start + punch and back, vibrato half-swings fading out; ends where it began.
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Vector3 start = Vector3.zero;
            Tweener tween = TweenManager.Add(new Tweener(target, duration,
                () =>
                {
                    start = target.localScale;
                    return 0f;
                },
                e =>
                {
                    float w = Mathf.Sin(e * vibrato * Mathf.PI) * (1f - e);
                    if (w < 0f)
                    {
                        w *= Mathf.Clamp01(elasticity);
                    }
                    target.localScale = start + punch * w;
                }));
            tween.ease = Ease.Linear;
            return tween;
        }

        /// <summary>
        /// snapping is ignored here and in the X and Y versions; in DOTween it rounds the values to
        /// integers.
        /// </summary>
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return VectorTween(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return FloatTween(target, () => target.anchoredPosition.x, x =>
            {
                Vector2 p = target.anchoredPosition;
                p.x = x;
                target.anchoredPosition = p;
            }, endValue, duration);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return FloatTween(target, () => target.anchoredPosition.y, y =>
            {
                Vector2 p = target.anchoredPosition;
                p.y = y;
                target.anchoredPosition = p;
            }, endValue, duration);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            return VectorTween(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return AlphaTween(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return AlphaTween(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return ColorTween(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return ColorTween(target, () => target.color, c => target.color = c, endValue, duration);
        }

        // Writes the string letter by letter over the duration.
        public static Tweener DOText(this Text target, string endValue, float duration)
        {
            return TweenManager.Add(new Tweener(target, duration,
                () => endValue.Length,
                e => target.text = endValue.Substring(0, Mathf.Clamp((int)Math.Round(e * endValue.Length), 0, endValue.Length))));
        }

        internal static Tweener FloatTween(UnityEngine.Object target, DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float start = 0f;
            return TweenManager.Add(new Tweener(target, duration,
                () =>
                {
                    start = getter();
                    return Math.Abs(endValue - start);
                },
                e => setter(start + (endValue - start) * e)));
        }

        static Tweener AlphaTween(UnityEngine.Object target, DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return FloatTween(target, () => getter().a, a =>
            {
                Color c = getter();
                c.a = a;
                setter(c);
            }, endValue, duration);
        }

        static Tweener VectorTween(UnityEngine.Object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            return TweenManager.Add(new Tweener(target, duration,
                () =>
                {
                    start = getter();
                    return (endValue - start).magnitude;
                },
                e => setter(start + (endValue - start) * e)));
        }

        static Tweener ColorTween(UnityEngine.Object target, DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            Color start = Color.white;
            return TweenManager.Add(new Tweener(target, duration,
                () =>
                {
                    start = getter();
                    float r = endValue.r - start.r, g = endValue.g - start.g, b = endValue.b - start.b, a = endValue.a - start.a;
                    return (float)Math.Sqrt(r * r + g * g + b * b + a * a);
                },
                e => setter(new Color(
                    start.r + (endValue.r - start.r) * e,
                    start.g + (endValue.g - start.g) * e,
                    start.b + (endValue.b - start.b) * e,
                    start.a + (endValue.a - start.a) * e))));
        }

        // Moves the local position or scale through random points around the start (x and y), fading out, back to the
        // start at the end.
        static Tweener Shake(Transform target, bool scale, float duration, float strength, int vibrato, float randomness)
        {
            Vector3 start = Vector3.zero;
            Vector3[] points = null;
            Tweener tween = TweenManager.Add(new Tweener(target, duration,
                () =>
                {
                    start = scale ? target.localScale : target.localPosition;
                    points = ShakePoints(duration, strength, vibrato, randomness);
                    return 0f;
                },
                e =>
                {
                    float s = e * points.Length;
                    int i = Math.Min((int)s, points.Length - 1);
                    Vector3 from = i == 0 ? Vector3.zero : points[i - 1];
                    Vector3 v = start + from + (points[i] - from) * Math.Min(s - i, 1f);
                    if (scale)
                    {
                        target.localScale = v;
                    }
                    else
                    {
                        target.localPosition = v;
                    }
                }));
            tween.ease = Ease.Linear;
            return tween;
        }

        static Vector3[] ShakePoints(float duration, float strength, int vibrato, float randomness)
        {
            Vector3[] points = new Vector3[Math.Max(2, (int)(vibrato * duration))];
            float angle = (float)random.NextDouble() * 360f;
            for (int i = 0; i < points.Length - 1; i++)
            {
                // each point lies roughly opposite the previous one
                float size = strength * (1f - (float)i / (points.Length - 1));
                float rad = angle * Mathf.Deg2Rad;
                points[i] = new Vector3(Mathf.Cos(rad) * size, Mathf.Sin(rad) * size, 0f);
                angle += 180f + ((float)random.NextDouble() * 2f - 1f) * randomness;
            }
            points[points.Length - 1] = Vector3.zero;
            return points;
        }
    }
}
