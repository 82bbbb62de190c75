using System.Collections;
using Town.Utils;
using UnityEngine;

namespace Town
{
    /// <summary>
    /// Starts a looping ear wiggle on Play; the wiggle stops while the object is disabled and
    /// resumes when it is enabled again, and each ear returns to its own start rotation after
    /// every wiggle.
    /// </summary>
    public class MouseEars : MonoBehaviour
    {
        [SerializeField] private Transform m_LeftEar;
        [SerializeField] private Transform m_RightEar;

        private bool m_IsWiggling;
        private Quaternion m_LeftEarStartRotation;
        private Quaternion m_RightEarStartRotation;

        private void Awake()
        {
            if (m_LeftEar != null && m_RightEar != null)
            {
                m_LeftEarStartRotation = m_LeftEar.localRotation;
                m_RightEarStartRotation = m_RightEar.localRotation;
            }
        }

        private void OnDisable()
        {
            StopAllCoroutines();
        }

        private void OnEnable()
        {
            // Coroutines stop on disable, so an ear can be left mid-rotation; restore the start
            // rotations here (Awake keeps them only when both ears are set).
            if (m_IsWiggling && m_LeftEar != null && m_RightEar != null)
            {
                m_LeftEar.localRotation = m_LeftEarStartRotation;
                m_RightEar.localRotation = m_RightEarStartRotation;
            }
            if (m_IsWiggling)
            {
                // The loop stopped on disable too; resume it when the ears were wiggling before.
                StartCoroutine(WiggleEarsLoop());
            }
        }

        public void Play()
        {
            if (!m_IsWiggling)
            {
                StartCoroutine(WiggleEarsLoop());
                m_IsWiggling = true;
            }
        }

        private IEnumerator WiggleEarsLoop()
        {
            while (true)
            {
                // Waits a random 1 to 5 seconds between wiggles.
                yield return new WaitForSeconds(Random.Range(1f, 5f));

                var duration = 0.6f;
                if (m_LeftEar != null)
                {
                    StartCoroutine(WiggleEar(m_LeftEar, 1f, duration));
                }

                if (m_RightEar != null)
                {
                    StartCoroutine(WiggleEar(m_RightEar, -1f, duration));
                }

                // Waits the full wiggle length so a new pair of wiggles never overlaps the one
                // still running.
                yield return new WaitForSeconds(duration);
            }
        }

        private IEnumerator WiggleEar(Transform ear, float rotationDirection, float duration)
        {
            var startRotation = ear.localRotation;
            // Four steps share the total time, so 0.6 seconds gives 0.15 seconds per step.
            duration *= 0.25f;
            // The steps sum to zero (+5, -10, +10, -5), which ends where it began; the reset below
            // clears any easing drift.
            yield return StartCoroutine(TransformAnimationUtil.Rotate2D(ear, duration, 5 * rotationDirection, CalterelEasing.Sine.EaseInOut));
            yield return StartCoroutine(TransformAnimationUtil.Rotate2D(ear, duration, -10 * rotationDirection, CalterelEasing.Sine.EaseInOut));
            yield return StartCoroutine(TransformAnimationUtil.Rotate2D(ear, duration, 10 * rotationDirection, CalterelEasing.Sine.EaseInOut));
            yield return StartCoroutine(TransformAnimationUtil.Rotate2D(ear, duration, -5 * rotationDirection, CalterelEasing.Sine.EaseInOut));
            ear.localRotation = startRotation;

        }
    }
}
