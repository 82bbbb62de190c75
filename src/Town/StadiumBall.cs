/*
 * This makes a stadium ball jump. Play shows one ball picked by RandomArrayIndex and plays its
 * sound. Over 2 seconds, the object moves up 1.75 units while scaling to 2, then moves back to its
 * start position and scale, and the chosen ball spins the whole time. A flag blocks a new jump
 * until the current one lands. OnDisable stops the coroutines even mid-jump, so OnEnable resets
 * the position, the scale and the flag. SportsBall pairs each ball's transform with its sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SagoUtils;
using SagoAudio;
using Town.Utils;

namespace Town
{
    /// <summary>
    /// Marked serializable so a list of these can be set up on the component in the inspector.
    /// </summary>
    [System.Serializable]
    public class SportsBall
    {
        [SerializeField] public Transform Transform;
        [SerializeField] public AudioClip Sound;
    }

    public class StadiumBall : MonoBehaviour
    {
        [SerializeField] public List<SportsBall> Balls;

        private Transform m_Transform;
        private Transform Transform
        {
            get { return m_Transform ?? (m_Transform = GetComponent<Transform>()); }
        }

        private RandomArrayIndex m_RandomArrayIndex;
        private RandomArrayIndex RandomArrayIndex
        {
            // The index is sized from Balls.Count on first use, and the count is not read again.
            get { return m_RandomArrayIndex ?? (m_RandomArrayIndex = new RandomArrayIndex(Balls.Count)); }
        }

        private bool m_IsJumping = false;
        private Vector3 m_StartScale;
        private Vector3 m_StartPosition;

        private void Awake()
        {
            // Recorded once so that each jump and each re-enable returns to the authored pose.
            m_StartScale = Transform.localScale;
            m_StartPosition = Transform.localPosition;
        }

        private void OnDisable()
        {
            StopAllCoroutines();
        }

        private void OnEnable()
        {
            Transform.localScale = m_StartScale;
            Transform.localPosition = m_StartPosition;

            m_IsJumping = false;
        }

        public void Play()
        {
            if (!m_IsJumping) {
                CycleBall();

                StartCoroutine(Jump());
            }
        }

        private IEnumerator Jump()
        {
            // The flag is false here on every call, because Play checks it and this line runs
            // before the first yield. So the sound of the ball just picked by CycleBall plays at
            // the start of each jump.
            if (!m_IsJumping) {
                AudioManager.Instance.Play(Balls[RandomArrayIndex.Current].Sound);
            }

            m_IsJumping = true;

            var targetPosition = m_StartPosition + Vector3.up * 1.75f;
            var targetScale = new Vector3(2.0f, 2.0f, 2.0f);
            var duration = 2.0f;

            // Started by name so it can be stopped with StopCoroutine("RotateBall") when the ball
            // lands.
            StartCoroutine("RotateBall", duration);
            StartCoroutine(TransformAnimationUtil.ScaleTo(Transform, targetScale, duration * 0.5f, CalterelEasing.Cubic.EaseOut));
            // Scaling and moving run side by side, each for 1 s. Only the move is awaited, so it
            // sets the timing of each half.
            yield return StartCoroutine(TransformAnimationUtil.MoveTo(Transform, targetPosition, duration * 0.5f, CalterelEasing.Cubic.EaseOut));

            StartCoroutine(TransformAnimationUtil.ScaleTo(Transform, m_StartScale, duration * 0.5f, CalterelEasing.Cubic.EaseIn));
            yield return StartCoroutine(TransformAnimationUtil.MoveTo(Transform, m_StartPosition, duration * 0.5f, CalterelEasing.Cubic.EaseIn));

            m_IsJumping = false;
            StopCoroutine("RotateBall");
        }

        private IEnumerator RotateBall(float duration)
        {
            var minSpeed = 200.0f;
            var maxSpeed = 1300.0f;

            float elapsed = 0.0f;
            // The spin slows from 1300 to 200 degrees per second while rising, then speeds back up
            // to 1300 while falling. Each half lasts duration / 2, which is 1 s here.
            while (elapsed < duration * 0.5f) {
                float t = elapsed / (duration * 0.5f);
                float speed = CalterelEasing.Cubic.EaseOut(maxSpeed, minSpeed, t);

                // Only the ball that CycleBall switched on, at RandomArrayIndex.Current, rotates.
                Balls[RandomArrayIndex.Current].Transform.Rotate(0.0f, 0.0f, speed * Time.deltaTime);

                elapsed += Time.deltaTime;

                yield return null;
            }

            elapsed = 0.0f;
            while (elapsed < duration * 0.5f) {
                float t = elapsed / (duration * 0.5f);
                float speed = CalterelEasing.Cubic.EaseIn(minSpeed, maxSpeed, t);

                Balls[RandomArrayIndex.Current].Transform.Rotate(0.0f, 0.0f, speed * Time.deltaTime);

                elapsed += Time.deltaTime;

                yield return null;
            }
        }

        private void CycleBall()
        {
            // Every ball is hidden first, so after this only the ball at the next random index is
            // active.
            foreach (var ball in Balls) {
                ball.Transform.gameObject.SetActive(false);
            }

            Balls[RandomArrayIndex.Next].Transform.gameObject.SetActive(true);
        }
    }
}
