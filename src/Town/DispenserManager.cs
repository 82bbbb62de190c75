/*
 * Sets up the child dispensers and remembers which dispenser each dispensed tile came from.
 * Initialize gives every dispenser one randomly chosen super tile, then a coroutine lays the
 * dispensers out, hands each the tile factory, subscribes to its dispense and remove events and
 * dispenses from each in turn. OnDispensed records the tile-to-dispenser pair, routes the tile's
 * grab and release to its dispenser, counts one use when the tile reaches the grid, and re-raises
 * the tile as OnDispensedTile. Redispense unhooks a tile and asks its dispenser for a new one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SagoCore.Resources;

namespace Town
{
	public class DispenserManager : MonoBehaviour
	{
		[SerializeField]
		public List<ResourceReference> SuperTiles;

		#region Public interface
		
		public void Initialize(TileFactory tileFactory)
		{
			foreach (Dispenser dispenser in Dispensers)
			{
				if (SuperTiles.Count > 0)
				{
					// Each dispenser draws independently, so two dispensers can get the same super
					// tile.
					dispenser.TileTypeCollection.AddSuper(SuperTiles[UnityEngine.Random.Range(0, SuperTiles.Count)]);
				}
			}
			
			StartCoroutine(InitializeDispensersAsync(tileFactory));
		}
		
		public void UpdateDispenserManager()
		{
			foreach (Dispenser dispenser in Dispensers)
			{
				dispenser.UpdateDispenser();
			}
		}
		
		public void Redispense(Tile tile)
		{
			if (tile != null)
			{
				// The tile must already be in the map; the Dictionary indexer throws
				// KeyNotFoundException for a tile that was never dispensed here.
				Dispenser dispenserForTile = TileDispenserPairs[tile];
				if (dispenserForTile != null)
				{
					// The handlers are removed before dispensing again, so the old tile can no
					// longer trigger a refill or a use count.
					tile.OnAddToGrid -= Redispense;
					tile.OnAddToGrid -= IncreaseUseCount;
					tile.OnDispose -= Redispense;
					
					dispenserForTile.Dispense();
				}
			}
		}
		
		public event Action<Tile>				OnDispensedTile;
		public event Action<Tile>				OnRemovedTile;

		#endregion

		#region Private interface

		private Transform							m_Transform;
		private Mover								m_Mover;
		
		private List<Dispenser>						m_Dispensers;
		private Dictionary<Tile, Dispenser>			m_TileDispenserPairs;
		
		public Transform Transform {
			get {
				m_Transform = m_Transform ?? GetComponent<Transform>();
				return m_Transform;
			}
		}
		
		private Mover Mover {
			get {
				m_Mover = m_Mover ?? GetComponent<Mover>();
				return m_Mover;
			}
		}
		
		private int Page {
			get; set;
		}
		
		private List<Dispenser> Dispensers {
			get {
				m_Dispensers = m_Dispensers ?? new List<Dispenser>(GetComponentsInChildren<Dispenser>());
				return m_Dispensers;
			}
		}
		
		private Dictionary<Tile, Dispenser> TileDispenserPairs {
			get {
				m_TileDispenserPairs = m_TileDispenserPairs ?? new Dictionary<Tile, Dispenser>();
				return m_TileDispenserPairs;
			}
		}
		
		private void OnDispensed(Dispenser dispenser, IDispensable dispensable)
		{
			Tile tile = dispensable.gameObject.GetComponent<Tile>();
			
			if (tile != null)
			{
				// Re-dispensing the same tile object overwrites its entry, so a tile always maps
				// to the dispenser that last dispensed it.
				TileDispenserPairs[tile] = dispenser;
				tile.Grabber.OnGrab += dispenser.OnGrab;
				tile.Grabber.OnRelease += dispenser.OnRelease;
				
				tile.OnAddToGrid += IncreaseUseCount;
				
				if (OnDispensedTile != null)
					OnDispensedTile(tile);
			}
		}
		
		private void OnRemoved(Dispenser dispenser, IDispensable dispensable)
		{
			Tile tile = dispensable.gameObject.GetComponent<Tile>();
			
			if (tile != null)
			{
				tile.Grabber.OnGrab -= dispenser.OnGrab;
				tile.Grabber.OnRelease -= dispenser.OnRelease;
				
				if (OnRemovedTile != null)
					OnRemovedTile(tile);
			}
		}
		
		private void IncreaseUseCount(Tile tile)
		{
			Dispenser dispenser = TileDispenserPairs[tile];
			if (dispenser != null)
			{
				dispenser.IncreaseSupplyCount();
			}
			
			// The handler removes itself, so each dispensed tile counts toward supply at most
			// once.
			tile.OnAddToGrid -= IncreaseUseCount;
		}
		
		private IEnumerator InitializeDispensersAsync(TileFactory tileFactory)
		{
			float leftBound = 3.0f;
			float rightBound = 8.5f;

			float i = 0.0f;
			
			foreach (Dispenser dispenser in Dispensers)
			{
				// Dispensers are spread evenly between x 3 and 8.5, so three of them sit at 3,
				// 5.75 and 8.5. A single dispenser sits at 3.
				dispenser.Transform.localPosition = Vector3.right * Mathf.Lerp(leftBound, rightBound, i / Mathf.Max(Dispensers.Count - 1, 1));
				i++;

				dispenser.TileFactory = tileFactory;
				dispenser.OnDispensed += OnDispensed;
				dispenser.OnRemoved += OnRemoved;
				dispenser.Dispense();
				
				float delayTime = 0.08f;
				
				// The wait staggers the dispensers, so they fill one after another rather than in
				// the same frame.
				yield return new WaitForSeconds(delayTime);
			}
		}
		#endregion
	}
}
