/*
 * Each tap grows one random Flower child that is not yet grown; once all are grown, taps play the
 * bounce sound instead. Awake sets the Target of every Bouncer child to Vector2.one.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SagoAudio;

namespace Town
{
	public class FlowerActivation : MonoBehaviour, ITileActivation
	{
		[SerializeField] private AudioClip FlowerBounceSound;
		private Flower[] m_Flowers;
		private List<Bouncer> m_Bouncers;

		private Flower[] Flowers
		{
			get { return m_Flowers ?? (m_Flowers = this.GetComponentsInChildren<Flower>()); }
		}

		private List<Bouncer> Bouncers
		{
			get
			{
				m_Bouncers = m_Bouncers ?? new List<Bouncer>(this.GetComponentsInChildren<Bouncer>());
				return m_Bouncers;
			}
		}

		void Awake()
		{
			foreach (var bouncer in this.Bouncers)
			{
				bouncer.Target = Vector2.one;
			}
		}

		public void PlacedActivation(Tile tile)
		{
		}

		public void TappedActivation(Tile tile)
		{
			// Filtered on every tap, so flowers leave the pool as they report IsGrown.
			var availableFlowers = Flowers.Where(f => !f.IsGrown).ToArray();
			int randomIndex = Random.Range(0, availableFlowers.Length);
			Flower flowerToGrow = availableFlowers.Length > 0 ? availableFlowers[randomIndex] : null;
			if(flowerToGrow)
			{
				flowerToGrow.Grow();
			}
			else
			{
				// Only reached when no ungrown flower remains, including when there are no Flower
				// children at all.
				AudioManager.Instance.Play(FlowerBounceSound);
			}
		}

		public void Deactivate(Tile tile)
		{
		}
	}
}
