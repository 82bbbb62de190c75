/*
 * While the carousel is grabbed and dragging is enabled, sets the moveable's x velocity so its
 * position chases the touch, keeping the offset captured when the grab began.
 */
using UnityEngine;
using SagoTouch;
using Touch = SagoTouch.Touch;

namespace Town.Menu
{
	public class CarouselDragger : MonoBehaviour
	{
		#region inspector
		[SerializeField]
		[Range(0f, 1f)]
		private float m_Stiffness;
		#endregion

		#region variables
		private CarouselGrabbable m_Grabbable;

		private CarouselMoveable m_Moveable;
		#endregion

		#region interface
		public void UpdateDragger()
		{
			if (Grabbable.IsGrabbed && IsEnabled)
			{
				ApplyDragForce();
			}
		}
		#endregion

		#region properties
		public bool IsEnabled { get; set; }
		#endregion

		#region MonoBehavioir
		private void OnEnable()
		{
			Grabbable.OnGrab += OnGrab;
		}

		private void OnDisable()
		{
			Grabbable.OnGrab -= OnGrab;
		}
		#endregion
		
		#region event handling
		private void OnGrab(Touch touch)
		{
			// Clears leftover spring or drag velocity so a new grab starts from rest.
			Moveable.Velocity = Vector2.zero;
		}
		#endregion
		
		#region properties
		private CarouselGrabbable Grabbable
		{
			get
			{
				m_Grabbable = m_Grabbable ?? GetComponent<CarouselGrabbable>();
				return m_Grabbable;
			}
		}

		private CarouselMoveable Moveable
		{
			get
			{
				m_Moveable = m_Moveable ?? GetComponent<CarouselMoveable>();
				return m_Moveable;
			}
		}
		#endregion

		#region utility
		private void ApplyDragForce()
		{
			// Velocity is replaced, not added: stiffness 0.5, touch x 3, offset 1 and position 0
			// give a velocity of 1 per update.
			Moveable.Velocity = m_Stiffness * (Grabbable.TouchPosition - Grabbable.GrabOffset - Moveable.Position).x * Vector2.right;
		}
		#endregion
	}
}
