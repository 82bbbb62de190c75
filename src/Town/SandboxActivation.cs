/*
 * A tap schedules ChooseRandomFrame after m_IncrementDelay seconds. It jumps the mesh animator to
 * a frame chosen by RandomArrayIndex, which is sized to the frame count. The Crab starts inactive
 * and is shown and played only when that frame equals the animator's LastIndex. On any other frame
 * it is stopped and hidden.
 */
namespace Town {
    using System.Collections.Generic;
    using SagoCore.Tilemaps;
    using CalterelMesh;
    using SagoUtils;
    using UnityEngine;

    public class SandboxActivation : MonoBehaviour, ITileActivation {
        [SerializeField] public List<AudioClip> Sounds;
        [SerializeField] private MeshAnimator m_Animator;
        [SerializeField] private float m_IncrementDelay;

        // Cached
        private RandomArrayIndex m_RandomArrayIndex;
        private Crab m_Crab;

        /// <summary>
        /// Built lazily, so the frame count is read at the first tap rather than at load.
        /// </summary>
        private RandomArrayIndex RandomArrayIndex => m_RandomArrayIndex ?? (m_RandomArrayIndex = new RandomArrayIndex(m_Animator.Animation.Frames.Length));

        private Crab Crab => m_Crab ?? (m_Crab = GetComponentInChildren<Crab>());

        private void Awake() {
            Crab.gameObject.SetActive(false);
        }

        public void PlacedActivation(Tile tile) {}

        public void TappedActivation(Tile tile) {
            // Invoke is called by method name, so each tap queues its own delayed frame change and
            // rapid taps change the frame several times.
            Invoke("ChooseRandomFrame", m_IncrementDelay);
        }

        public void Deactivate(Tile tile) {}

        private void ChooseRandomFrame() {
            if (m_Animator) {
                var index = RandomArrayIndex.Advance;

                m_Animator.Jump(index);

                // Only the frame matching LastIndex brings out the crab. Landing on it twice in a
                // row replays it without re-activating it.
                if (m_Animator.LastIndex == index) {
                    if (!Crab.gameObject.activeInHierarchy) {
                        Crab.gameObject.SetActive(true);
                    }
                    Crab.Play();
                }
                else if (Crab.gameObject.activeInHierarchy) {
                    Crab.Stop();
                    Crab.gameObject.SetActive(false);
                }
            }
            else {
                // Without an animator, each tap only logs this error.
                Debug.LogError("Animator field hasn't been set!");
            }
        }
    }
}
