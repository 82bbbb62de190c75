/*
 * On Awake, the sibling ParticleSystem's simulation speed is set to the configured multiplier, 5
 * by default. Nothing happens if there is no ParticleSystem.
 */
namespace Town {
    using UnityEngine;

    public class ParticlePlaybackSpeed : MonoBehaviour {
        [SerializeField] private float m_PlaybackSpeed = 5f;

        private void Awake() {
            var particle = GetComponent<ParticleSystem>();

            if (particle) {
                // The main module is a struct whose setters write through to the system, so
                // assigning on the local copy takes effect.
                var main = particle.main;
                main.simulationSpeed = m_PlaybackSpeed;
            }
        }
    }
}
