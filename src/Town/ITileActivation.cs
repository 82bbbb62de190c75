namespace Town
{
	/// <summary>
	/// A behaviour of a tile's payload: what it does when the tile is placed, when it is tapped,
	/// and when it stops.
	/// </summary>
	public interface ITileActivation
	{
		void PlacedActivation(Tile tile);
		void TappedActivation(Tile tile);
		void Deactivate(Tile tile);
	}
}
