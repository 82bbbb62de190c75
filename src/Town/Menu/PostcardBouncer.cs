/*
 * Gives a card a squash on tap: a tap sets a negative scale velocity, and on each update a damped
 * spring pulls the uniform scale back to 1.
 */
using UnityEngine;

namespace Town.Menu
{
	public class PostcardBouncer : MonoBehaviour
	{
		#region inspector
		[SerializeField]
		private PostcardTappable m_Tappable;
		
		[SerializeField]
		[Range(0f, 1f)]
		private float m_Force;
		
		[SerializeField]
		[Range(0f, 1f)]
		private float m_Stiffness;

		[SerializeField]
		[Range(0f, 1f)]
		private float m_Damping;
		#endregion

		#region variables
		private Transform m_Transform;
		#endregion

		#region properties
		private PostcardTappable Tappable
		{
			get { return m_Tappable; }
		}

		private float Scale
		{
			get { return Transform.localScale.z; }
			// Reads z only but writes all three axes equally.
			set { Transform.localScale = value * Vector3.one; }
		}

		private Transform Transform
		{
			get
			{
				m_Transform = m_Transform ?? GetComponent<Transform>();
				return m_Transform;
			}
		}

		private float Velocity { get; set; }
		#endregion

		#region MonoBehaviour
		private void OnEnable()
		{
			Tappable.OnTap += OnTap;
		}

		private void OnDisable()
		{
			Tappable.OnTap -= OnTap;
		}

		/// <summary>
		/// With force 0.1, stiffness 0.2 and damping 0.1, the first update after a tap gives
		/// velocity -0.09 and scale 0.91.
		/// </summary>
		private void Update()
		{
			//Fall and spring back
			Velocity += (1f - Scale) * m_Stiffness;
			Velocity *= 1f - Mathf.Clamp01(m_Damping);
			Scale += Velocity;
		}
		#endregion

		#region event handling
		private void OnTap(PostcardTappable tappable, Vector2 point)
		{
			Velocity = -m_Force;
		}
		#endregion
	}
}
