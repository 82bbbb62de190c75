/*
 * Turns touch-area events into a single grab: touch down records the touch and its offset from the
 * transform, and up or cancel releases it only when it is that same touch. Other components read
 * IsGrabbed, TouchPosition and GrabOffset and react to the OnGrab and OnRelease events.
 */
using System;
using SagoTouch;
using UnityEngine;
using Touch = SagoTouch.Touch;

namespace Town.Menu
{
	public class CarouselGrabbable : MonoBehaviour, ITouchAreaObserver
	{
		#region variables
		private TouchArea m_TouchArea;

		private Transform m_Transform;
		#endregion

		#region events
		public event Action<Touch> OnGrab;

		public event Action<Touch> OnRelease;
		#endregion

		#region interface
		public void Grab(Touch touch)
		{
			if (touch != null)
			{
				GrabPosition = CalculateTouchPosition(touch);
				GrabOffset = GrabPosition - Position;
				Touch = touch;
				
				if (OnGrab != null)
				{
					OnGrab(touch);
				}
			}
		}

		public void Release(Touch touch)
		{
			if (Touch == touch)
			{
				Touch = null;

				if (OnRelease != null)
				{
					OnRelease(touch);
				}
			}
		}
		#endregion

		#region properties
		public bool IsGrabbed
		{
			get { return Touch != null; }
		}

		public Vector2 GrabOffset { get; private set; }

		public Vector2 GrabPosition { get; private set; }

		public Vector2 Position
		{
			get { return Transform.position; }
		}

		public Touch Touch { get; private set; }

		public Vector2 TouchPosition
		{
			get { return CalculateTouchPosition(Touch); }
		}

		public Transform Transform
		{
			get
			{
				m_Transform = m_Transform ?? GetComponent<Transform>();
				return m_Transform;
			}
		}

		private TouchArea TouchArea
		{
			get
			{
				m_TouchArea = m_TouchArea ?? GetComponent<TouchArea>();
				return m_TouchArea;
			}
		}
		#endregion

		#region ITouchAreaObserver
		public void OnTouchDown(TouchArea touchArea, Touch touch)
		{
			Grab(touch);
		}

		public void OnTouchUp(TouchArea touchArea, Touch touch)
		{
			Release(touch);
		}

		public void OnTouchCancelled(TouchArea touchArea, Touch touch)
		{
			Release(touch);
		}
		
		public void OnTouchEnter(TouchArea touchArea, Touch touch)
		{
			
		}
		
		public void OnTouchExit(TouchArea touchArea, Touch touch)
		{
			
		}
		#endregion

		#region utility
		private Vector2 CalculateTouchPosition(Touch touch)
		{
			// With no touch this falls back to the transform position; otherwise the screen point
			// is mapped through the touch area's camera.
			return touch == null ? Position : (Vector2)TouchArea.Camera.ScreenToWorldPoint(touch.Position);
		}
		#endregion
	}
}
