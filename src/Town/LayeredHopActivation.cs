/*
 * Plays the child LayersToHop on each tap, looking it up among the children once and then caching
 * it; placing and deactivating do nothing.
 */
using UnityEngine;

namespace Town
{
	public class LayeredHopActivation : MonoBehaviour, ITileActivation
	{
		private LayersToHop m_LayersToHop;

		private LayersToHop LayersToHop
		{
			get { return m_LayersToHop ?? (m_LayersToHop = this.GetComponentInChildren<LayersToHop>()); }
		}


		public void PlacedActivation(Tile tile)
		{
		}

		public void TappedActivation(Tile tile)
		{
			this.LayersToHop.Play();
		}

		public void Deactivate(Tile tile)
		{
		}
	}
}
