/*
 * Launches one randomly chosen ready Firework among the children on each tap, and does nothing
 * when none is ready.
 */
using System.Linq;
using UnityEngine;

namespace Town
{
	public class FireworkActivation : MonoBehaviour, ITileActivation
	{
		private Firework[] m_Fireworks;
		private Firework[] Fireworks
		{
			get { return m_Fireworks ?? (m_Fireworks = this.GetComponentsInChildren<Firework>()); }
		}

		public void PlacedActivation(Tile tile)
		{
		}

		public void TappedActivation(Tile tile)
		{
			// Readiness is filtered fresh on every tap; with three ready, the int overload of
			// Random.Range(0, 3) returns 0, 1 or 2.
			var availableFireworks = Fireworks.Where(f => f.IsReadyForLaunch).ToArray();
			int randomIndex = Random.Range(0, availableFireworks.Length);
			// Random.Range(0, 0) returns 0, so the length check keeps an empty array from being
			// indexed.
			Firework fireworkToLaunch = availableFireworks.Length > 0 ? availableFireworks[randomIndex] : null;
			if (fireworkToLaunch)
			{
				fireworkToLaunch.Play();
			}
		}

		public void Deactivate(Tile tile)
		{
		}
	}
}
