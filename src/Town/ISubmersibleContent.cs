using UnityEngine;

namespace Town
{
	/// <summary>
	/// What a Submersible shows: it can be hidden, and tinted as it sinks.
	/// </summary>
	public interface ISubmersibleContent
	{
		void SetVisible(bool value);
		void SetTint(Color color, float strength);
	}
}
