/*
 * Inflates the Balloon found among this object's children whenever the tile is tapped; placement
 * and deactivation do nothing.
 */
using UnityEngine;

namespace Town
{
	public class BalloonActivation : MonoBehaviour, ITileActivation
	{		
		#region Local properties
		/// <summary>
		/// Looks up the child Balloon on first use and caches it; while none is found, the lookup
		/// repeats on every access.
		/// </summary>
		Balloon Balloon
		{
			get
			{ 
				var balloon = m_Balloon != null ? m_Balloon : GetComponentInChildren<Balloon>();
				m_Balloon = balloon;
				return balloon; 
			}
		}
		#endregion
		
		#region Local variables
		Balloon m_Balloon;
		#endregion
			
		#region ITileActivation methods
		public void PlacedActivation(Tile tile)
		{
		}

		public void TappedActivation(Tile tile)
		{
			Balloon.Inflate();
		}

		public void Deactivate(Tile tile)
		{		
		}
		#endregion
	}
}
