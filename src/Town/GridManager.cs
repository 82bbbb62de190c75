/*
 * Manages the town's water grid and tile grid. Initialize sizes both and fills the water grid.
 * ChangeWorld loads the chosen layout into the tile grid and ends setup. Each frame,
 * UpdateGridManager moves the tile grid, wraps slots and updates hovering. Every placement here
 * goes through AddToGrid, which raises OnTileAdded, hooks the tile's grab to RemoveFromTileGrid,
 * refreshes smart road and water tiles around the cell, and, for user placements, widens the
 * scroll bounds and raises ground. Hovering griddables are matched against water cells each frame
 * to send enter and exit calls, and hovering near a screen edge scrolls the tile grid.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;
using System.Linq;

using SagoCore.Resources;

using UGameTools;
using SagoTiles;

using System;

namespace Town
{
	public class GridManager : MonoBehaviour 
	{ 
		/// <summary>
		/// Debug switch read by AddToGrid: while it is set, no placement raises ground around
		/// itself.
		/// </summary>
		public static bool			NeverSpawnNeighbours;

		// MARK: Variables

		// MARK: Unity Serialized

		[Header("World")]
		[SerializeField] public TileBaseType	WorldBase;

		[Header("Boat Props")]
		public List<Prop>					Boats;	
		
		[Header("Grid Dimensions")]
		[SerializeField, Range(1f, 6f)] public int 			Height;
		[SerializeField, Range(20f, 150f)] public int 		Width;

		[Header("Grids")]

		[SerializeField] public Grid		WaterGrid;
		[SerializeField] public Grid		TileGrid;
		[SerializeField] public Grid		GroundGrid;

		[Header("Smart Maps")]
		[SerializeField]	public SmartMap	RoadMap;
		[SerializeField] public	SmartMap WaterMap;

		[Header("Bounding")]
		[SerializeField] public Camera		Camera;
		[SerializeField] public Transform	ScrollBoundsLeft;
		[SerializeField] public Transform	ScrollBoundsRight;
		[SerializeField] public Transform	WrapBoundsLeft;
		[SerializeField] public Transform	WrapBoundsRight;

		// MARK: Delegates

		public event Action<GridManager> OnFinishedPrePopulating;
		public event Action<Tile, Grid, bool> OnTileAdded;
		public event Action<Tile> OnTileRemoved;
		public event Action<Tile> OnTileTapped;
		public event Action<Tile, Grid, ResourceReference> OnLoadedTileFromLayout;

		// MARK: Private

		private TileFactory TileFactory { get; set; }
		/// <summary>
		/// True from Initialize until ChangeWorld has loaded the layout. While it is set, added
		/// tiles never widen the scroll bounds.
		/// </summary>
		private bool IsSettingUp {get;set;}
		private int TileCount {get;set;}

		private List<IGriddable> 	m_HoveringGriddables;
		private List<IGriddable>	HoveringGriddables
		{
			get
			{
				m_HoveringGriddables = m_HoveringGriddables ?? new List<IGriddable>();
				return m_HoveringGriddables;
			}
		}

		// MARK: Public

		public GridCoordinate GetWrappedCoordinate(GridCoordinate coord) 
		{
			// Only negative columns wrap, by adding Width until the value is non-negative: X = -1
			// with Width 40 becomes 39. X values of Width or more, and all Y values, pass through
			// unchanged.
			while (coord.X < 0) 
			{
				coord.X += Width;
			}

			return coord;
		}

		public List<GridCoordinate> GetNeighboursCardinal(GridCoordinate coord) 
		{
			List<GridCoordinate> coords = new List<GridCoordinate>() 
			{
				GetWrappedCoordinate(new GridCoordinate(coord.X, coord.Y + 1)),
				GetWrappedCoordinate(new GridCoordinate(coord.X, coord.Y - 1)),
				GetWrappedCoordinate(new GridCoordinate(coord.X + 1, coord.Y)),
				GetWrappedCoordinate(new GridCoordinate(coord.X - 1, coord.Y))
			};

			return coords;
		}

		public List<GridCoordinate> GetNeighbours(GridCoordinate coord) 
		{
			// The order matters: DetermineSmartConfiguration reads indices 0 to 7 as TopLeft, Top,
			// TopRight, Left, Right, BottomLeft, Bottom, BottomRight, with Y + 1 as the top row.
			List<GridCoordinate> coords = new List<GridCoordinate>() 
			{
				GetWrappedCoordinate(new GridCoordinate(coord.X - 1, coord.Y + 1)),
				GetWrappedCoordinate(new GridCoordinate(coord.X, coord.Y + 1)),
				GetWrappedCoordinate(new GridCoordinate(coord.X + 1, coord.Y + 1)),
				GetWrappedCoordinate(new GridCoordinate(coord.X - 1, coord.Y)),
				GetWrappedCoordinate(new GridCoordinate(coord.X + 1, coord.Y)),
				GetWrappedCoordinate(new GridCoordinate(coord.X - 1, coord.Y - 1)),
				GetWrappedCoordinate(new GridCoordinate(coord.X, coord.Y - 1)),
				GetWrappedCoordinate(new GridCoordinate(coord.X + 1, coord.Y - 1))
			};

			return coords;
		}

		void LoadLayout(Grid grid) 
		{
			GridLayout	layout = null;
			// Every layout is checked and the last one matching WorldBase wins. With no match,
			// nothing is loaded.
			foreach(WorldLayout world_layout in grid.Layouts) 
			{
				if(world_layout.Type == WorldBase) 
				{
					 layout = world_layout.Layout;
				}
			}

			if(layout == null) 
			{
				return;
			}


			for(int i = 0; i < layout.Entries.Count; i++) 
			{
				GridEntry entry = layout.Entries[i];

				Tile tile = TileFactory.CreateTile(entry.BaseType);
				tile.Griddable.CurrentCoordinates.Add(entry.Coordinate);
				// Marking the tile as preloading stops AddToGrid from widening the bounds and
				// makes the controller skip it on activation. Its payload comes through
				// OnLoadedTileFromLayout, which is raised only for entries that name one.
				tile.IsPreloading = true;
				AddToGrid(grid, tile, entry.AddNeighbours);
				tile.Appear();

				if(entry.Payload != null && OnLoadedTileFromLayout != null) 
				{
					OnLoadedTileFromLayout(tile, grid, entry.Payload);
				}
			}
		}

		void Fill(Grid grid) 
		{
			// A grid with fill type Null stays empty. Otherwise every cell is filled row by row; 3
			// rows by 40 columns gives 120 tiles. Each is added without neighbours, so OnTileAdded
			// reports it as a decoration.
			if(grid.FillType == TileBaseType.Null) 
			{
				return;
			}
				
			for(int i = 0; i < Height; i++) 
			{
				for(int j = 0; j < Width; j++) 
				{
					GridCoordinate coord = new GridCoordinate(j, i);
					Tile water = TileFactory.CreateTile(grid.FillType);
					water.Griddable.CurrentCoordinates.Add(coord);
					AddToGrid(grid, water, false, true);
				}
			}
		}

		public void Initialize(TileFactory tileFactory) 
		{
			IsSettingUp = true;

			TileFactory = tileFactory;

			WaterGrid.Create(Height, Width);
			TileGrid.Create(Height, Width);

			Fill(WaterGrid);

			// Add a little bit more slack on each side
			TileGrid.AddWidthLeft(4);
			TileGrid.AddWidthRight(4);
		}

		public void ChangeWorld(TileBaseType type) 
		{
			WorldBase = type;
			LoadLayout(TileGrid);

			IsSettingUp = false;
		}

		public void UpdateGridManager() 
		{
			// The tile grid moves first. Then both grids wrap slots between the same bounds, and
			// hovering is checked against the new positions.
			TileGrid.UpdatePosition();

			WaterGrid.WrapSlots(WrapBoundsLeft.position.x, WrapBoundsRight.position.x);
			TileGrid.WrapSlots(WrapBoundsLeft.position.x, WrapBoundsRight.position.x);
			UpdateHovering();
		}

		public void AddToGrid(Grid grid, Tile tile, bool addNeighbours = true, bool immediate = false)
		{
			// A fast-moving tile is not placed and no event is raised, so the caller finds it
			// still outside the grid.
			if(tile.IsMovingFast) {
				return;
			}

			bool added = grid.Add(tile.Griddable);
			if(added) 
			{
				TileCount++;

				tile.OnGrab += RemoveFromTileGrid;
				tile.OnDispose += RemoveEvents;

				if(OnTileAdded != null) 
				{
					// The third argument is the inverse of the addNeighbours value the caller
					// passed, read before the debug override below can change it.
					OnTileAdded(tile, grid, !addNeighbours);
				}


				// Debug
				if (NeverSpawnNeighbours) {
					addNeighbours = false;
				}

				if(grid == TileGrid) 
				{
						// Placing a tile refreshes smart tiles in the 3 by 3 block around its
						// cell.
						CheckForSmartTile(grid, tile.Griddable.CurrentCoordinates[0], true);
				}

				if (grid == TileGrid) 
				{
					// Only tiles placed after setup that are not preloaded and that spread
					// neighbours move the scroll bounds, so ground and layout tiles never do.
					if(! IsSettingUp && ! tile.IsPreloading && addNeighbours) 
					{
						AddScrollBounds(tile, grid);
					}

					if(tile.Payload != null && tile.Payload.Decorative) 
					{
						return;
					}

					// Decorative payloads and roads never raise ground. Otherwise the cell and its
					// four cardinal neighbours get ground tiles, either delayed or at once.
					if(addNeighbours == true && tile.Type != TileBaseType.Road) 
					{
						if (! immediate) {
							StartCoroutine(RaiseGroundTiles(tile.Griddable.CurrentCoordinates[0]));
						}
						else {
							RaiseGroundTilesImmediate(tile.Griddable.CurrentCoordinates[0]);
						}
					}
				}
			}
		}

		public void RemoveFromTileGrid(Tile tile) 
		{
			// Only tiles still in the grid are handled, so repeated grabs do nothing. The
			// coordinate is read before removal so the smart-tile refresh can still target the
			// emptied cell.
			if(tile.Griddable.InGrid) 
			{
				GridCoordinate coord = tile.Griddable.CurrentCoordinates[0];

				TileGrid.Remove(tile.Griddable);

				tile.OnGrab -= RemoveFromTileGrid;
				tile.OnDispose -= RemoveEvents;

				TileCount--;

				if(OnTileRemoved != null) 
				{
					OnTileRemoved(tile);
				}

				CheckForSmartTile(TileGrid, coord, true);
			}
		}

		public Prop GetPropForCharacter(Character character) 
		{
			// A tile under the character gives its payload's prop, or null. Open water gives a
			// random boat; the int Random.Range never returns Boats.Count itself.
			IGriddable griddable = TileGrid.GriddableForPosition(character.Movable.Position);
			if(griddable != null) 
			{
				Tile tile = griddable.transform.GetComponent<Tile>();
				if(tile != null && tile.Payload != null) 
				{
					return tile.Payload.Prop;
				}
			}
			else 
			{
				return Boats[UnityEngine.Random.Range(0, Boats.Count)];
			}

			return null;
		}

		public void AddHoveringGriddable(IGriddable griddable) 
		{
			// Duplicates are ignored, so a tile tracked by two hooks is listed only once.
			if(HoveringGriddables.Contains(griddable)) 
			{
				return;
			}

			HoveringGriddables.Add(griddable);
			griddable.CurrentCoordinates = null;
		}

		public void RemoveHoveringGriddable(IGriddable griddable) 
		{
			if(! HoveringGriddables.Contains(griddable)) 
			{
				return;
			}

			HoveringGriddables.Remove(griddable);
			RemoveHovering(griddable);
		}

		public void ScrollForGift(GiftActivation gift) 
		{
			// Unhooking makes each gift widen the grid only once. The position check runs one
			// frame later.
			gift.OnRevealGift -= ScrollForGift;

			StartCoroutine(ScrollForGiftAsync(gift));

		}

		IEnumerator ScrollForGiftAsync(GiftActivation gift)
		{

			yield return null;
			// A gift left of the camera widens the tile grid by 3 units on the left; otherwise the
			// grid widens on the right.
			if (gift.Transform.position.x < Camera.GetComponent<Transform>().position.x) 
			{
				TileGrid.AddWidthLeft(3);
			}
			else 
			{
				TileGrid.AddWidthRight(3);
			}
		}

		// MARK: Internal

		void AddScrollBounds(Tile tile, Grid grid) 
		{
			if(IsSettingUp) 
			{
				return;
			}

			// Example: with the left bound at x -10 and a tile at -17, the difference is 7. The
			// grid widens 7 to the left and the bound moves 7 left. Since 7 exceeds 6.5, the grid
			// target also shifts by 1.5.
			float threshold = 6.5f;

			if(tile.Transform.position.x < ScrollBoundsLeft.position.x) 
			{
				float difference = Mathf.Abs(ScrollBoundsLeft.position.x - tile.Transform.position.x);
				grid.AddWidthLeft(difference);
				ScrollBoundsLeft.localPosition -= Vector3.right * difference;

				if(difference > threshold) 
				{
					grid.UpdateTarget(1.5f);
				}
			}

			if(tile.Transform.position.x > ScrollBoundsRight.position.x) 
			{
				float difference = Mathf.Abs(tile.Transform.position.x - ScrollBoundsRight.position.x);
				grid.AddWidthRight(difference);
				ScrollBoundsRight.localPosition += Vector3.right * difference;

				if(difference > threshold) 
				{
					grid.UpdateTarget(-1.5f);
				}
			}
		}

		IEnumerator RaiseGroundTiles(GridCoordinate coord) 
		{
			// Five cells, the tile's cell and its cardinal neighbours, rise after 0.35 s, each
			// 0.05 to 0.15 s apart.
			List<GridCoordinate> coords = GetNeighboursCardinal(coord);
			coords.Add(coord);

			yield return new WaitForSeconds(0.35f);
			foreach (GridCoordinate coordinate in coords) 
			{
				CreateGroundTile(coordinate);
				yield return new WaitForSeconds(UnityEngine.Random.Range(0.05f, 0.15f));
			}

			yield break;
		}

		void RaiseGroundTilesImmediate(GridCoordinate coord) 
		{
			List<GridCoordinate> coords = GetNeighboursCardinal(coord);
			coords.Add(coord);

			foreach (GridCoordinate coordinate in coords) 
			{
				CreateGroundTile(coordinate);
			}
		}

		Tile CreateGroundTile(GridCoordinate coord, ResourceReference tilePayload = null)
		{
			// Occupied cells and rows outside 0 to Height - 1 are skipped. Columns are not checked
			// here.
			if(TileGrid.GriddableForCoordinate(coord) != null) 
			{
				return null;
			}

			if(coord.Y >= Height || coord.Y < 0) 
			{
				return null;
			}

			Tile tile = TileFactory.CreateTile(WorldBase);
			tile.Griddable.CurrentCoordinates.Add(coord);
			// Ground tiles are added without neighbours, so they never raise more ground, and the
			// controller gives them a decoration payload.
			AddToGrid(TileGrid, tile, false, false);
			tile.gameObject.SetActive(true);
			tile.Appear();

			return tile;
		}

		void CheckForSmartTile(Grid grid, GridCoordinate coord, bool checkNeighbours) 
		{
			List<GridCoordinate> neighbours;
			// The first call fans out over the 3 by 3 block, calling itself once per cell with
			// checkNeighbours false. Each of those calls reconfigures only its own cell.
			if(checkNeighbours) 
			{
				neighbours = GetNeighbours(coord);
				neighbours.Add(coord);
			}
			else 
			{
				neighbours = new List<GridCoordinate>() {coord};
			}

			foreach (GridCoordinate neighbour in neighbours) 
			{
				if(checkNeighbours) 
				{
					CheckForSmartTile(grid, neighbour, false);
				}
				else 
				{
					IGriddable griddable = grid.GriddableForCoordinate(neighbour);
					if(griddable != null) 
					{
						SmartTileActivation smartTile = griddable.transform.GetComponentInChildren<SmartTileActivation>();
						if(smartTile != null) 
						{
							SmartConfig newConfig = DetermineSmartConfiguration(smartTile, grid, neighbour);
							
							// A new payload is requested only when the neighbour pattern changed
							// and the tile's type is Road or Water.
							if(! SmartConfig.Equals(smartTile.Config, newConfig)) 
							{
								SmartMap smartMap = null;
								switch(smartTile.Type) 
								{
									case SmartType.Road:
										smartMap = RoadMap;
										break;
									case SmartType.Water:
										smartMap = WaterMap;
										break;
									default:
										smartMap = null;
										break;
								}

								if(smartMap != null) 
								{
									AddSmartTile(newConfig, smartMap, grid, griddable.transform.GetComponent<Tile>());
								}
							}
						}
					}
				}
			}
		}

		SmartConfig DetermineSmartConfiguration(SmartTileActivation smartTile, Grid grid, GridCoordinate gridCoordinate) 
		{
			List<GridCoordinate> neighbours = GetNeighbours(gridCoordinate);
			SmartConfig config = new SmartConfig();
			// Starting from a reset config, only neighbours of the same smart type are marked Yes,
			// so a road beside water stays unconnected on that side.
			config.Reset();

			for(int i = 0; i < neighbours.Count; i++) 
			{
				IGriddable griddable = grid.GriddableForCoordinate(neighbours[i]);
				if(griddable != null) 
				{
					SmartTileActivation activation = griddable.transform.GetComponentInChildren<SmartTileActivation>();
					if(activation != null && activation.Type == smartTile.Type) 
					{
						switch(i) 
						{
							case 0:
								config.TopLeft = SmartConfig.ConfigState.Yes;
								break;
							case 1:
								config.Top = SmartConfig.ConfigState.Yes;
								break;
							case 2:
								config.TopRight = SmartConfig.ConfigState.Yes;
								break;
							case 3:
								config.Left = SmartConfig.ConfigState.Yes;
								break;
							case 4:
								config.Right = SmartConfig.ConfigState.Yes;
								break;
							case 5:
								config.BottomLeft = SmartConfig.ConfigState.Yes;
								break;
							case 6:
								config.Bottom = SmartConfig.ConfigState.Yes;
								break;
							case 7:
								config.BottomRight = SmartConfig.ConfigState.Yes;
								break;
						}
					}
				}
			}

			return config;
		}

		void AddSmartTile(SmartConfig config, SmartMap map, Grid grid, Tile tile) 
		{
			// If the map has no entry for the config, the tile keeps its payload. The new payload
			// arrives later and is destroyed if the tile is gone by then.
			ResourceReference reference = map.SmartReference(config);
			if(reference != null) 
			{
				TileFactory.CreatePayload(reference, (payload) => {
					if(tile != null) 
					{
						tile.ReplacePayload(payload);
					}
					else 
					{
						Destroy(payload.gameObject);
					}
					});
			}
		}

		void UpdateHovering() 
		{
			foreach(IGriddable griddable in HoveringGriddables) 
			{
				if(griddable != null) 
				{
					ScrollByHover(griddable.transform, 0.8f);

					// Coordinates are compared each frame. With old {(3,1),(4,1)} and new
					// {(4,1),(5,1)}, (3,1) gets an exit and (5,1) an enter on both grids.
					// Permanent cells get exits but never enters.
					List<GridCoordinate> oldCoords = griddable.CurrentCoordinates;
					List<GridCoordinate> newCoords = WaterGrid.GetCoordinatesForGriddable(griddable);

					// A griddable over no water cell ends all its hovers and keeps an empty
					// coordinate list.
					if(newCoords.Count == 0) 
					{
						RemoveHovering(griddable);
						griddable.CurrentCoordinates.Clear();
						continue;
					}

					List<GridCoordinate> coordsToRemove = 	oldCoords.Except(newCoords).ToList();
					List<GridCoordinate> coordsToAdd = 		newCoords.Except(oldCoords).ToList();

					if(coordsToRemove.Any() || coordsToAdd.Any()) 
					{
						foreach(GridCoordinate coord in coordsToRemove) 
						{
							IGriddable gridGriddable = TileGrid.GriddableForCoordinate(coord);
							if(gridGriddable != null) 
							{
								gridGriddable.HoverExit(griddable);
							}

							gridGriddable = WaterGrid.GriddableForCoordinate(coord);
							if(gridGriddable != null) 
							{
								gridGriddable.HoverExit(griddable);
							}
        
							
						}

						foreach(GridCoordinate coord in coordsToAdd) 
						{
							IGriddable gridGriddable = TileGrid.GriddableForCoordinate(coord);
							if(gridGriddable != null && ! gridGriddable.Permanent) 
							{
								gridGriddable.HoverEnter(griddable);
							}

							gridGriddable = WaterGrid.GriddableForCoordinate(coord);
							if(gridGriddable != null && ! gridGriddable.Permanent) 
							{
								gridGriddable.HoverEnter(griddable);
							}
						}
       
						griddable.CurrentCoordinates = newCoords;
					}
				}
			}
		}

		public void ScrollByHover(Transform scroller, float speedMod = 0f) 
		{
			float screenEdge = 0.8f;

			// With screenEdge 0.8, scrolling starts only beyond viewport x 0.2 on the left and 0.8
			// on the right.
			float left = Camera.ViewportToWorldPoint(Vector3.one * (1 - screenEdge)).x;
			float right = Camera.ViewportToWorldPoint(Vector3.one * screenEdge).x;

			float speed = 3 + speedMod;

			if(scroller.position.x < left) 
			{
				// The grid target moves against the overshoot, scaled by frame time. With speedMod
				// 0.8 the speed is 3.8, so a scroller 2 units past the right edge at 0.016 s
				// shifts the target by about -0.12.
				TileGrid.UpdateTarget(-Time.deltaTime * speed * (scroller.position.x - left));
			}

			if(scroller.position.x > right) 
			{
				TileGrid.UpdateTarget(-Time.deltaTime * speed * (scroller.position.x - right));
			}
		}

		void RemoveHovering(IGriddable griddable) 
		{
			foreach(GridCoordinate coord in griddable.CurrentCoordinates) 
			{
				IGriddable gridGriddable = WaterGrid.GriddableForCoordinate(coord);
				if(gridGriddable != null) 
				{
					// Exits here are immediate, on both grids, because hovering has ended rather
					// than moved.
					gridGriddable.HoverExitImmediate(griddable);
				}

				gridGriddable = TileGrid.GriddableForCoordinate(coord);
				if(gridGriddable != null) 
				{
					gridGriddable.HoverExitImmediate(griddable);
				}
			}
		}

		void RemoveEvents(Tile tile) 
		{
			// Only the grab hook is removed on dispose.
			tile.OnGrab -= RemoveFromTileGrid;
		}
	}
}
