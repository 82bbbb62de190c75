/*
 * Placement starts the child VolcanoSmoke if one exists; it is looked up once and then cached.
 * Taps and deactivation do nothing.
 */
namespace Town {
    using SagoCore.Tilemaps;
    using UnityEngine;

    public class VolcanoSmokeActivation : MonoBehaviour, ITileActivation {
        // Caches
        private VolcanoSmoke m_VolcanoSmoke;

        private VolcanoSmoke VolcanoSmoke => m_VolcanoSmoke ?? (m_VolcanoSmoke = GetComponentInChildren<VolcanoSmoke>());

        public void PlacedActivation(Tile tile) {
            if (VolcanoSmoke) VolcanoSmoke.Play();
        }

        public void TappedActivation(Tile tile) {}

        public void Deactivate(Tile tile) {}
    }
}
