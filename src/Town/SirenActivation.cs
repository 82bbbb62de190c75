/*
 * Tapping the tile plays the child Siren, which is looked up once and then cached. Placement and
 * deactivation do nothing.
 */
namespace Town {
    using SagoCore.Tilemaps;
    using UnityEngine;

    public class SirenActivation : MonoBehaviour, ITileActivation {
        // Caches
        private Siren m_Siren;

        private Siren Siren => m_Siren ?? (m_Siren = GetComponentInChildren<Siren>());

        public void PlacedActivation(Tile tile) {}

        public void TappedActivation(Tile tile) {
            Siren.Play();
        }

        public void Deactivate(Tile tile) {}
    }
}
