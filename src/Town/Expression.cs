namespace Town
{
	/// <summary>
	/// A character's face; Idle stands for a random one of the others, which name its animators.
	/// </summary>
	public enum Expression
	{
		Idle,
		Happy,
		Excited,
		Surprised,
		Silly,
	}
}
