/*
 * Holds the snapped x target that the carousel settles on, and while nothing is grabbed it pulls
 * the moveable's local x toward that target with a spring and damps its velocity on each update.
 */
using UnityEngine;

namespace Town.Menu
{
	public class CarouselDetenter : MonoBehaviour
	{
		#region inspector
		[SerializeField]
		[Range(0f, 10f)]
		private float m_Spacing;

		[SerializeField]
		[Range(0f, 1f)]
		private float m_Stiffness;

		[SerializeField]
		[Range(0f, 1f)]
		private float m_Damping;
		#endregion

		#region variables
		private CarouselGrabbable m_Grabbable;

		private CarouselMoveable m_Moveable;

		private Vector2 m_DetentPosition;
		#endregion
		
		#region interface
		public void Detent(int step)
		{
			if (IsScrollEnabled)
			{
				DetentPosition -= step * Spacing;
			}
		}

		public void UpdateDetenter()
		{
			if (!Grabbable.IsGrabbed)
			{
				ApplyDetentForce();
				ApplyDamping();
			}
		}
		#endregion
		
		#region properties
		public Vector2 DetentPosition
		{
			get { return m_DetentPosition; }
			// Snaps to the nearest multiple of spacing and drops y; with spacing 2, an x of 4.9
			// becomes (4, 0).
			set { m_DetentPosition = Spacing * Mathf.Round(value.x / Spacing.x); }
		}

		public Vector2 Spacing
		{
			get { return m_Spacing * Vector2.right; }
		}

		public bool IsScrollEnabled { get; set; }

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
		private void ApplyDetentForce()
		{
			// Adds stiffness times the x gap; a stiffness of 0.1 with a gap of -2 takes 0.2 off
			// velocity x per call.
			Moveable.Velocity += m_Stiffness * (DetentPosition - Moveable.LocalPosition).x * Vector2.right;
		}

		private void ApplyDamping()
		{
			Moveable.Velocity *= (1f - Mathf.Clamp01(m_Damping));
		}
		#endregion
	}
}
