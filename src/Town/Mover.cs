/*
 * Applies per-call motion to any IMovable. MoveTowards sets velocity to a Response fraction of the
 * remaining gap. SpringTowards adds that fraction to velocity and then damps it. Freefall
 * subtracts gravity scaled by frame time. Each of them finishes through Move. SetTrajectory sets a
 * launch velocity that lands on a target and returns the flight length in calls.
 */
using UnityEngine;

namespace Town
{
    public class Mover : MonoBehaviour
    {
        [SerializeField, Range(0f, 1f)]
		public float Response;

		[SerializeField, Range(0f,1f)]
		public float SpringDamping;

        private Transform m_Transform;
        public Transform Transform
        {
            get
            {
                m_Transform = m_Transform ?? GetComponent<Transform>();
                return m_Transform;
            }
        }

        public virtual void MoveTowards(IMovable movable, Vector2 target)
        {
            // With Response 0.5 and the target 4 units away, the object moves 2 units now and 1 on
            // the next call, closing half the gap each time.
            movable.Velocity = (target - movable.Position) * Response;
            Move(movable);
        }

		public virtual void SpringTowards (IMovable movable, Vector2 target)
        {
			movable.Velocity += (target - movable.Position) * Response;
            Move(movable);
			// Damping comes after the move, so this call's step uses the undamped velocity;
			// SpringDamping 0 keeps all velocity, 1 clears it after every step.
			movable.Velocity *= 1f - SpringDamping;
		}

        public virtual void Freefall(IMovable movable)
        {
            movable.Velocity -= Vector2.up * (movable.Gravity * Time.deltaTime);
            Move(movable);
        }

        public virtual void Move(IMovable movable)
        {
            // Velocity is in units per call, not per second; only Freefall scales by
            // Time.deltaTime.
            movable.Position += movable.Velocity;
        }

        public int SetTrajectory(IMovable movable, Vector2 target)
        {
            Vector2 startingVelocity = movable.Velocity;
            // The peak is 0.7 above whichever of the start and the target is higher.
            float peakHeightAboveObjective = 0.7f;         
            float peakHeight;
            if (movable.Position.y <= target.y)
                peakHeight = target.y + peakHeightAboveObjective;
            else
                peakHeight = movable.Position.y + peakHeightAboveObjective;

            // Vertical launch speed is v = sqrt(2·g·h); gravity 0.02 and a rise of 1 give v = 0.2,
            // which reaches the peak after v/g = 10 calls.
            startingVelocity.y = Mathf.Sqrt(2f * Mathf.Abs(movable.Gravity) * (peakHeight - movable.Position.y));
            float numFramesUntilPeak = startingVelocity.y / Mathf.Abs(movable.Gravity);


            float headHeightAboveBase = peakHeight - target.y;
            float fallTimeSquared = 2f * headHeightAboveBase / Mathf.Abs(movable.Gravity);
            // Adds the fall time sqrt(2h/g) from the peak down to the target height, giving the
            // whole flight length.
            numFramesUntilPeak += Mathf.Sqrt(fallTimeSquared);

            float horizontalDistanceBetween = target.x - movable.Position.x;

            
            // Spreads the x gap evenly over the flight; the returned count is truncated to int.
            startingVelocity.x = horizontalDistanceBetween / numFramesUntilPeak;
            movable.Velocity = startingVelocity;

            return (int)numFramesUntilPeak;
        }
    }
}
