/*
 * Toggles the child TreasureChest on each tap, skipping the call when no chest child is found. The
 * chest is cached after the first successful lookup; placing and deactivating do nothing.
 */
using UnityEngine;
using SagoAudio;

namespace Town
{
    public class RainbowTreasureActivation : MonoBehaviour, ITileActivation
    {
        private TreasureChest m_TreasureChest;

        private TreasureChest TreasureChest
        {
            get { return m_TreasureChest ?? (m_TreasureChest = this.GetComponentInChildren<TreasureChest>()); }
        }


        public void PlacedActivation(Tile tile)
        {
        }

        public void TappedActivation(Tile tile)
        {
            if (this.TreasureChest)
            {
                this.TreasureChest.Toggle();
            }
        }

        public void Deactivate(Tile tile)
        {
        }
    }
}
