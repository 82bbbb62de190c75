/*
 * After Play is called, emits one smoke particle every 5 to 7 seconds and skips a tick while
 * earlier smoke is still playing. The m_IsPlaying flag lets the cycle restart when the object is
 * re-enabled after OnDisable stopped it.
 */
using System.Collections;
using UnityEngine;

namespace Town
{
    public class VolcanoSmoke : MonoBehaviour
    {
        private ParticleSystem m_ParticleSystem;
        private ParticleSystem ParticleSystem
        {
            get
            {
                return this.m_ParticleSystem = this.m_ParticleSystem ?? this.GetComponent<ParticleSystem>();
            }
        }

        private bool m_IsPlaying;

        public void Play()
        {
            // Repeated Play calls do not start a second cycle.
            if (!this.m_IsPlaying)
            {
                this.m_IsPlaying = true;
                this.StartCoroutine(this.PlayCycle());
            }
        }

        private void OnEnable()
        {
            if (this.m_IsPlaying)
            {
                this.StartCoroutine(this.PlayCycle());
            }
        }

        private void OnDisable()
        {
            this.StopAllCoroutines();
        }

        private IEnumerator PlayCycle()
        {
            while (true)
            {
                yield return new WaitForSeconds(Random.Range(5f, 7f));

                if (!this.ParticleSystem.isPlaying)
                {
                    this.ParticleSystem.Emit(1);
                }
            }
        }
    }
}
