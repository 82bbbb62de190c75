/*
 * Advances a wrapping phase by a fixed step every frame. It pushes the phase, with this object's
 * world x position as an anchor, into the _PhaseShift and _Anchor floats of every listed material.
 */
using UnityEngine;

namespace Town
{
	public class SubmersedShapeRippler : MonoBehaviour
	{
		public Transform Transform
		{
			get
			{ 
				m_Transform = m_Transform != null ? m_Transform : GetComponent<Transform>();
				return m_Transform;
			}
		}

		float Phase
		{
			get { return m_Phase; }
			// The modulo keeps the phase below 1, for example 0.9 plus a step of 0.2 becomes about
			// 0.1.
			set { m_Phase = value % 1.0f; }
		}

		float Speed
		{
			get { return m_Speed; }
		}

		Transform m_Transform;
		float m_Phase;

		[Range(0.0f, 1.0f)]
		[SerializeField]
		float m_Speed;
		[SerializeField]
		Material[] m_Materials;

		public void UpdateRippler()
		{
			Phase += Speed;					
			foreach(var material in m_Materials)
			{
				material.SetFloat("_Anchor", Transform.position.x);
				material.SetFloat("_PhaseShift", Phase);
			}
		}

		void Update()
		{
			UpdateRippler();
		}
	}
}
