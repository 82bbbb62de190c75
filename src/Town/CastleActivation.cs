/*
 * Plays the child Castle when the tile is tapped, using a child lookup cached on first use;
 * placement and deactivation do nothing.
 */
using UnityEngine;

namespace Town
{
	public class CastleActivation : MonoBehaviour, ITileActivation
	{		
		#region Local properties
		Castle Castle
		{
			get
			{ 
				var castle = m_Castle != null ? m_Castle : GetComponentInChildren<Castle>();
				m_Castle = castle;
				return castle; 
			}
		}
		#endregion
		
		#region Local variables
		Castle m_Castle;
		#endregion
			
		#region ITileActivation methods
		public void PlacedActivation(Tile tile)
		{
		}

		public void TappedActivation(Tile tile)
		{
			Castle.Play();
		}

		public void Deactivate(Tile tile)
		{	
		}
		#endregion
	}
}
