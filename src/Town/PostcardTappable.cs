/*
 * Turns a tap ending on a card's touch area into an OnTap event that carries the tap position in
 * world space; down, enter, exit and cancel are ignored.
 */
using UnityEngine;
using System;
using SagoTouch;

namespace Town
{
    namespace Menu
    {
        public class PostcardTappable : MonoBehaviour, ITouchAreaObserver
        {
            #region ITouchAreaObserver

            public void OnTouchCancelled(TouchArea touchArea, Touch touch)
            {
            }

            public void OnTouchDown(TouchArea touchArea, Touch touch)
            {
            }

            public void OnTouchEnter(TouchArea touchArea, Touch touch)
            {
            }

            public void OnTouchExit(TouchArea touchArea, Touch touch)
            {
            }

            public void OnTouchUp(TouchArea touchArea, Touch touch)
            {
                // Only taps raise the event, and only when a listener is attached.
                if (touch.IsTap && !(OnTap == null))
                {
                    // The screen position is converted with the touch area's camera, and z is
                    // dropped from the result.
                    OnTap(this, (Vector2)touchArea.Camera.ScreenToWorldPoint((Vector3)touch.Position));
                }
            }
            #endregion
            #region Events

            public event Action<PostcardTappable, Vector2> OnTap;

            #endregion
        }
    }
}
