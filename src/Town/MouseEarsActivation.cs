/*
 * Plays the child MouseEars once when the tile is placed; tapping and deactivation do nothing.
 */
using UnityEngine;

namespace Town
{
	public class MouseEarsActivation : MonoBehaviour, ITileActivation
	{
		private MouseEars m_MouseEars;

		private MouseEars MouseEars
		{
			get { return m_MouseEars ?? (m_MouseEars = this.GetComponentInChildren<MouseEars>()); }
		}


		public void PlacedActivation(Tile tile)
		{
            this.MouseEars.Play();
		}

		public void TappedActivation(Tile tile)
		{
		}

		public void Deactivate(Tile tile)
		{
		}
	}
}
