/*
 * Defines a serializable grid entry that pairs a tile base type and a payload resource with a
 * coordinate. It also defines a ScriptableObject asset that holds a list of such entries.
 * GridLayout's Clear and Add work directly on Entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Town
{
	[Serializable]
	public class GridEntry
	{
		[SerializeField]
		public TileBaseType BaseType;
		[SerializeField]
		public SagoCore.Resources.ResourceReference Payload;
		[SerializeField]
		public bool Permanent;
		[SerializeField]
		public bool AddNeighbours;
		[SerializeField]
		public GridCoordinate Coordinate;

		/// <summary>
		/// Permanent and AddNeighbours keep their default of false.
		/// </summary>
		public GridEntry(TileBaseType baseType, SagoCore.Resources.ResourceReference key, GridCoordinate coord)
		{
			this.BaseType = baseType;
			this.Payload = key;
			this.Coordinate = coord;
		}
	}

	public class GridLayout : ScriptableObject
	{
		[SerializeField]
		public List<GridEntry> Entries;

		public void Clear()
		{
			this.Entries.Clear();
		}

		public void Add(GridEntry entry)
		{
			this.Entries.Add(entry);
		}
	}
}
