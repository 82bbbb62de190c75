/*
 * Drives a cartoon eye whose pupil follows a dragged touch and whose lid blinks by squashing a
 * sclera stencil. Touch events come from the EyeTouchObserver on the same object; they are
 * subscribed in OnEnable and removed in OnDisable. The eye starts closed. On an eye with a slave
 * eye, Activate starts an endless blink cycle that blinks the slave in step with this eye, and it
 * activates the slave too. Re-enabling an activated eye restarts the cycle with the eye open and
 * the pupil centred.
 */
using UnityEngine;
using SagoTouch;
using Town.Utils;
using System.Collections;
using SagoDebug;
using SagoUtils;

namespace Town
{
    public class CaveEye : MonoBehaviour
    {
        [SerializeField]
        Transform m_ScleraStencil;
        [SerializeField]
        Transform m_Pupil;

        [SerializeField]
        CaveEye m_SlaveEye;

        Transform m_Transform;
        Transform Transform { get { return m_Transform = m_Transform ?? GetComponent<Transform>(); } }

        EyeTouchObserver m_EyeTouchObserver;
        EyeTouchObserver EyeTouchObserver { get { return m_EyeTouchObserver = m_EyeTouchObserver ?? GetComponent<EyeTouchObserver>(); } }

        Vector3 m_PupilStartPosition;

        CoroutineHelper m_CoroutineHelper;
        CoroutineHelper CoroutineHelper { get { return m_CoroutineHelper = m_CoroutineHelper ?? new CoroutineHelper(this); } }
            
        Camera m_Camera;
        Camera Camera { 
            // Prefers the main camera and falls back to the camera of the TileFactory found among
            // the parents.
            get { return m_Camera = m_Camera ?? Camera.main ?? GetComponentInParent<TileFactory>().Camera; }
        }

        bool m_IsActivated;

        void OnEnable()
        {
            EyeTouchObserver.TouchBegan += BeginEyeTracking;
            EyeTouchObserver.TouchMoved += UpdateEye;
            EyeTouchObserver.TouchEnded += ResetEye;

            if(m_IsActivated)
            {
                CoroutineHelper.StartCoroutine("BlinkCycle", BlinkCycle());

                // Restores an open eye and a centred pupil, since disabling may have cut a blink
                // or pupil tween short.
                m_ScleraStencil.localScale = Vector3.one;
                m_Pupil.localPosition = m_PupilStartPosition;
            }
        }

        void OnDisable()
        {
            EyeTouchObserver.TouchBegan -= BeginEyeTracking;
            EyeTouchObserver.TouchMoved -= UpdateEye;
            EyeTouchObserver.TouchEnded -= ResetEye;

            CoroutineHelper.StopAllCoroutines();
        }

        void Awake()
        {
            // A y scale of 0 keeps the eye closed until the first blink opens it.
            m_ScleraStencil.localScale = new Vector3(1.0f, 0.0f, 1.0f);
            m_PupilStartPosition = m_Pupil.localPosition;
        }

        public void Activate()
        {
            if(!gameObject.activeInHierarchy)
            {
                return;
            }
                
            // Only an eye with a slave eye starts the cycle, and only once.
            if(!m_IsActivated && m_SlaveEye)
            {
                CoroutineHelper.StartCoroutine("BlinkCycle", BlinkCycle());

                m_SlaveEye.Activate();
                m_IsActivated = true;
            }
        }

        public void Blink()
        {
            StartCoroutine(BlinkCoroutine());
        }

        void BeginEyeTracking()
        {
            if(CoroutineHelper.IsRunningCoroutine("ResetEye"))
            {
                // Stops a pupil return still in progress so it does not fight the new tracking.
                CoroutineHelper.StopCoroutine("ResetEye");                
            }
        }

        void UpdateEye(SagoTouch.Touch touch)
        {
            // The z value is the camera-to-eye distance along z, so the converted point lands at
            // the eye's depth.
            Vector3 sp = new Vector3(touch.Position.x, touch.Position.y, Camera.transform.position.z - Transform.position.z);
            sp = Camera.ScreenToWorldPoint(sp);

            float maxX = 0.025f;
            float maxY = 0.025f;
            float amount = 0.05f;

            // The pupil offset is 5% of the world distance from the eye, clamped to 0.025 per
            // axis: a touch 0.3 units right gives 0.015, while one 1 unit right gives 0.05,
            // clamped to 0.025.
            float x = (sp.x - transform.position.x) * amount;
            float y = (sp.y - transform.position.y) * amount;

            x = x > maxX ? maxX : x;
            x = x < -maxX ? -maxX : x;

            y = y > maxY ? maxY : y;
            y = y < -maxY ? -maxY : y;

            Vector3 newPosition = new Vector3(x, y, m_Pupil.localPosition.z);
            // Each move event covers 20% of the remaining gap, smoothing the motion.
            m_Pupil.localPosition = Vector3.Lerp(m_Pupil.localPosition, newPosition, 0.2f);
        }

        void ResetEye()
        {
            CoroutineHelper.StartCoroutine("ResetEye", TransformAnimationUtil.MoveTo(m_Pupil, m_PupilStartPosition, 0.25f, CalterelEasing.Sine.EaseInOut));
        }

        IEnumerator BlinkCycle()
        {
            while(true)
            {
                m_SlaveEye.Blink();
                yield return StartCoroutine(BlinkCoroutine());

                float waitTime = Random.Range(2.0f, 6.0f);
                yield return new WaitForSeconds(waitTime);
            }
        }

        IEnumerator BlinkCoroutine()
        {
            Vector3 blinkScale = new Vector3(1.0f, 0.0f, 1.0f);
            yield return StartCoroutine(TransformAnimationUtil.ScaleTo(m_ScleraStencil, blinkScale, 0.1f, CalterelEasing.Sine.EaseInOut));
            yield return StartCoroutine(TransformAnimationUtil.ScaleTo(m_ScleraStencil, Vector3.one, 0.1f, CalterelEasing.Sine.EaseInOut));
        }
    }
}
