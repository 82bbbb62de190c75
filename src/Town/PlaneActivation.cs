/*
 * Launches a plane from the child PlanePool on every tap; the pool is looked up among the children
 * on first use and cached.
 */
using UnityEngine;
using SagoAudio;

namespace Town
{
    public class PlaneActivation : MonoBehaviour, ITileActivation
    {
        private PlanePool m_PlanePool;

        private PlanePool PlanePool
        {
            get { return m_PlanePool ?? (m_PlanePool = this.GetComponentInChildren<PlanePool>()); }
        }

        public void PlacedActivation(Tile tile)
        {
        }

        public void TappedActivation(Tile tile)
        {
            this.PlanePool.LaunchPlane();
        }

        public void Deactivate(Tile tile)
        {
        }
    }
}
