/*
 * Tile activation component carrying a serialized SmartType and SmartConfig, with cached lookups
 * for a SmartTile and a Bouncer on the same object. Its Awake and activation methods have empty
 * bodies, so placing, tapping or deactivating the tile changes nothing here.
 */
using UnityEngine;

namespace Town
{
	public class SmartTileActivation : MonoBehaviour, ITileActivation
	{
		#region Exposed operators
		[SerializeField]
		public SmartType Type;
		[SerializeField]
		public SmartConfig Config;
		#endregion

		#region Local properties
		public SmartTile SmartTile
		{
			get
			{
				m_SmartTile = m_SmartTile != null ? m_SmartTile : GetComponent<SmartTile>();
				return m_SmartTile; 
			}
		}

		Bouncer Bouncer
		{
			get
			{ 
				var bouncer = m_Bouncer != null ? m_Bouncer : GetComponent<Bouncer>();
				m_Bouncer = bouncer;
				return bouncer; 
			}
		}
		#endregion

		#region Local variables
		Bouncer m_Bouncer;
		SmartTile m_SmartTile;
		#endregion

		#region MonoBehaviour interface
		void Awake()
		{
		}
		#endregion

		#region ITileActivation methods
		public void PlacedActivation(Tile tile)
		{
		}

		public void TappedActivation(Tile tile)
		{
		}

		public void Deactivate(Tile tile)
		{
		}
		#endregion
	}
}
