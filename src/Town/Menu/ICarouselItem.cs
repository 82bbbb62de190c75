using UnityEngine;

namespace Town.Menu
{
	/// <summary>
	/// An item the carousel lays out and wraps, by its world position.
	/// </summary>
	public interface ICarouselItem
	{
		Vector2 Position { get; set; }
	}
}
