namespace Town
{
	/// <summary>
	/// Marks an asset that lists props.
	/// </summary>
	public interface GetPropThing
	{
	}
}
