/*
 * Lists four submerser states; Inactive is the default, zero value.
 */
namespace Town
{
	public enum SubmerserState
	{
		Inactive,
		Appearing,
		Dropping,
		Floating,
	}
}
