/*
 * Plays a looping clip whose volume swells with taps and decays again, with pitch tied to volume.
 * Placing the tile starts the player at zero volume and starts a per-frame coroutine, run on the
 * tile's runner when a tile is given. Each tap raises a target that the volume chases and that
 * shrinks every frame. Deactivating or destroying the component stops the player, and the
 * coroutine ends once Player is null.
 */
using UnityEngine;
using SagoAudio;
using System.Collections;

namespace Town
{
	public class LoopedAudioActivation : MonoBehaviour, ITileActivation
	{
		#region Serializable attributes
		
		[SerializeField]
		public AudioClip							LoopSound;
		
		[SerializeField, Range(0.0f, 1.0f)]
		public float								VolumeImpulse;
		
		[SerializeField, Range(0.0f, 0.5f)]
		public float								VolumeResponse;
		
		[SerializeField, Range(0.0f, 1.0f)]
		public float								VolumeDamping;
		
		[SerializeField, Range(0.0f, 1.0f)]
		public float								PitchRange;
		
		#endregion
		
		#region Member data
		
		private Transform 							m_Transform;
		
		#endregion
		
		#region Private interface
		
		public Transform Transform {
			get {
				m_Transform = m_Transform ?? GetComponent<Transform>();
				return m_Transform;
			}
		}
		
		private AudioPlayer							Player {
			get; set;
		}
		
		private float								VolumeTarget {
			get; set;
		}
		#endregion
		
		#region ITileActivation implementation
		
		public void PlacedActivation(Tile tile)
		{
			// A second placement while a player exists does nothing, so only one loop plays per
			// activation.
			if (Player == null)
			{
				Player = AudioManager.Instance.Play(LoopSound);
				Player.Source.loop = true;
				Player.Volume = 0f;
				
				if (tile != null)
				{
					tile.CoroutineRunner.StartCoroutine(UpdateSoundAsync());
				}
				else
				{
					StartCoroutine(UpdateSoundAsync());
				}
			}
		}
		
		public void TappedActivation(Tile tile)
		{
			VolumeTarget += VolumeImpulse;
		}
		
		public void Deactivate(Tile tile)
		{
			if (Player != null) 
			{
				Player.Stop();
				Player = null;
			}
		}
		
		private void OnDestroy()
		{
			if (Player != null) 
			{
				Player.Stop();
				Player = null;
			}
		}
		
		private IEnumerator UpdateSoundAsync()
		{
			while (Player != null)
			{
				// Example: target 1, volume 0, response 0.1 and damping 0.9 give volume 0.1 and
				// target 0.9 after one frame.
				Player.Volume += (VolumeTarget - Player.Volume) * VolumeResponse;
				VolumeTarget *= VolumeDamping;
				
				// Volume 0 gives pitch 1 - PitchRange, 0.5 gives 1, and 1 gives 1 + PitchRange.
				Player.Source.pitch = 1.0f + Mathf.Lerp(-PitchRange, PitchRange, Player.Volume);
				yield return null;
			}
		}

		#endregion
	}
}
