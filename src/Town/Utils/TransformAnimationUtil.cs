/*
 * Coroutine tweens for a Transform's local position, local scale and z rotation, plus a
 * translation whose speed is eased. Each steps once per frame for the given duration and passes
 * progress t = elapsed / duration, from 0 up to just under 1, to the easing function. Afterwards
 * it sets an exact end value. They only run when handed to StartCoroutine.
 */
using System.Collections;
using UnityEngine;

namespace Town.Utils
{
	// This provides common routines for creating simple animations.
    public static class TransformAnimationUtil
    {
        public static IEnumerator MoveTo(Transform transform, Vector3 target,
            float duration, System.Func<Vector3, Vector3, float, Vector3> easingMethod)
        {
            var startPosition = transform.localPosition;
            float elapsed = 0.0f;

            // elapsed grows by frame time, so the loop runs for about duration / deltaTime frames.
            // A duration of 0 or less skips straight to the final assignment.
            while (elapsed < duration)
            {
                float t = elapsed / duration;
                // The start is captured once, so easing goes from that fixed start, not from the
                // current position.
                transform.localPosition = easingMethod(startPosition, target, t);
                elapsed += Time.deltaTime;
                yield return null;
            }

            transform.localPosition = target;
        }

        public static IEnumerator ScaleTo(Transform transform, Vector3 target,
            float duration, System.Func<Vector3, Vector3, float, Vector3> easingMethod)
        {
            var startScale = transform.localScale;
            var elapsed = 0.0f;

            while (elapsed < duration)
            {
                var t = elapsed / duration;
                transform.localScale = easingMethod(startScale, target, t);
                elapsed += Time.deltaTime;
                yield return null;
            }

            transform.localScale = target;
        }

        public static IEnumerator TranslateTowards(Transform transform,
            Vector3 direction, Space space, float duration, float startSpeed, float maxSpeed,
            System.Func<float, float, float, float> easingMethod)
        {
            var elapsed = 0.0f;

            while (elapsed < duration)
            {
                var t = elapsed / duration;
                var speed = easingMethod(startSpeed, maxSpeed, t);
                transform.Translate(direction * Time.deltaTime * speed, space);
                elapsed += Time.deltaTime;
                yield return null;
            }

            // With no target position to snap to, the tween ends with one more frame-sized step at
            // maxSpeed.
            transform.Translate(direction * Time.deltaTime * maxSpeed, space);
        }

        public static IEnumerator Rotate2D(Transform transform, float duration, float rotationAmount,
            System.Func<float, float, float, float> easingMethod)
        {
			var elapsed = 0.0f;

            // Euler angles read back lie between 0 and 360. rotationAmount is added on top and
            // eased from there, so turns past 360 work.
            var startRotation = transform.localRotation.eulerAngles;
            var targetRotation = startRotation;
            targetRotation.z += rotationAmount;

            while (elapsed < duration)
            {
                var t = elapsed / duration;
                var newZ = easingMethod(startRotation.z, targetRotation.z, t);
                var angle = startRotation;
                angle.z = newZ;
                transform.localRotation = Quaternion.Euler(angle);
                elapsed += Time.deltaTime;
                yield return null;
            }

            transform.localRotation = Quaternion.Euler(targetRotation);
        }
	}
}
