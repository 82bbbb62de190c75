/*
 * Component holding a serialized SmartType for the object it sits on.
 */
using UnityEngine;

namespace Town
{
	public class SmartTile : MonoBehaviour
	{
		[SerializeField]
		public SmartType Type;

		Transform m_Transform;
	}
}
