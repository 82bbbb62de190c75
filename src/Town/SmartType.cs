namespace Town
{
	/// <summary>
	/// The kinds of tile that join up with their neighbours.
	/// </summary>
	public enum SmartType
	{
		Road,
		Water,
	}
}
