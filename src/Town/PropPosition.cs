namespace Town
{
	/// <summary>
	/// Where a character wears a prop.
	/// </summary>
	public enum PropPosition
	{
		LeftHand,
		RightHand,
		Head,
		Vehicle,
	}
}
