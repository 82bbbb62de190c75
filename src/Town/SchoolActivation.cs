/*
 * Tapping the tile rings the child Bell, which is looked up once and then cached. Placement and
 * deactivation do nothing.
 */
namespace Town {
    using SagoCore.Tilemaps;
    using UnityEngine;

    public class SchoolActivation : MonoBehaviour, ITileActivation {
        // Cached
        private Bell m_Bell;

        private Bell Bell => m_Bell ?? (m_Bell = GetComponentInChildren<Bell>());

        public void PlacedActivation(Tile tile) {}

        public void TappedActivation(Tile tile) {
            Bell.Play();
        }

        public void Deactivate(Tile tile) {}
    }
}
