/*
 * Kicks every Bouncer under this object with a configurable impulse on placement, tap and
 * deactivation. On placement each bouncer's Target is first set to Vector2.one. The strengths are
 * tunable per instance, and the default tap impulse pushes X the opposite way from placement.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Town
{
	public class BounceActivation : MonoBehaviour, ITileActivation
	{
		#region Exposed variables
		[SerializeField]
		public float PlacedDelay = 0.5f;
		[SerializeField]
		public float PlacedBounceStrengthX = 0.03f;
		[SerializeField]
		public float PlacedBounceStrengthY = 0.03f;
		[SerializeField]
		public float TappedBounceStrengthX = -0.03f;
		[SerializeField]
		public float TappedBounceStrengthY = 0.03f;
		[SerializeField]
		public float DeactivateBounceStrength;
		#endregion
		
		#region Local properties
		/// <summary>
		/// Rebuilds the list from the current children on every access, so bouncers added or
		/// removed since the last call are included or left out.
		/// </summary>
		List<Bouncer> Bouncers
		{
			get
			{ 
				m_Bouncers = new List<Bouncer>(GetComponentsInChildren<Bouncer>());
				return m_Bouncers;
			}
		}
		#endregion
		
		#region Local variables
		List<Bouncer> m_Bouncers;
		#endregion
			
		#region ITileActivation methods
		public void PlacedActivation(Tile tile)
		{
			foreach(var bouncer in Bouncers)
			{
				bouncer.Target = Vector2.one;
				bouncer.AddImpulse(new Vector2(PlacedBounceStrengthX, PlacedBounceStrengthY));
			}
		}

		public void TappedActivation(Tile tile)
		{
			foreach(var bouncer in Bouncers)
			{
				bouncer.AddImpulse(new Vector2(TappedBounceStrengthX, TappedBounceStrengthY));
			}
		}

		public void Deactivate(Tile tile)
		{
			foreach(var bouncer in Bouncers)
			{
				bouncer.AddImpulse(Vector2.up * DeactivateBounceStrength);
			}
		}
		#endregion
	}
}
