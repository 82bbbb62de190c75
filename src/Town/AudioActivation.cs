/*
 * Plays a serialized clip through the shared AudioManager when the tile is placed or tapped. It
 * can be set to ignore new requests while its last clip is still playing. Deactivation does
 * nothing.
 */
using SagoAudio;
using UnityEngine;

namespace Town
{
	public class AudioActivation : MonoBehaviour, ITileActivation
	{
		#region Local properties
		AudioPlayer Player { get; set; }
		#endregion
		
		#region Local operators
		[SerializeField]
		AudioClip m_PlacedAudioClip;
		[SerializeField]
		AudioClip m_TappedAudioClip;
		[SerializeField]
		public bool DoNotStackSounds;
		#endregion
		
		#region ITileActivation methods
		public void PlacedActivation(Tile tile)
		{
			PlayAudioClip(m_PlacedAudioClip);
		}

		public void TappedActivation(Tile tile)
		{
			PlayAudioClip(m_TappedAudioClip);
		}

		public void Deactivate(Tile tile)
		{	
		}
		#endregion
		
		#region Local methods
		void PlayAudioClip(AudioClip audioClip)
		{
			if(audioClip != null)
			{
				// Player holds only the last player this component started, so with
				// DoNotStackSounds set, a tap during that clip is dropped, not queued.
				if (DoNotStackSounds && Player != null && Player.IsPlaying)
				{
					return;
				}
				Player = AudioManager.Instance.Play(audioClip);
			}
		}
		#endregion
	}
}
