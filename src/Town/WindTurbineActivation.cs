/*
 * Placement starts the child WindTurbine and each tap boosts its speed; the turbine is looked up
 * once and then cached. Both calls skip when no turbine child exists.
 */
namespace Town {
    using SagoCore.Tilemaps;
    using UnityEngine;

    public class WindTurbineActivation : MonoBehaviour, ITileActivation {
        // Caches
        private WindTurbine m_WindTurbine;

        private WindTurbine WindTurbine => m_WindTurbine ?? (m_WindTurbine = GetComponentInChildren<WindTurbine>());

        public void PlacedActivation(Tile tile) {
            if (WindTurbine) WindTurbine.Play();
        }

        public void TappedActivation(Tile tile) {
            if (WindTurbine) WindTurbine.BoostSpeed();
        }

        public void Deactivate(Tile tile) {}
    }
}
