using UnityEngine;

namespace Town
{
	/// <summary>
	/// Something that a Mover moves: a position, a velocity per frame, and the gravity it falls with.
	/// </summary>
	public interface IMovable
	{
		Vector2 Position { get; set; }
		Vector2 Velocity { get; set; }
		float Gravity { get; }
	}
}
