using System.Collections.Generic;
using SagoCore.Resources;
using UnityEngine;

namespace Town
{
    [System.Serializable]
    public class TileRarity
    {
        [SerializeField]
        public List<ResourceReference> Tiles;

        [SerializeField]
        public int UnlockNextRarityCount;

        public int SupplyCount { get; set; }
        private int LastIndex { get; set; }

        /// <summary>
        /// Picks a random tile that differs from the previous pick, and counts the pick toward tier
        /// rotation.
        /// </summary>
        public ResourceReference GetTile()
        {
            // An empty tier (such as the super tier before any super tile is added) gives null,
            // which the payload callers skip.
            if (this.Tiles.Count == 0)
            {
                return null;
            }
            // A single tile is returned without changing SupplyCount, so such a tier never
            // triggers rotation.
            if (this.Tiles.Count == 1)
            {
                return this.Tiles[0];
            }
            else
            {
                var index = -1;
                // LastIndex starts at 0, so the first pick from a list of several tiles is never
                // index 0.
                while (index < 0 || index == this.LastIndex)
                {
                    index = Random.Range(0, this.Tiles.Count);
                }
                this.LastIndex = index;
                this.SupplyCount++;
                return this.Tiles[index];
            }
        }
    }
}
