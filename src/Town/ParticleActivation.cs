/*
 * Plays configured particle system arrays on placement, taps and deactivation. Taps are
 * rate-limited by m_TapWaitTime: a tap after the wait plays a random ParticlePlaySounds clip and
 * the tapped particles, while a tap inside the wait plays only a random TappedSounds clip.
 */
using System.Collections.Generic;
using UnityEngine;
using SagoAudio;

namespace Town
{
    public class ParticleActivation : MonoBehaviour, ITileActivation
    {
        [SerializeField] public List<AudioClip> ParticlePlaySounds;
        [SerializeField] public List<AudioClip> TappedSounds;
        [SerializeField]
        private ParticleSystem[] m_PlacedParticleSystems;
        [SerializeField]
        private ParticleSystem[] m_TappedParticleSystems;
        [SerializeField]
        private ParticleSystem[] m_DeactivateParticleSystems;
        
        [Space]
        [SerializeField, Tooltip("Adds a delay to prevent too much emission when button mashing")]
        private float m_TapWaitTime;

        /// <summary>
        /// -1 means no tapped play has happened yet, so the first tap always plays, whatever
        /// m_TapWaitTime is.
        /// </summary>
        float m_LastPlay = -1f;

        public void PlacedActivation(Tile tile)
        {
            this.PlayParticleSystemArray(this.m_PlacedParticleSystems);
        }

        public void TappedActivation(Tile tile)
        {
            float delta = Time.time - m_LastPlay;

            // Example: with m_TapWaitTime 0.5 and the last play at 10.0, a tap at 10.3 gives a
            // delta of 0.3 and only plays a sound; a tap at 10.6 plays the particles and moves
            // m_LastPlay to 10.6.
            if (delta > m_TapWaitTime || m_LastPlay == -1f)
            {
                if (ParticlePlaySounds.Count > 0)
                {
                    AudioManager.Instance.Play(ParticlePlaySounds[Random.Range(0, ParticlePlaySounds.Count)]);
                }
                this.PlayParticleSystemArray(this.m_TappedParticleSystems);
                this.m_LastPlay = Time.time;
            }
            else if (TappedSounds.Count > 0)
            {
                AudioManager.Instance.Play(TappedSounds[Random.Range(0, TappedSounds.Count)]);
            }
        }

        public void Deactivate(Tile tile)
        {
            this.PlayParticleSystemArray(this.m_DeactivateParticleSystems);
        }

        /// <summary>
        /// Null entries are skipped; a null array is logged as an error rather than played.
        /// </summary>
        private void PlayParticleSystemArray(ParticleSystem[] particleSystems)
        {
            if (particleSystems != null)
            {
                foreach (var particleSystem in particleSystems)
                {
                    if (particleSystem)
                    {
                        particleSystem.Play();
                    }
                }
            }
            else
            {
                Debug.LogError("Particle system array is null!");
            }
        }
    }
}
