using System.Collections.Generic;
using Town;
using SagoAudio;

namespace Town
{
	/// <summary>
	/// Manages music
	/// This listens to the <c>ActivePayloadCount</c> property and adjusts volumes accordingly
	/// </summary>
	public class MusicManager : UnityEngine.MonoBehaviour
	{

		# region vars
		/// <summary>
		/// Fraction of the remaining volume gap closed on each UpdateMusic call, so the fade speed
		/// depends on how often that is called.
		/// </summary>
		[UnityEngine.SerializeField]
		[UnityEngine.Range(0f, 0.5f)]
		/// <summary>
		/// The strength of the easing
		/// </summary>
		public float VolumeFadeResponse;

		/// <summary>
		/// Volume every loop eases to once the payload count reaches its StartAtCount.
		/// </summary>
		[UnityEngine.SerializeField]
		[UnityEngine.Range(0f, 1f)]
		/// <summary>
		/// The max volume
		/// </summary>
		public float MaxVolume;

		//reorderable list of music tracks
		[UnityEngine.SerializeField]
		/// <summary>
		/// The instrument loops.
		/// This is a dynamic list of musical instrument loops
		/// Songs that are longer progress more slowly through the track,
		/// songs with fewer instruments sound as if they're changing in volume
		/// </summary>
		public List<LevelLoop> InstrumentLoops;
		#endregion vars

		/// <summary>
		/// Gets or sets the active payload count.
		/// It subsequently adjusts the volume of individual musical instruments
		/// </summary>
		/// <value>The active payload count.</value>
		public static int ActivePayloadCount { get; set; }

		/// <summary>
		/// Starts all the music tracks
		/// </summary>
		public void StartMusic()
		{
			//call loop.play() on all the loop
			foreach(LevelLoop loop in InstrumentLoops)
				loop.Play();
		}

		/// <summary>
		/// Update the music track volumes
		/// </summary>
		public void UpdateMusic()
		{
			//set the volumes of all the tracks based on the current payload count
			foreach(LevelLoop loop in InstrumentLoops)
				AdjustLoopVolume(loop);	
		}

		/// <summary>
		/// Completely kill the music
		/// </summary>
		public void StopMusic()
		{
			// Loops whose Play never ran have no player and are skipped.
			foreach(LevelLoop loop in InstrumentLoops)
				if(loop.Player != null)
					loop.Player.Stop();
		}

		/// <summary>
		/// Adjust the loop volume using the level loop's own internal methods / vars
		/// </summary>
		/// <param name="loop">Loop to do the adjusting on</param>
		void AdjustLoopVolume(LevelLoop loop)
		{
			//if it's above the starting point, set it to max vol
			if(MusicManager.ActivePayloadCount >= loop.StartAtCount)
				loop.TargetVolume = MaxVolume;
			else
			//otherwise, let it ease away
				loop.TargetVolume = 0f;

			//smoothly aproach the volume
			loop.AdjustToTargetVolume(VolumeFadeResponse);
		}
	}
}
