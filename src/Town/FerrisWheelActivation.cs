/*
 * Turns on the child FerrisWheel's lights and spins it when the tile is placed, then spins it
 * again on each tap.
 */
using UnityEngine;

namespace Town
{
    public class FerrisWheelActivation : MonoBehaviour, ITileActivation
    {
        private FerrisWheel m_FerrisWheel;

        private FerrisWheel FerrisWheel
        {
            // Cached once found; the checks below skip the calls when no FerrisWheel child exists.
            get { return m_FerrisWheel ?? (m_FerrisWheel = this.GetComponentInChildren<FerrisWheel>()); }
        }


        public void PlacedActivation(Tile tile)
        {
            if (this.FerrisWheel)
            {
                this.FerrisWheel.PlayLights();
                this.FerrisWheel.Spin();
            }
        }

        public void TappedActivation(Tile tile)
        {
            if (this.FerrisWheel)
            {
                this.FerrisWheel.Spin();
            }
        }

        public void Deactivate(Tile tile)
        {
        }
    }
}
