/*
 * Switches the animal in the child Barn on each tap; placing and deactivating do nothing.
 */
using UnityEngine;

namespace Town
{
	public class FarmActivation : MonoBehaviour, ITileActivation
	{
		private Barn m_Barn;

		private Barn Barn
		{
			// Cached after the first successful child lookup.
			get { return m_Barn ?? (m_Barn = this.GetComponentInChildren<Barn>()); }
		}


		public void PlacedActivation(Tile tile)
		{
		}

		public void TappedActivation(Tile tile)
		{
			if (this.Barn)
			{
				this.Barn.SwitchAnimal();
			}
		}

		public void Deactivate(Tile tile)
		{
		}
	}
}
