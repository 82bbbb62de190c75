using SagoAudio;
using UnityEngine;

namespace Town
{
	/// <summary>
	/// A single looping instrument track
	/// It fades in once the active payload count reaches its starting point
	/// </summary>
	[System.Serializable]
	public class LevelLoop
	{
		/// <summary>
		/// The audio clip to loop
		/// </summary>
		[SerializeField]
		public AudioClip Loop;

		/// <summary>
		/// The payload count at which this loop becomes audible
		/// </summary>
		[SerializeField]
		public int StartAtCount;

		public event System.Action<LevelLoop> LoopComplete;

		/// <summary>
		/// Gets the audio player that plays this loop.
		/// </summary>
		public AudioPlayer Player { get; private set; }

		/// <summary>
		/// Gets or sets the volume the loop eases towards.
		/// </summary>
		public float TargetVolume { get; set; }

		/// <summary>
		/// Gets or sets the current volume of the player
		/// </summary>
		public float Volume
		{
			// Reads 0 before Play has created the player, so easing starts from silence.
			get { return Player != null ? Player.Source.volume : 0f; }
			set
			{
				// Writes before Play are dropped rather than stored; the first eased value is
				// computed again from zero.
				if (Player != null)
					Player.Source.volume = value;
			}
		}

		/// <summary>
		/// Starts the loop silently
		/// </summary>
		public void Play()
		{
			// Play must run before Volume does anything, since Volume reads and writes through
			// this player.
			Player = AudioManager.Instance.Play(Loop);
			Player.Source.loop = true;
			// Every loop starts silent and in sync; only the target volume decides when it becomes
			// audible.
			Player.Source.volume = 0f;
		}

		/// <summary>
		/// Eases the volume towards the target volume
		/// </summary>
		/// <param name="response">The strength of the easing</param>
		public void AdjustToTargetVolume(float response)
		{
			// Moves a fixed fraction of the remaining gap each call, e.g. volume 0, target 0.8,
			// response 0.1 gives 0.08, then 0.152. A response of 0 never moves, and 1 snaps to the
			// target.
			Volume += (TargetVolume - Volume) * response;
		}
	}
}
