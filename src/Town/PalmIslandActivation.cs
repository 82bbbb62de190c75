/*
 * Plays the child PalmIsland on every tap, finding it among the children on first use and caching
 * it after that.
 */
using UnityEngine;

namespace Town
{
    public class PalmIslandActivation : MonoBehaviour, ITileActivation
    {
        private PalmIsland m_PalmIsland;

        private PalmIsland PalmIsland
        {
            get { return m_PalmIsland ?? (m_PalmIsland = this.GetComponentInChildren<PalmIsland>()); }
        }


        public void PlacedActivation(Tile tile)
        {
        }

        public void TappedActivation(Tile tile)
        {
            this.PalmIsland.Play();
        }

        public void Deactivate(Tile tile)
        {
        }
    }
}
