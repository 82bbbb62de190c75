/*
 * On placement, starts a coroutine that activates each CaveEye under this object in hierarchy
 * order. It waits 0.1 seconds before every eye, including the first. Taps and deactivation do
 * nothing.
 */
using System.Collections;
using UnityEngine;

namespace Town
{
	public class CaveActivation : MonoBehaviour, ITileActivation
	{		
		#region Local properties
		CaveEye[] CaveEyes
		{
			get
			{
				// Cached after the first lookup, so eyes added to the hierarchy later are not
				// activated.
				var eyes = m_CaveEyes != null ? m_CaveEyes : GetComponentsInChildren<CaveEye>();
				m_CaveEyes = eyes;
				return eyes;
			}
		}
		#endregion

		#region Local variables
		CaveEye[] m_CaveEyes;
		#endregion
			
		#region ITileActivation methods
		public void PlacedActivation(Tile tile)
		{
			StartCoroutine(ActivateEyes());
		}

		public void TappedActivation(Tile tile)
		{
		}

		public void Deactivate(Tile tile)
		{	
		}
		#endregion

		#region Local methods
		IEnumerator ActivateEyes()
		{
			foreach(var eye in CaveEyes)
			{
				yield return new WaitForSeconds(0.1f);
				eye.Activate();
			}
		}
		#endregion
	}
}
