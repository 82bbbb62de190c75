/*
 * Plays one clip from a serialized array each time the tile is tapped. The index comes either from
 * stepping through the array in order with wraparound, or from a RandomArrayIndex built over the
 * array length. Placement and deactivation do nothing.
 */
using SagoAudio;
using UnityEngine;
using SagoUtils;

namespace Town
{
	public class AudioArrayActivation : MonoBehaviour, ITileActivation
	{
		#region Exposed properties
		public enum CycleType
		{
			Incremental,
			RandomArrayIndex
		}
		#endregion
		
		#region Local properties
		/// <summary>
		/// Created on first use with the array length at that moment, then reused, so a later
		/// change in array size does not reach it.
		/// </summary>
		RandomArrayIndex RandomArrayIndex
		{
			get
			{ 
				var i = m_RandomArrayIndex != null ? m_RandomArrayIndex : new RandomArrayIndex(m_TappedAudioClips.Length);
				m_RandomArrayIndex = i;
				return i; 
			}
		}
		#endregion
		
		#region Local operators
		[SerializeField]
		AudioClip[] m_TappedAudioClips;
		[SerializeField]
		CycleType m_CycleType;
		#endregion
		
		#region Local variables
		int m_CurrentIndex;
		RandomArrayIndex m_RandomArrayIndex;
		#endregion
		
		#region ITileActivation methods
		public void PlacedActivation(Tile tile)
		{
		}

		public void TappedActivation(Tile tile)
		{
			PlayNextAudioClip();
		}

		public void Deactivate(Tile tile)
		{	
		}
		#endregion
		
		#region Local methods
		void PlayNextAudioClip()
		{
			if(m_TappedAudioClips != null)
			{
				var audioClip = m_TappedAudioClips[GetNextIndex()];
				if(audioClip)
				{
					AudioManager.Instance.Play(audioClip);
				}
			}
		}

		int GetNextIndex()
		{
			if(m_CycleType == CycleType.Incremental)
			{
				// Wraps before returning rather than after incrementing, so with three clips
				// successive calls give 0, 1, 2, 0.
				m_CurrentIndex = m_CurrentIndex >= m_TappedAudioClips.Length ? 0 : m_CurrentIndex;
				return m_CurrentIndex++;
			}
			return RandomArrayIndex.Advance;
		}
		#endregion
	}
}
