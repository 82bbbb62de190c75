/*
 * Hands out tile resources from ordered rarity tiers. Picks come from the first tier until a
 * tier's SupplyCount reaches its unlock count, and then one pick comes from the tier at
 * CurrentRarity. AddSuper appends tiles to the last tier.
 */
using System.Collections.Generic;
using SagoCore.Resources;
using UnityEngine;

namespace Town
{
    public class TileTypeCollection : MonoBehaviour
    {
        [SerializeField]
        public List<TileRarity> TileRarities;
        private Dictionary<List<ResourceReference>, int> m_LastIndex;

        public TileFactory TileFactory { get; set; }

        private int CurrentRarity { get; set; }

        public ResourceReference Next()
        {
            // Get a tile resource.
            var rarity = this.TileRarities[0];
            if (rarity.UnlockNextRarityCount > 0)
            {
                // Example: tier 0 has an unlock count of 3. After three counted picks its
                // SupplyCount resets, and this pick comes from the tier at CurrentRarity.
                // CurrentRarity advances, wrapping back to 0, only when the tier that ran out is
                // the current one.
                while (rarity.SupplyCount >= rarity.UnlockNextRarityCount)
                {
                    rarity.SupplyCount = 0;
                    if (rarity == this.TileRarities[this.CurrentRarity])
                    {
                        this.CurrentRarity++;
                    }
                    if (this.CurrentRarity >= this.TileRarities.Count)
                    {
                        this.CurrentRarity = 0;
                    }
                    rarity = this.TileRarities[this.CurrentRarity];
                }
            }

            return rarity.GetTile();
        }

        public void AddSuper(ResourceReference superRef)
        {
            this.TileRarities[this.TileRarities.Count -1].Tiles.Add(superRef);
        }
    }
}
