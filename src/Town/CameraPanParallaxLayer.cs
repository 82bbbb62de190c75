/*
 * Moves its own transform by a fixed ratio of each camera step it is given and keeps its z. A
 * ratio of 1 follows the camera, 0 stays still, and a negative ratio moves against it.
 */
using UnityEngine;

namespace Town
{
	public class CameraPanParallaxLayer : MonoBehaviour
	{	
		#region Serializable attributes
		
		[SerializeField, Range(-1.0f, 1.0f)]
		private float								m_ParallaxRatio;
		
		#endregion

		#region Public interface
		
		public void OnCameraPan(Vector2 delta)
		{
			// Example: ratio 0.5 and camera delta (0, 2) move the layer up by 1.
			Position += m_ParallaxRatio * delta;
		}

		#endregion
		
		#region Private interface
		
		private Transform 							m_Transform;
		
		private Vector2 Position {
			get {
				return Transform.position;
			}
			set {
				Transform.position = (Vector3)value + Transform.position.z * Vector3.forward;
			}
		}
		
		private Transform Transform {
			get { 
				m_Transform = m_Transform ?? GetComponent<Transform>();
				return m_Transform;
			}
		}
		
		#endregion
	}
}
