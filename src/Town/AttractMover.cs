/*
 * When freefalling, a movable is sprung toward this mover's own position.
 */
using UnityEngine;

namespace Town
{
	public class AttractMover : Mover
	{
		public override void Freefall(IMovable movable)
		{
			SpringTowards(movable, this.Transform.position);
		}
	}
}
