/*
 * Makes a bee wander around its local origin and flap by swapping two frame objects. Each Update
 * advances two timers. Move then springs the local position toward a random target inside a small
 * circle, and the target is picked again every seven seconds. ChangeFrame switches the frames
 * every tenth of a second.
 */
using UnityEngine;

namespace Town
{
	public class Bee : MonoBehaviour
	{
		private Transform m_Transform;
		public Transform Transform
		{
			get
			{
				m_Transform = m_Transform ?? GetComponent<Transform>();
				return m_Transform;
			}
		}
		[SerializeField]
		public GameObject BeeFrame1;
		[SerializeField]
		public GameObject BeeFrame2;

		private Mover m_Mover;
		private IMovable m_Movable;

		private Vector2 Velocity { get; set; }
		private bool Frame { get; set; }
		private float FrameTimer { get; set; }
		private Vector2 MoveTarget { get; set; }
		private float FrameRate { get { return 0.1f; } }
		private float TargetTimer { get; set; }
		private float ChangeTargetTime { get { return 7; } }

		private void Start()
		{
			MoveTarget = Random.insideUnitCircle * 0.1f;
		}
		private void Update()
		{
			FrameTimer += Time.deltaTime;
			TargetTimer += Time.deltaTime;
			Move();
			ChangeFrame();
		}

		private void Move()
		{
			if(TargetTimer > ChangeTargetTime)
			{
				TargetTimer -= ChangeTargetTime;
				MoveTarget = Random.insideUnitCircle * 0.15f;
			}
			Velocity += (MoveTarget - (Vector2)Transform.localPosition) * 0.0025f;
			Transform.localPosition += (Vector3)Velocity;
			Velocity *= 0.9f;
		}

		private void Align()
		{
			Vector2 velocity = Velocity.normalized;
			Transform.localEulerAngles = new Vector3(0, 0, Mathf.Atan2(-velocity.y, velocity.x) * Mathf.Rad2Deg);
		}
		private void ChangeFrame()
		{
			if(FrameTimer > FrameRate)
			{
				Frame = !Frame;
				BeeFrame1.SetActive(Frame);
				BeeFrame2.SetActive(!Frame);
				FrameTimer -= FrameRate;
			}
		}
	}
}
