namespace Town
{
	/// <summary>
	/// The ground a tile is made of; the title menu's worlds are the grass, concrete and dirt ones.
	/// </summary>
	public enum TileBaseType
	{
		Null,
		Water,
		Ground,
		Grass,
		Concrete,
		Dirt,
		Sand,
		Road,
	}
}
