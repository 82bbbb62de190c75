/*
 * This drives one robot eye. After Activate, it blinks at random intervals by squashing the sclera
 * stencil's y scale to zero and back. While a touch moves, the pupil follows the touch point
 * inside a small box. When the touch ends, the pupil eases back to the position recorded in Awake.
 * Touch events come from an EyeTouchObserver on the same object; handlers are added in OnEnable
 * and removed in OnDisable. Named coroutines run through a CoroutineHelper, so the return
 * animation can be found and stopped when a new touch begins.
 */
using System.Collections;
using UnityEngine;
using SagoUtils;
using SagoTouch;
using Town.Utils;

namespace Town
{
    public class RobotHeadEye: MonoBehaviour
    {
        [SerializeField] private Transform m_ScleraStencil = null;
        [SerializeField] private Transform m_Pupil = null;

        private Transform m_Transform;
        private Transform Transform
        {
            get { return m_Transform ?? (m_Transform = GetComponent<Transform>()); }
        }

        private bool m_IsActivated = false;

        private Vector3 m_PupilStartPosition;
        private EyeTouchObserver m_EyeTouchObserver;
        private EyeTouchObserver EyeTouchObserver
        {
            get { return m_EyeTouchObserver ?? (m_EyeTouchObserver = GetComponent<EyeTouchObserver>()); }
        }

        private CoroutineHelper m_CoroutineHelper;
        private CoroutineHelper CoroutineHelper
        {
            get { return m_CoroutineHelper ?? (m_CoroutineHelper = new CoroutineHelper(this)); }
        }

        private Camera m_Camera;
        private Camera Camera
        {
            // If there is no main camera, this falls back to the camera of the TileFactory above
            // this object. The result is cached after the first use.
            get { return m_Camera ?? (m_Camera = Camera.main ?? GetComponentInParent<TileFactory>().Camera); }
        }

        private void OnEnable()
        {
            EyeTouchObserver.TouchBegan += BeginEyeTracking;
            EyeTouchObserver.TouchMoved += UpdateEye;
            EyeTouchObserver.TouchEnded += ResetEye;

            // After a disable, the blink coroutine has stopped and the stencil or pupil may be
            // mid-animation. Enabling again restarts blinking and restores full stencil scale and
            // the resting pupil position.
            if (m_IsActivated) {
                CoroutineHelper.StartCoroutine("BlinkCycle", BlinkCycle());

                m_ScleraStencil.localScale = Vector3.one;
                m_Pupil.localPosition = m_PupilStartPosition;
            }
        }

        private void OnDisable()
        {

            EyeTouchObserver.TouchBegan -= BeginEyeTracking;
            EyeTouchObserver.TouchMoved -= UpdateEye;
            EyeTouchObserver.TouchEnded -= ResetEye;

            CoroutineHelper.StopAllCoroutines();
        }

        private void Awake()
        {
            // This records the pupil's authored rest position, which OnEnable and ResetEye return
            // to.
            m_PupilStartPosition = m_Pupil.localPosition;
        }

        public void Activate()
        {
            if (!m_IsActivated) {
                CoroutineHelper.StartCoroutine("BlinkCycle", BlinkCycle());
                m_IsActivated = true;
            }
        }

        private void BeginEyeTracking()
        {
            // This cancels a return animation that is still running, so it does not fight the
            // tracking updates that follow.
            if (CoroutineHelper.IsRunningCoroutine("ResetEye")) {
                CoroutineHelper.StopCoroutine("ResetEye");
            }
        }

        private void UpdateEye(SagoTouch.Touch touch)
        {
            // Using the z distance from the camera to the eye as the depth makes
            // ScreenToWorldPoint return a point in the eye's plane.
            var position = new Vector3(touch.Position.x, touch.Position.y, Camera.transform.position.z - Transform.position.z);

            position = Camera.ScreenToWorldPoint(position);

            var maxDimensionX = 0.075f;
            var maxDimensionY = 0.075f;
            var speed = 0.05f;
            // The world offset is scaled to 5%, and then each axis is clamped to ±0.075. For
            // example, a touch 2 units to the right gives 0.1, which is clamped to 0.075.
            var xDiffFromOrigin = (position.x - transform.position.x) * speed;
            var yDiffFromOrigin = (position.y - transform.position.y) * speed;

            xDiffFromOrigin = (xDiffFromOrigin > maxDimensionX) ? maxDimensionX : xDiffFromOrigin;
            xDiffFromOrigin = (xDiffFromOrigin < -maxDimensionX) ? -maxDimensionX : xDiffFromOrigin;

            yDiffFromOrigin = (yDiffFromOrigin > maxDimensionY) ? maxDimensionY : yDiffFromOrigin;
            yDiffFromOrigin = (yDiffFromOrigin < -maxDimensionY) ? -maxDimensionY : yDiffFromOrigin;

            // The clamped offset is used directly as the local position, so it is measured from
            // the local origin, not from the stored start position.
            var newPupilPosition = new Vector3(xDiffFromOrigin, yDiffFromOrigin, m_Pupil.localPosition.z);

            // Moving 20% of the way on each touch event smooths the pupil's motion instead of
            // jumping straight to the target.
            m_Pupil.localPosition = Vector3.Lerp(m_Pupil.localPosition, newPupilPosition, 0.2f);
        }


        private void ResetEye()
        {
            CoroutineHelper.StartCoroutine("ResetEye", TransformAnimationUtil.MoveTo(m_Pupil, m_PupilStartPosition, 0.25f, CalterelEasing.Sine.EaseInOut));
        }

        /// <summary>
        /// This loops until stopped: wait 0.25 to 3 seconds, close over 0.1 s, then open over 0.1
        /// s. The inner scale animations run on this MonoBehaviour, not on the CoroutineHelper.
        /// </summary>
        private IEnumerator BlinkCycle()
        {
            while (true) {
                var waitTime = Random.Range(0.25f, 3.0f);
                var blinkScale = new Vector3(1.0f, 0.0f, 1.0f);

                yield return new WaitForSeconds(waitTime);
                yield return StartCoroutine(TransformAnimationUtil.ScaleTo(m_ScleraStencil, blinkScale, 0.1f, CalterelEasing.Sine.EaseInOut));
                yield return StartCoroutine(TransformAnimationUtil.ScaleTo(m_ScleraStencil, Vector3.one, 0.1f, CalterelEasing.Sine.EaseInOut));
            }
        }
    }
}
