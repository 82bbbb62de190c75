/*
 * Springs an object's local x and y scale toward a target scale, with response and damping set per
 * object, and can add a slight breathing wobble. With StartHidden the object begins at zero height
 * with a target of (1,0), so it stays flat until SetTarget or Reset gives the target a height.
 */
using UnityEngine;

namespace Town
{
	public class Bouncer : MonoBehaviour
	{
		[SerializeField]
		public bool StartHidden = true;
		private Transform m_Transform;
		[SerializeField]
		public float Damping = 0.85f;
		[SerializeField]
		public float Response = 0.13f;
		[SerializeField]
		public bool DontBreathe;
		public Transform Transform
		{
			get
			{
				m_Transform = m_Transform ?? GetComponent<Transform>();
				return m_Transform;
			}
		}
		public Vector2 Target { get; set; }

		private Vector2 Velocity { get; set; }

		private float RandomNumber { get; set; }

		private void Awake()
		{
			RandomNumber = Random.Range(0f, 5f);
			Velocity = Vector2.zero;
			if(StartHidden)
			{
				Target = Vector2.right;
				// Vector3.right + Vector3.forward is (1,0,1): full width, zero height.
				Transform.localScale = Vector3.right + Vector3.forward;
			}
			else
			{ 
				Transform.localScale = Vector3.one;
				Target = Vector2.one;
			}
		}

		private void Update()
		{
			UpdateScale();
		}

		public void SetTarget(Vector2 target)
		{
			Target = target;
			// Clearing velocity stops an earlier impulse from carrying into the new spring.
			Velocity = Vector2.zero;
		}

		public void AddImpulse(Vector2 impulse)
		{
			Velocity += impulse;
		}
		public void Reset()
		{
			Target = Vector3.one;
			Velocity = Vector2.zero;
			Transform.localScale = Vector3.one;
		}
		private void UpdateScale()
		{
			if(!DontBreathe && StartHidden)
			{
				if(Target.y != 0)
				{
					float frequency = 1.75f;
					float amplitute = 0.0004f;
					float rand = (Time.time + RandomNumber) * frequency;
					rand = Mathf.Sin(rand) * amplitute;
					// The sine term is added into Target on every frame, so it builds up in the
					// target instead of acting as a fixed offset. Breathing only runs when the
					// target height is non-zero.
					Target += new Vector2(0, rand);
				}
			}
			Vector2 velocity = Velocity;
			velocity.x += (Target.x - Transform.localScale.x) * Time.deltaTime * 10 * Response;
			velocity.y += (Target.y - Transform.localScale.y) * Time.deltaTime * 10 * Response;
			Velocity = velocity;

			Transform.localScale += (Vector3)Velocity;
			Velocity *= Damping;
		}
	}
}
