/*
 * Drives the robot head's wake-up and its later bounces. The first Wake raises the head 0.15 above
 * its Awake position with an elastic move and starts the antenna, ears, face and eye. Each later
 * Wake drops the head back to the start and raises it again. m_IsWoke survives a disable, so
 * OnEnable snaps an awake head straight to the raised height after OnDisable has stopped any move
 * in progress.
 */
using System.Collections;
using CalterelEasing;
using UnityEngine;
using Town.Utils;

namespace Town
{
	public class RobotFactoryHeadController : MonoBehaviour
	{
		private Transform m_Transform;

		private RobotHeadAntenna m_RobotHeadAntenna;

		private RobotHeadEars m_RobotHeadEars;

		private RobotHeadFace m_RobotHeadFace;

		private RobotHeadEye m_RobotHeadEye;

		/// <summary>
		/// Rest position recorded in Awake; OnEnable and Bounce both measure from it.
		/// </summary>
		private Vector3 m_StartPosition;

		private bool m_IsWoke;

		public bool IsWoke
		{
			get { return m_IsWoke; }
		}

		private Transform Transform
		{
			get { return m_Transform ?? (m_Transform = GetComponent<Transform>()); }
		}

		private RobotHeadAntenna RobotHeadAntenna
		{
			get { return m_RobotHeadAntenna ?? (m_RobotHeadAntenna = GetComponentInChildren<RobotHeadAntenna>()); }
		}

		private RobotHeadEars RobotHeadEars
		{
			get { return m_RobotHeadEars ?? (m_RobotHeadEars = GetComponentInChildren<RobotHeadEars>()); }
		}

		private RobotHeadFace RobotHeadFace
		{
			get { return m_RobotHeadFace ?? (m_RobotHeadFace = GetComponentInChildren<RobotHeadFace>()); }
		}

		private RobotHeadEye RobotHeadEye
		{
			get { return m_RobotHeadEye ?? (m_RobotHeadEye = GetComponentInChildren<RobotHeadEye>()); }
		}


		private void OnEnable()
		{
			if (m_IsWoke)
			{
				var targetPosition = m_StartPosition;
				targetPosition.y += 0.15f;
				Transform.localPosition = targetPosition;
			}
		}

		private void OnDisable()
		{
			this.StopAllCoroutines();
		}

		private void Awake()
		{
			m_StartPosition = Transform.localPosition;
		}

		public void Wake()
		{
			if (!m_IsWoke)
			{
				m_IsWoke = true;
				StartCoroutine(this.WakeUp());

				this.RobotHeadAntenna.Spin();
				this.RobotHeadEars.Activate();
				this.RobotHeadFace.WakeUp();
				this.RobotHeadEye.Activate();
			}
			else
			{
				// Stops any rise or bounce already running, so two moves never drive the transform
				// at once.
				this.StopAllCoroutines();
				StartCoroutine(this.Bounce());
			}
		}

		private IEnumerator WakeUp()
		{
			var wakeYAmount = 0.15f;
			// Raises from the current position, not from m_StartPosition; Bounce returns to the
			// start first, so a start y of 1.0 ends at 1.15.
			var targetPosition = Transform.localPosition;
			targetPosition.y += wakeYAmount;

			yield return StartCoroutine(TransformAnimationUtil.MoveTo(Transform, targetPosition, 1, Elastic.EaseOut));
		}

		private IEnumerator Bounce()
		{
			// A 0.1 s drop to rest, then a fresh 1 s elastic rise.
			yield return StartCoroutine(TransformAnimationUtil.MoveTo(Transform, m_StartPosition, 0.1f, Sine.EaseInOut));
			StartCoroutine(this.WakeUp());
		}
	}
}
