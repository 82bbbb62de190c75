/*
 * Stencil whose world y position stands for the water level. Level reads and writes only the y
 * coordinate, leaving x and z untouched, and SetVisible toggles the whole game object.
 */
using UnityEngine;

namespace Town
{
	public class SubmersedStencil : MonoBehaviour
	{
		#region Exposed properties
		public float Level
		{
			get
			{ 
				return Transform.position.y;
			}
			set
			{ 
				var position = Transform.position;
				position.y = value;
				Transform.position = position;
			}
		}
		#endregion

		#region Local properties
		Transform Transform
		{
			get
			{ 
				m_Transform = m_Transform != null ? m_Transform : GetComponent<Transform>();
				return m_Transform;
			}
		}
		#endregion

		#region Local variables
		Transform m_Transform;
		#endregion

		#region Exposed methods
		public void SetVisible(bool value)
		{
			gameObject.SetActive(value);
		}
		#endregion
	}
}
