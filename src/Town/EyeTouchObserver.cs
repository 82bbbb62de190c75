/*
 * Relays single touches from the touch dispatcher to plain callbacks, registering at m_Priority
 * (1000 unless set) only while enabled.
 */
using UnityEngine;
using SagoTouch;

namespace Town
{
    public class EyeTouchObserver : MonoBehaviour, ISingleTouchObserver
    {
        [SerializeField]
        int m_Priority = 1000;

        /// <summary>
        /// Each callback is null until something subscribes, and each call checks for null first.
        /// </summary>
        public System.Action<SagoTouch.Touch> TouchMoved;
        public System.Action TouchEnded;
        public System.Action TouchBegan;

        void OnEnable ()
        {
            TouchDispatcher.Instance.Add(this, m_Priority, false);
        }

        void OnDisable ()
        {
            TouchDispatcher.Instance.Remove(this);
        }

        public bool OnTouchBegan (SagoTouch.Touch touch)
        {
            if(TouchBegan != null)
            {
                TouchBegan();
            }

            // Returns true for every touch, whether or not anything is subscribed.
            return true;
        }

        public void OnTouchMoved (SagoTouch.Touch touch)
        {
            if(TouchMoved != null)
            {
                TouchMoved(touch);
            }
        }

        public void OnTouchEnded (SagoTouch.Touch touch)
        {
            if(TouchEnded != null)
            {
                TouchEnded();
            }
        }

        /// <summary>
        /// A cancelled touch raises no callback, so TouchEnded subscribers are not told of it.
        /// </summary>
        public void OnTouchCancelled (SagoTouch.Touch touch)
        {
            
        }
    }
}
