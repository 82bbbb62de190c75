/*
 * Stores a per-update velocity and a transform whose x and y it sets while keeping z unchanged.
 */
using UnityEngine;

namespace Town.Menu
{
	public class CarouselMoveable : MonoBehaviour
	{
		#region variables
		private Transform m_Transform;
		#endregion

		#region interface
		public void ApplyVelocity()
		{
			// Velocity is added once per call with no frame-time scaling, so speed depends on how
			// often this runs.
			Position += Velocity;
		}
		#endregion

		#region properties
		public Vector2 Position
		{
			get { return Transform.position; }
			set { Transform.position = (Vector3)value + Transform.position.z * Vector3.forward; }
		}

		public Vector2 LocalPosition
		{
			get { return Transform.localPosition; }
			set { Transform.localPosition = (Vector3)value + Transform.localPosition.z * Vector3.forward; }
		}
		
		public Transform Transform
		{
			get
			{
				m_Transform = m_Transform ?? GetComponent<Transform>();
				return m_Transform;
			}
		}

		public Vector2 Velocity { get; set; }
		#endregion
	}
}
