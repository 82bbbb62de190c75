// Stand-in for the easing library, one name for the three that the code imports (CalterelEasing,
// SagoEasing, BrivaLix): each function eases from a to b as t goes from 0 to 1.
using System;
using UnityEngine;

namespace CalterelEasing
{
    internal static class Ease
    {
        public static float Apply(float a, float b, float f) => a + (b - a) * f;
        public static Vector3 Apply(Vector3 a, Vector3 b, float f) => a + (b - a) * f;
    }

    public static class Cubic
    {
        static float In(float t) => t * t * t;
        static float Out(float t) { t -= 1f; return t * t * t + 1f; }
        public static float EaseIn(float a, float b, float t) => Ease.Apply(a, b, In(t));
        public static float EaseOut(float a, float b, float t) => Ease.Apply(a, b, Out(t));
        public static Vector3 EaseIn(Vector3 a, Vector3 b, float t) => Ease.Apply(a, b, In(t));
        public static Vector3 EaseOut(Vector3 a, Vector3 b, float t) => Ease.Apply(a, b, Out(t));
    }

    public static class Sine
    {
        static float In(float t) => 1f - Mathf.Cos(t * Mathf.PI / 2f);
        static float Out(float t) => Mathf.Sin(t * Mathf.PI / 2f);
        static float InOut(float t) => -(Mathf.Cos(Mathf.PI * t) - 1f) / 2f;
        public static float EaseIn(float a, float b, float t) => Ease.Apply(a, b, In(t));
        public static float EaseOut(float a, float b, float t) => Ease.Apply(a, b, Out(t));
        public static float EaseInOut(float a, float b, float t) => Ease.Apply(a, b, InOut(t));
        public static Vector3 EaseIn(Vector3 a, Vector3 b, float t) => Ease.Apply(a, b, In(t));
        public static Vector3 EaseOut(Vector3 a, Vector3 b, float t) => Ease.Apply(a, b, Out(t));
        public static Vector3 EaseInOut(Vector3 a, Vector3 b, float t) => Ease.Apply(a, b, InOut(t));
    }

    public static class Back
    {
        const float S = 1.70158f;
        static float In(float t) => t * t * ((S + 1f) * t - S);
        static float Out(float t) { t -= 1f; return t * t * ((S + 1f) * t + S) + 1f; }
        public static Vector3 EaseIn(Vector3 a, Vector3 b, float t) => Ease.Apply(a, b, In(t));
        public static Vector3 EaseOut(Vector3 a, Vector3 b, float t) => Ease.Apply(a, b, Out(t));
    }

    public static class Bounce
    {
        static float Out(float t)
        {
            if (t < 1f / 2.75f) return 7.5625f * t * t;
            if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
        public static float EaseOut(float a, float b, float t) => Ease.Apply(a, b, Out(t));
    }

    public static class Elastic
    {
        static float Out(float t, float amplitude, float period)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            float s;
            if (amplitude < 1f) { amplitude = 1f; s = period / 4f; }
            else s = period / (2f * Mathf.PI) * (float)Math.Asin(1f / amplitude);
            return amplitude * Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - s) * (2f * Mathf.PI) / period) + 1f;
        }
        public static Vector3 EaseOut(Vector3 a, Vector3 b, float t) => Ease.Apply(a, b, Out(t, 1f, 0.3f));
        public static Vector3 EaseOut(Vector3 a, Vector3 b, float t, float amplitude, float period) => Ease.Apply(a, b, Out(t, amplitude, period));
    }
}
