/*
 * Provides coroutine transitions that animate a View's canvas-group alpha, local position and
 * scale, each anchored at the centre of the view's canvas rect. Every transition first sets its
 * starting values, then, when animated, advances a normalised time t from 0 to 1 each frame using
 * Time.deltaTime. It then writes the exact end values, so a call with animated false jumps
 * straight to the end state. Shift lets one property run over a slice of the duration while
 * another uses all of it.
 */
using CalterelEasing;
using System.Collections;
using UnityEngine;

namespace GalviBex.PromoPopup {
    public static class TransitionUtil {

        /// <summary>
        /// Remaps t so that the range start..end becomes 0..1, clamped outside it: Shift(0.0f,
        /// 0.3f, 0.15f) gives 0.5, and any t at or past 0.3 gives 1.
        /// </summary>
        private static float Shift(float start, float end, float t) {
            return Mathf.Clamp((t - start) / (end - start), 0.0f, 1.0f);
        }

        /// <summary>
        /// Fades alpha from 0 to 1 over 0.3 seconds. Position and scale are reset to centre and 1
        /// once and are not animated.
        /// </summary>
        public static IEnumerator FadeIn(View view, bool animated) {
            var elapsed = 0.0f;
            var duration = 0.3f;
            var t = 0.0f;
            var rect = view.Canvas.GetComponent<RectTransform>().rect;
            var initial = 0.0f;
            var target = 1.0f;
            view.Group.alpha = initial;
            view.Transform.localPosition = rect.center;
            view.Transform.localScale = Vector3.one;
            if (animated) {
                // elapsed grows before t is computed, so the first frame already advances and the
                // last pass reaches t = 1.
                while (elapsed < duration) {
                    elapsed += Time.deltaTime;
                    t = Mathf.Clamp(elapsed / duration, 0.0f, 1.0f);
                    view.Group.alpha = Cubic.EaseOut(initial, target, t);
                    yield return null;
                }
            }
            view.Group.alpha = target;
            yield break;
        }

        /// <summary>
        /// Same as FadeIn, with alpha running from 1 to 0.
        /// </summary>
        public static IEnumerator FadeOut(View view, bool animated) {
            var elapsed = 0.0f;
            var duration = 0.3f;
            var t = 0.0f;
            var rect = view.Canvas.GetComponent<RectTransform>().rect;
            var initial = 1.0f;
            var target = 0.0f;
            view.Group.alpha = initial;
            view.Transform.localPosition = rect.center;
            view.Transform.localScale = Vector3.one;
            if (animated) {
                while (elapsed < duration) {
                    elapsed += Time.deltaTime;
                    t = Mathf.Clamp(elapsed / duration, 0.0f, 1.0f);
                    view.Group.alpha = Cubic.EaseOut(initial, target, t);
                    yield return null;
                }
            }
            view.Group.alpha = target;
            yield break;
        }

        /// <summary>
        /// Fades in during the first 30% of the 0.7 second run, about 0.21 seconds, while the scale
        /// grows from 0.7 to 1 with an elastic ease over the whole run.
        /// </summary>
        public static IEnumerator PopIn(View view, bool animated) {
            var elapsed = 0.0f;
            var duration = 0.7f;
            var t = 0.0f;
            var initialAlpha = 0.0f;
            var targetAlpha = 1.0f;
            var rect = view.Canvas.GetComponent<RectTransform>().rect;
            var initialScale = Vector3.one * 0.7f;
            var targetScale = Vector3.one;
            view.Group.alpha = initialAlpha;
            view.Transform.localPosition = rect.center;
            view.Transform.localScale = initialScale;
            if (animated) {
                while (elapsed < duration) {
                    elapsed += Time.deltaTime;
                    t = Mathf.Clamp(elapsed / duration, 0.0f, 1.0f);
                    view.Group.alpha = Cubic.EaseOut(initialAlpha, targetAlpha, Shift(0.0f, 0.3f, t));
                    view.Transform.localScale = Elastic.EaseOut(initialScale, targetScale, t, 0.5f, 0.7f);
                    yield return null;
                }
            }
            view.Group.alpha = targetAlpha;
            view.Transform.localScale = targetScale;
            yield break;
        }

