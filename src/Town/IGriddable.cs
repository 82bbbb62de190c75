using System;
using System.Collections.Generic;
using UnityEngine;

namespace Town
{
	/// <summary>
	/// Something that sits in the slots of a Grid: it knows its coordinates and size, takes and
	/// answers touches, hover and bounds events, and is told when it is added or removed.
	/// </summary>
	public interface IGriddable
	{
		event Action<Grid> OnAddedToGrid;
		event Action<Grid> OnRemovedFromGrid;
		event Action<IGriddable> OnHoverEnter;
		event Action<IGriddable> OnHoverExit;
		event Action<IGriddable> OnHoverExitImmediate;
		event Action OnExitBounds;
		event Action OnEnterBounds;
		event Action OnDestroy;

		Transform transform { get; }
		List<GridCoordinate> CurrentCoordinates { get; set; }
		List<GridCoordinate> Dimensions { get; }
		bool InGrid { get; }
		bool Permanent { get; }

		bool ContainsTouch(SagoTouch.Touch touch);
		void AddedToGrid(Grid grid);
		void RemovedFromGrid(Grid grid);
		void FillCorners(Grid grid);
		void HoverEnter(IGriddable griddable);
		void HoverExit(IGriddable griddable);
		void HoverExitImmediate(IGriddable griddable);
		void EnteredBounds();
		void ExitedBounds();
		void Splash();
		void Destroy();
	}
}
