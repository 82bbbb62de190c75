namespace Town
{
	/// <summary>
	/// A prop's kind: a typed hat swaps a vehicle for the unique vehicle of the same type.
	/// </summary>
	public enum PropType
	{
		None,
		Boat,
		Firefighter,
		Police,
	}
}
