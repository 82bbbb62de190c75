/*
 * Tracks one touch that has grabbed this object and reports grab and release through events. A
 * grab starts either from OnTouchDown on the TouchArea it observes or from an explicit Grab call.
 * BeginGrab stores the touch, raises OnGrab and starts a coroutine that polls every frame until
 * the touch ends or is cancelled, then releases. Release clears the touch before raising
 * OnRelease, so IsGrabbed is already false inside handlers. TouchPosition converts the current
 * touch to a world point through the TouchArea's camera.
 */
using System.Collections;
using System.Collections.Generic;
using SagoTouch;
using UnityEngine;
using Touch = SagoTouch.Touch;

namespace Town
{
    public class Grabber : MonoBehaviour, ITouchAreaObserver
    {
        private Transform m_Transform = null;
        public Transform Transform
        {
            get
            {
                m_Transform = m_Transform ?? GetComponent<Transform>();
                return m_Transform;
            }
        }

        private TouchArea m_TouchArea = null;
        private TouchArea TouchArea
        {
            get
            {
                m_TouchArea = m_TouchArea ?? GetComponent<TouchArea>();
                return m_TouchArea;
            }
        }

        private Touch m_Touch = null;

        public event System.Action<Grabber, Touch> OnGrab;
        public event System.Action<Grabber, Touch> OnRelease;

        public Touch Touch { get; private set; }

        public Camera Camera
        {
            get
            {
                return TouchArea.Camera;
            }
        }
        public bool IsGrabbed
        {
            get
            {
                return Touch != null;
            }
        }
        public Vector2 TouchPosition
        {
            get
            {
                // Reads the current Touch, so the result only means something while IsGrabbed is
                // true.
                return CameraUtils.TouchToWorldPoint(Touch, Transform, Camera);
            }
        }

        public void Grab(Touch touch)
        {
            BeginGrab(touch);
        }

        public void Release()
        {
            BeginRelease();
        }

        private void BeginGrab(Touch touch)
        {
            // A second grab replaces Touch without releasing the first one; the earlier coroutine
            // then exits because Touch no longer matches its touch.
            Touch = touch;
            OnGrab?.Invoke(this, Touch);
            StartCoroutine(TrackTouchAsync(touch));
        }

        private void BeginRelease()
        {
            // Keeps the touch in a local so OnRelease still receives it after the property is
            // cleared.
            Touch touch = Touch;
            Touch = null;
            OnRelease?.Invoke(this, touch);
        }

        /// <summary>
        /// Cancel, enter, exit and up are ignored here; TrackTouchAsync detects the end of a touch
        /// instead.
        /// </summary>
        public void OnTouchCancelled(TouchArea touchArea, Touch touch)
        {
        }

        public void OnTouchDown(TouchArea touchArea, Touch touch)
        {
            BeginGrab(touch);
        }

        public void OnTouchEnter(TouchArea touchArea, Touch touch)
        {

        }

        public void OnTouchExit(TouchArea touchArea, Touch touch)
        {
        }

        public void OnTouchUp(TouchArea touchArea, Touch touch)
        {
        }


        private IEnumerator TrackTouchAsync(Touch touch)
        {
            // Exits as soon as Touch changes, whether by release or by a new grab, so only the
            // coroutine for the latest touch keeps polling.
            while (Touch == touch)
            {
                if(Touch.IsCancelledOrEnded)
                {
                    // BeginRelease sets Touch to null, which ends the loop at its next check.
                    BeginRelease();
                }
                yield return null;
            }
        }
    }
}
