/*
 * Animates a bell on request: it grows and slides to a target point, tilts, swings back and forth
 * while playing a clip, then returns to where it started. Play starts the Ring sequence on the
 * coroutine helper. If that sequence is already running, Play instead records the touch time so
 * the swing loop keeps going. Ring drives its nested animations through this component's own
 * coroutines, so OnDisable stops both sets and restores the scale and position captured in Awake.
 */
using UnityEngine;
using System.Collections;
using Town.Utils;
using SagoDebug;
using SagoAudio;
using SagoUtils;

namespace Town
{
    public class Bell : MonoBehaviour
    {
        [SerializeField]
        AudioClip m_Bell;

        CoroutineHelper m_CoroutineHelper;
        CoroutineHelper CoroutineHelper { get { return m_CoroutineHelper = m_CoroutineHelper ?? new CoroutineHelper(this); } }

        Transform m_ContainerTransform;
        Transform ContainerTransform { get { return m_ContainerTransform = m_ContainerTransform ?? transform.Find("BellContainer"); } }

        Transform m_Target;
        Transform Target { get { return m_Target = m_Target ?? transform.Find("Target"); } }

        /// <summary>
        /// Stays 0 until Play is called while a ring is in progress; Ring compares against it after
        /// each swing.
        /// </summary>
        float m_LastTouchTime;

        Vector3 m_StartScale;
        Vector3 m_StartPosition;

        void Awake()
        {
            // Captured once so OnDisable can undo a sequence that was interrupted midway.
            m_StartScale = ContainerTransform.localScale;
            m_StartPosition = ContainerTransform.localPosition;
        }

        void OnDisable()
        {
            StopAllCoroutines();
            CoroutineHelper.StopAllCoroutines();

            ContainerTransform.localRotation = Quaternion.identity;
            ContainerTransform.localScale = m_StartScale;
            ContainerTransform.localPosition = m_StartPosition;
        }

        public void Play()
        {
            if (!CoroutineHelper.IsRunningCoroutine("Ring"))
            {
                CoroutineHelper.StartCoroutine("Ring", Ring());
            }
            else
            {
                m_LastTouchTime = Time.time;
            }
        }

        IEnumerator Ring()
        {
            Vector3 startPosition = ContainerTransform.localPosition;
            Vector3 targetPosition = Target.localPosition;

            Vector3 startScale = ContainerTransform.localScale;
            Vector3 targetScale = startScale * 1.5f;

            // Scale runs unawaited beside the move, so both 0.2 s tweens finish together before
            // the tilt starts.
            StartCoroutine(TransformAnimationUtil.ScaleTo(ContainerTransform, targetScale, 0.2f, CalterelEasing.Sine.EaseIn));
            yield return StartCoroutine(TransformAnimationUtil.MoveTo(ContainerTransform, targetPosition, 0.2f, CalterelEasing.Back.EaseIn));

            yield return StartCoroutine(TransformAnimationUtil.Rotate2D(ContainerTransform, 0.2f, 20, CalterelEasing.Sine.EaseInOut));
            PlayBellSound();

            int bellRings = 3;
            int bellRingCounter = 0;
            float timeSinceLastTouch = 0;

            // Swings at least three times, then keeps swinging while the last extra touch came
            // less than 0.5 s before the latest swing ended; for example, a touch 0.3 s before the
            // third swing ends forces a fourth.
            while (bellRingCounter < bellRings || timeSinceLastTouch < 0.5f)
            {
                yield return StartCoroutine(RingBell());
                bellRingCounter++;
                timeSinceLastTouch = Time.time - m_LastTouchTime;
            }

            yield return StartCoroutine(TransformAnimationUtil.Rotate2D(ContainerTransform, 0.2f, -20, CalterelEasing.Sine.EaseInOut));
            // The tilts passed in sum to zero (20, then -40 and +40 per swing, then -20); identity
            // is set anyway so the bell rests exactly upright.
            ContainerTransform.localRotation = Quaternion.identity;

            StartCoroutine(TransformAnimationUtil.ScaleTo(ContainerTransform, startScale, 0.2f, CalterelEasing.Sine.EaseIn));
            yield return StartCoroutine(TransformAnimationUtil.MoveTo(ContainerTransform, startPosition, 0.2f, CalterelEasing.Back.EaseOut));
        }

        IEnumerator RingBell()
        {
            yield return StartCoroutine(TransformAnimationUtil.Rotate2D(ContainerTransform, 0.2f, -40, CalterelEasing.Sine.EaseInOut));
            PlayBellSound();
            yield return StartCoroutine(TransformAnimationUtil.Rotate2D(ContainerTransform, 0.2f, 40, CalterelEasing.Sine.EaseInOut));
            PlayBellSound();
        }

        void PlayBellSound()
        {
            // A missing clip only silences the ring; the animation still runs.
            if(m_Bell)
            {
                AudioManager.Instance.Play(m_Bell);
            }
        }
    }
}
