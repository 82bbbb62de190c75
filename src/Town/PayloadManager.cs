using SagoCore.Resources;
using System.Collections.Generic;
using UnityEngine;
using Town;

namespace Town
{
	/// <summary>
	/// Manages the assembly of tiles and their payloads (buildings, plants)
	/// It adds some intelligence so you don't have buildings adjacent to each other etc
	/// 
	/// This manager serves up tileTypeCollections
	/// It's up to the tiles to instantiate them at runtime
	/// This is a good way of doing things, because it makes your code generic by
	/// decoupling the gameobject creation, from the payload manager
	/// </summary>
	public class PayloadManager : MonoBehaviour
	{
		# region vars

		/// <summary>
		/// Used for grass tiles that have no road neighbour.
		/// </summary>
		[SerializeField]
		/// <summary>
		/// The Grass tile type collection
		/// </summary>
		public TileTypeCollection GrassPayloads;

		/// <summary>
		/// Chosen instead of GrassPayloads whenever any neighbour tile is a road.
		/// </summary>
		[SerializeField]
		/// <summary>
		/// The Grass tile type collection used next to roads
		/// </summary>
		public TileTypeCollection GrassBuildingsOnly;
		
		[SerializeField]
		public TileTypeCollection GrassDecorations;
		
		[SerializeField]
		public TileTypeCollection ConcreteDecorations;
		
		[SerializeField]
		public TileTypeCollection ConcretePayloads;
		
		/// <summary>
		/// Used for dirt tiles with no neighbouring non-decorative dirt payload.
		/// </summary>
		[SerializeField]
		public TileTypeCollection DirtBuildings;

		/// <summary>
		/// Serves both dirt decorations and dirt payloads next to other dirt constructs.
		/// </summary>
		[SerializeField]
		public TileTypeCollection DirtPlants;
		
		[SerializeField]
		public TileTypeCollection SandPayloads;
		
		[SerializeField]
		public TileTypeCollection SandDecorations;

		/// <summary>
		/// Not picked by tile type; only GetSuper draws from it.
		/// </summary>
		[SerializeField]
		public TileTypeCollection SuperTiles;
		
		[SerializeField]
		public TileTypeCollection GroundDecorations;
	
		private Transform m_Transform;
		#endregion vars

		#region methods

		/// <summary>
		/// Gets the transform component.
		/// </summary>
		/// <value>The transform component.</value>
		public Transform Transform {
			get {
				// Caches the lookup; a GetComponent that returns null is simply repeated on the
				// next access.
				m_Transform = m_Transform ?? GetComponent<Transform>();
				return m_Transform;
			}
		}

		/// <summary>
		/// Gets the decoration based on the tile type provided
		/// tile type is automatic so you don't need to pick unique paths
		/// </summary>
		/// <param name="tile">The current tile object passed in during territory build</param>
		/// <returns>Unity prefab data ref</returns>
		public ResourceReference GetDecoration(Tile tile)
		{
			//pick a collection based on the tile type
			TileTypeCollection payloads = null;

			// Road and any other unlisted type get no decoration and return null, so callers must
			// handle null.
			switch(tile.Type){
			case TileBaseType.Grass:
				payloads = GrassDecorations;
				break;
			case TileBaseType.Concrete:
				payloads = ConcreteDecorations;
				break;
			case TileBaseType.Dirt:
				payloads = DirtPlants;
				break;
			case TileBaseType.Sand:
				payloads = SandDecorations;
				break;
			case TileBaseType.Ground:
				payloads = GroundDecorations;
				break;
			default:
				//no layout for the tile type, return
				return null;
			}

			//grab the next decoration from the collection
			return payloads.Next();
				                                                           
		}

		/// <summary>
		/// Returns the highest value tile type
		/// </summary>
		/// <returns>Unity prefab data ref</returns>
		public ResourceReference GetSuper()
		{
			// Ignores tile type and neighbours entirely.
			return SuperTiles.Next();
		}