        /// <summary>
        /// Mirror of PopIn: the scale shrinks from 1 to 0.7 over the whole run, while alpha stays
        /// at 1 until t reaches 0.7 and then fades out in the last 30%.
        /// </summary>
        public static IEnumerator PopOut(View view, bool animated) {
            var elapsed = 0.0f;
            var duration = 0.7f;
            var t = 0.0f;
            var initialAlpha = 1.0f;
            var targetAlpha = 0.0f;
            var rect = view.Canvas.GetComponent<RectTransform>().rect;
            var initialScale = Vector3.one;
            var targetScale = Vector3.one * 0.7f;
            view.Group.alpha = initialAlpha;
            view.Transform.localPosition = rect.center;
            view.Transform.localScale = initialScale;
            if (animated) {
                while (elapsed < duration) {
                    elapsed += Time.deltaTime;
                    t = Mathf.Clamp(elapsed / duration, 0.0f, 1.0f);
                    view.Group.alpha = Cubic.EaseOut(initialAlpha, targetAlpha, Shift(0.7f, 1.0f, t));
                    view.Transform.localScale = Elastic.EaseOut(initialScale, targetScale, t, 0.5f, 0.7f);
                    yield return null;
                }
            }
            view.Group.alpha = targetAlpha;
            view.Transform.localScale = targetScale;
            yield break;
        }

        /// <summary>
        /// Rises 40 units from below the canvas centre over 0.3 seconds; alpha reaches 1 once t
        /// passes 0.666, about 0.2 seconds in.
        /// </summary>
        public static IEnumerator SlideIn(View view, bool animated) {
            var elapsed = 0.0f;
            var distance = 40.0f;
            var duration = 0.3f;
            var t = 0.0f;
            var initialAlpha = 0.0f;
            var targetAlpha = 1.0f;
            var rect = view.Canvas.GetComponent<RectTransform>().rect;
            var initialPosition = (Vector3)rect.center + Vector3.down * distance;
            var targetPosition = (Vector3)rect.center;
            view.Group.alpha = initialAlpha;
            view.Transform.localPosition = initialPosition;
            view.Transform.localScale = Vector3.one;
            if (animated) {
                while (elapsed < duration) {
                    elapsed += Time.deltaTime;
                    t = Mathf.Clamp(elapsed / duration, 0.0f, 1.0f);
                    view.Group.alpha = Cubic.EaseOut(initialAlpha, targetAlpha, Shift(0.0f, 0.666f, t));
                    view.Transform.localPosition = Cubic.EaseOut(initialPosition, targetPosition, t);
                    yield return null;
                }
            }
            view.Group.alpha = targetAlpha;
            view.Transform.localPosition = targetPosition;
            yield break;
        }

        /// <summary>
        /// Drops 40 units below centre with ease-in curves, so the motion starts slowly; alpha
        /// holds at 1 for the first third and fades over the rest.
        /// </summary>
        public static IEnumerator SlideOut(View view, bool animated) {
            var elapsed = 0.0f;
            var distance = 40.0f;
            var duration = 0.3f;
            var t = 0.0f;
            var initialAlpha = 1.0f;
            var targetAlpha = 0.0f;
            var rect = view.Canvas.GetComponent<RectTransform>().rect;
            var initialPosition = (Vector3)rect.center;
            var targetPosition = (Vector3)rect.center + Vector3.down * distance;
            view.Group.alpha = initialAlpha;
            view.Transform.localPosition = initialPosition;
            view.Transform.localScale = Vector3.one;
            if (animated) {
                while (elapsed < duration) {
                    elapsed += Time.deltaTime;
                    t = Mathf.Clamp(elapsed / duration, 0.0f, 1.0f);
                    view.Group.alpha = Cubic.EaseIn(initialAlpha, targetAlpha, Shift(0.333f, 1.0f, t));
                    view.Transform.localPosition = Cubic.EaseIn(initialPosition, targetPosition, t);
                    yield return null;
                }
            }
            view.Group.alpha = targetAlpha;
            view.Transform.localPosition = targetPosition;
            yield break;
        }
    }
}
