/*
 * Exposes this object's Transform through a cached lookup; its Start and Update bodies are empty.
 */
using UnityEngine;

namespace Town
{
	public class SmartTileManager : MonoBehaviour
	{
		public Transform Transform
		{
			get
			{ 
				m_Transform = m_Transform != null ? m_Transform : GetComponent<Transform>();
				return m_Transform;
			}
		}

		Transform m_Transform;

		void Start()
		{
		}

		void Update()
		{
		}
	}
}
