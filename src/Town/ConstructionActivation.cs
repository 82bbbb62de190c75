/*
 * Plays the child Jackhammer when the tile is tapped; placing and deactivating the tile do
 * nothing.
 */
using UnityEngine;

namespace Town
{
	public class ConstructionActivation : MonoBehaviour, ITileActivation
	{
		private Jackhammer m_Jackhammer;

		private Jackhammer Jackhammer
		{
			get { return m_Jackhammer ?? (m_Jackhammer = this.GetComponentInChildren<Jackhammer>()); }
		}


		public void PlacedActivation(Tile tile)
		{
		}

		public void TappedActivation(Tile tile)
		{
			// Unity's bool conversion skips the call when no Jackhammer child was found or it has
			// been destroyed.
			if (this.Jackhammer)
			{
				this.Jackhammer.Play();
			}
		}

		public void Deactivate(Tile tile)
		{
		}
	}
}