		/// <summary>
		/// Gets the payload based on the tile type provided
		/// This manages things like adjacency and so on
		/// tile type is automatic so you don't need to pick unique paths
		/// </summary>
		/// <param name="tile">The current tile object passed in during territory build</param>
		/// <param name="grid">The Play Grid (for knowing what's adjacent to what)</param>
		/// <returns>Unity prefab data ref</returns>
		public ResourceReference GetPayload(Tile tile, Grid grid)
		{
			//The collection of possible buildings to pick
			TileTypeCollection payloads = null;

			//pick a collection based on the tile type
			List<IGriddable> neighbours = grid.GetNeighbours(tile.Griddable);

			// Road, Ground and unlisted types get no payload here; Ground only gets decorations
			// through GetDecoration.
			switch(tile.Type)
			{
				case TileBaseType.Grass:
				//Buildings and Greenery

					//if it's got a neighbour that's a road
					if(AdjacentToRoad(tile, neighbours))
					{
						// Road-side grass must hold a building, never greenery.
						payloads = GrassBuildingsOnly;
					}
					else
						payloads = GrassPayloads;
					
					break;
				case TileBaseType.Concrete:
					
					payloads = ConcretePayloads;

					break;
				case TileBaseType.Dirt:

					//if it is adjacent to another construct, it should be a greenery
					if(AdjacentToSameType(tile, neighbours, true))
						payloads = DirtPlants;
					else //otherwise it should be a building
						payloads = DirtBuildings;
					// Results depend on fill order: a dirt tile filled before its neighbours
					// always gets a building.
					break;
				case TileBaseType.Sand:
					
					payloads = SandPayloads;
					break;
				default:
					//no layout for the tile type, return
					return null;
			}

			//otherwise return a payload from the collection  
			return payloads.Next();

		}
		
		/// <summary>
		/// Checks if the tile is adjacent to to the same type (but only non-decorative tiles)
		/// </summary>
		/// <returns>if it's adjacent to the same</returns>
		/// <param name="tile">The current tile object</param>
		/// <param name="neighbours">Neighbours</param>
		/// <param name="nonDecorativeOnly">If set to <c>true</c> non decorative only.</param>
		bool AdjacentToSameType(Tile tile, List<IGriddable> neighbours, bool nonDecorativeOnly)
		{
			bool adjacent = false;

			//goes through each of the neighbours and compares for adjacency
			foreach (IGriddable item in neighbours)
			{
				// Neighbours without a Tile component are ignored rather than treated as different
				// types.
				Tile compareTile = item.transform.GetComponent<Tile>();
				
				if (compareTile == null)
					continue;
				
				//if the compare adjacency is equal - we're adjacent
				if (compareTile.Type == tile.Type)
				{
					//if we're not just looking at non decorative tiles, return now - we're adjacent
					if(!nonDecorativeOnly)
						return true;

					//get the payload data - is it decorative?
					TilePayload payload = compareTile.Payload;
					
					//is it non-decorative?
					if(payload != null && !payload.Decorative)
						adjacent = true;

				}
			}
			
			// Keeps scanning instead of returning early, but the result is only true or false.
			return adjacent;
		}

		/// <summary>
		/// Checks if the tile is adjacent to a road
		/// </summary>
		/// <returns><c>true</c> if is adjacent to road</returns>
		/// <param name="tile">The current tile object</param>
		/// <param name="neighbours">Neighbours</param>
		bool AdjacentToRoad(Tile tile, List<IGriddable> neighbours)
		{

			//goes through each of the neighbours and compares for adjacency
			foreach (IGriddable item in neighbours)
			{

				Tile compareTile = item.transform.GetComponent<Tile>();
				
				if (compareTile == null)
					continue;
				
				//if the compare tile is a road on the adjacent cell then return true
				if (compareTile.Type == TileBaseType.Road)
					return true;

			}
			
			return false;
		}

		#endregion methods
	}
}
