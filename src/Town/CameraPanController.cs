/*
 * Moves a camera transform vertically to a target Y through a chain of eased phases and shifts
 * each child parallax layer by a share of every camera move. Pan starts a coroutine that waits the
 * delay and then walks the phase enum in declaration order. For each phase it sets Phase, computes
 * an end point from where the camera is at that moment, and eases there over that phase's
 * duration. Every move goes through the CameraPosition setter, which keeps the camera's z and
 * hands the 2D step to the layers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CalterelEasing;

namespace Town
{
	public class CameraPanController : MonoBehaviour
	{	
		/// <summary>
		/// The phases of a pan, in the order they run; SpawnHalfwayOffscreen and AlmostDone take no
		/// time and only mark how far the pan has come.
		/// </summary>
		public enum CameraPanPhase
		{
			Anticipation,
			Pan,
			SpawnHalfwayOffscreen,
			Recovery,
			AlmostDone,
			Settle,
		}

		#region Serializable attributes
		
		[SerializeField, Header("Camera")]
		private Transform							m_Camera;
		
		[SerializeField, Header("Delay")]
		[Range(0.0f, 3.0f)]
		private float 								m_DelayDuration;
		
		[SerializeField, Header("Anticipation")]
		[Range(0.0f, 3.0f)]
		private float 								m_AntDistance;
		
		[SerializeField, Range(0.0f, 3.0f)]
		private float 								m_AntDuration;
		
		[SerializeField, Header("Pan")]
		[Range(-10.0f, 10.0f)]
		private float 								m_PanTargetY;
		
		[SerializeField, Range(0.0f, 3.0f)]
		private float 								m_PanDuration;
		
		[SerializeField, Header("Recovery")]
		[Range(0.0f, 3.0f)]
		private float 								m_RecDistance;
		
		[SerializeField, Range(0.0f, 3.0f)]
		private float 								m_RecDuration;
		
		[SerializeField, Header("Settle")]
		[Range(0.0f, 3.0f)]
		private float 								m_SettleDistance;
		
		[SerializeField, Range(0.0f, 3.0f)]
		private float 								m_SettleDuration;
		
		#endregion
		
		#region Public interface
		
		/// <summary>
		/// Returns the coroutine handle, so a caller can yield on it until the delay and every
		/// phase have finished.
		/// </summary>
		public YieldInstruction Pan()
		{
			return StartCoroutine(PanSequenceAsync());
		}

		#endregion
		
		#region Private interface
		
		private List<CameraPanParallaxLayer> 		m_ParallaxLayers;
		
		public Vector2 CameraPosition {
			get {
				return m_Camera.position;
			}
			set {
				Vector2 delta = value - CameraPosition;
				
				// Casting a Vector2 to Vector3 sets z to 0; adding the old z along forward puts
				// the camera back at its original depth.
				m_Camera.position = (Vector3)value + m_Camera.position.z * Vector3.forward;
				
				// The delta is taken before the move, so each layer gets exactly the step the
				// camera just made.
				UpdateParallaxLayers(delta);
			}
		}
		
		private List<CameraPanParallaxLayer> ParallaxLayers {
			get {
				// The child layers are gathered once, on first use; layers added under this object
				// later are not picked up.
				m_ParallaxLayers = m_ParallaxLayers ?? new List<CameraPanParallaxLayer>(GetComponentsInChildren<CameraPanParallaxLayer>());
				return m_ParallaxLayers;
			}
		}
		
		/// <summary>
		/// Sums the phase durations only; the start delay is not included.
		/// </summary>
		private float TotalDuration
		{
			get
			{
				float totalDuration = 0.0f;
				foreach (CameraPanPhase phase in System.Enum.GetValues(typeof(CameraPanPhase)))
				{
					totalDuration += GetDuration(phase);
				}
				return totalDuration;
			}
		}
		
		private IEnumerator PanSequenceAsync()
		{
			yield return new WaitForSeconds(m_DelayDuration);

			foreach (CameraPanPhase phase in System.Enum.GetValues(typeof(CameraPanPhase)))
			{
				Phase = phase;
				
				// The end point is computed when the phase begins, from wherever the previous
				// phase left the camera, so each phase chains from the last.
				yield return StartCoroutine(PanAsync(CalculateEndPoint(phase), GetDuration(phase)));
			}
		}
		
		public CameraPanPhase Phase {
			get; private set;
		}
		
		private IEnumerator PanAsync(Vector2 endPoint, float duration)
		{
			if (duration == 0.0f)
			{
				yield break;
			}
			
	 		Vector2 startPoint = CameraPosition;
			
			float seconds = 0.0f;
			
			while (seconds < duration) 
			{
				seconds += Time.deltaTime;
				
				// Clamp01 makes the last frame land exactly on endPoint even when seconds
				// overshoots, e.g. duration 0.5 with seconds going from 0.48 to 0.51 gives t = 1.
				CameraPosition = Sine.EaseInOut((Vector3)startPoint, (Vector3)endPoint, Mathf.Clamp01(seconds / duration));
				
				yield return null;
			}
		}
		
		private Vector2 CalculateEndPoint(CameraPanPhase phase)
		{
			Vector2 startPoint = CameraPosition;
			
			Vector2 endPoint = startPoint;
			
			// The sign is recomputed every phase from the current position, and Mathf.Sign returns
			// 1 for zero. Example: target 5, ant 1, rec 0.5, settle 0.2, start y 0. Anticipation
			// goes to -1, Pan overshoots to 5.5, then the sign flips to -1 so Recovery goes to
			// 4.8, and Settle ends at 5.
			float sign = Mathf.Sign(m_PanTargetY - startPoint.y);
			
			switch (phase)
			{
			case CameraPanPhase.Anticipation:
				endPoint -= sign * m_AntDistance * Vector2.up;
				break;
			case CameraPanPhase.Pan:
				endPoint.y = m_PanTargetY + sign * m_RecDistance;
				break;
			case CameraPanPhase.Recovery:
				endPoint.y = m_PanTargetY + sign * m_SettleDistance;
				break;
			case CameraPanPhase.Settle:
				endPoint.y = m_PanTargetY;
				break;
			}
			
			return endPoint;
		}
		
		/// <summary>
		/// SpawnHalfwayOffscreen and AlmostDone fall through to 0, so PanAsync returns at once for
		/// them.
		/// </summary>
		private float GetDuration(CameraPanPhase phase)
		{
			switch (phase)
			{
			case CameraPanPhase.Anticipation:
				return m_AntDuration;
			case CameraPanPhase.Pan:
				return m_PanDuration;
			case CameraPanPhase.Recovery:
				return m_RecDuration;
			case CameraPanPhase.Settle:
				return m_SettleDuration;
			}
			
			return 0.0f;
		}
		
		private void UpdateParallaxLayers(Vector2 delta)
		{
			foreach (CameraPanParallaxLayer layer in ParallaxLayers)
			{
				layer.OnCameraPan(delta);
			}
		}
		
		#endregion
	}
}
