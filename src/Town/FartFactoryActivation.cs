/*
 * Makes each transform in m_TransformsToJump hop and squash in turn when tapped, while a separate
 * shake coroutine wobbles them in the same order. m_IsJumping blocks new taps until the whole hop
 * sequence ends. The rest poses recorded in Awake let OnDisable put every transform back if the
 * jump is cut off.
 */
using System.Collections;
using UnityEngine;
using CalterelEasing;
using Town.Utils;

namespace Town
{
	public class FartFactoryActivation : MonoBehaviour, ITileActivation
	{
		[SerializeField] private Transform[] m_TransformsToJump;
		[SerializeField] private float m_JumpHeight = 0.4f;

		private bool m_IsJumping;
		private Vector3[] m_RestPositions;
		private Vector3[] m_RestScales;
		private Quaternion[] m_RestRotations;

		private void Awake()
		{
			// Rest poses are stored by index, matching the order of m_TransformsToJump as it is at
			// Awake.
			m_RestPositions = System.Array.ConvertAll(m_TransformsToJump, t => t.localPosition);
			m_RestScales = System.Array.ConvertAll(m_TransformsToJump, t => t.localScale);
			m_RestRotations = System.Array.ConvertAll(m_TransformsToJump, t => t.localRotation);
		}

		/// <summary>
		/// A disable stops the jump part-way, so the transforms are put back at rest and the next
		/// tap can jump again.
		/// </summary>
		private void OnDisable()
		{
			if (m_IsJumping)
			{
				for (var i = 0; i < m_TransformsToJump.Length; i++)
				{
					m_TransformsToJump[i].localPosition = m_RestPositions[i];
					m_TransformsToJump[i].localScale = m_RestScales[i];
					m_TransformsToJump[i].localRotation = m_RestRotations[i];
				}
				m_IsJumping = false;
			}
		}

		public void PlacedActivation(Tile tile)
		{
		}

		public void TappedActivation(Tile tile)
		{
			// A second jump cannot start while one is animating, so two jumps never move the same
			// transforms at once.
			if (!m_IsJumping)
			{
				StartCoroutine(this.Jump(m_JumpHeight));
			}
		}

		public void Deactivate(Tile tile)
		{
		}

		private IEnumerator Jump(float jumpHeight)
		{
			this.m_IsJumping = true;

			var duration = 0.5f;

			// The shake is started but not awaited, so m_IsJumping follows only the hop sequence.
			StartCoroutine(this.Shake());
			
			foreach (var t in this.m_TransformsToJump)
			{
				var startPosition = t.localPosition;
				var targetPosition = startPosition + Vector3.up * jumpHeight;

				var startScale = t.localScale;
				var targetScale = startScale;
				// Squash to 90% width and 110% height on the way up, e.g. a scale of (1, 1, 1)
				// becomes (0.9, 1.1, 1).
				targetScale.x *= 0.9f;
				targetScale.y *= 1.1f;
				
				StartCoroutine(TransformAnimationUtil.ScaleTo(t, targetScale, duration * 0.5f, Sine.EaseIn));
				// The scale runs alongside the awaited move with the same 0.25 s (duration * 0.5),
				// so one hop takes 0.5 s and three transforms take 1.5 s in sequence.
				yield return StartCoroutine(TransformAnimationUtil.MoveTo(t, targetPosition, duration * 0.5f, Back.EaseIn));
				
				StartCoroutine(TransformAnimationUtil.ScaleTo(t, startScale, duration * 0.5f, Sine.EaseOut));
				yield return StartCoroutine(TransformAnimationUtil.MoveTo(t, startPosition, duration * 0.5f, Sine.EaseOut));
				
			}

			m_IsJumping = false;
		}

		private IEnumerator Shake()
		{
			foreach (var t in this.m_TransformsToJump)
			{
				var startRotation = t.localRotation;
				yield return StartCoroutine(TransformAnimationUtil.Rotate2D(t, 0.05f, -5, Sine.EaseInOut));
				yield return StartCoroutine(TransformAnimationUtil.Rotate2D(t, 0.05f, 10, Sine.EaseInOut));
				yield return StartCoroutine(TransformAnimationUtil.Rotate2D(t, 0.05f, -10, Sine.EaseInOut));
				yield return StartCoroutine(TransformAnimationUtil.Rotate2D(t, 0.05f, 5, Sine.EaseInOut));
				// Restores the rotation read before the four turns, removing any drift they leave.
				t.localRotation = startRotation;
			}
		}
	}
}
