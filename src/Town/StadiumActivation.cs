/*
 * Tapping the tile plays the child StadiumBall, which is looked up once and then cached. Placement
 * and deactivation do nothing.
 */
namespace Town {
    using SagoCore;
    using SagoCore.Tilemaps;
    using UnityEngine;

    public class StadiumActivation : MonoBehaviour, ITileActivation {
        // Caches
        private StadiumBall m_StadiumBall;

        private StadiumBall StadiumBall => m_StadiumBall ?? (m_StadiumBall = GetComponentInChildren<StadiumBall>());

        public void PlacedActivation(Tile tile) {}

        public void TappedActivation(Tile tile) {
            StadiumBall.Play();
        }

        public void Deactivate(Tile tile) {}
    }
}
