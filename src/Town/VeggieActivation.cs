/*
 * Placement and each tap grow one random veggie whose IsGrown is false. Once none remain, they
 * explode one random explodable veggie, passing ResetVeggies as the callback. ResetVeggies clears
 * all three flags only when every veggie reports IsReadyForReset, and OnEnable tries the same
 * reset.
 */
namespace Town {
    using System.Linq;
    using SagoCore.Tilemaps;
    using UnityEngine;

    public class VeggieActivation : MonoBehaviour, ITileActivation {
        [SerializeField] private float m_TappedBounceStrength;
        private Veggie[] m_Veggies;
        private Bouncer m_Bouncer;

        private Veggie[] Veggies => m_Veggies ?? (m_Veggies = GetComponentsInChildren<Veggie>());

        private Bouncer Bouncer => m_Bouncer ?? (m_Bouncer = GetComponent<Bouncer>());

        private void Awake() {
        }

        private void OnEnable() {
            ResetVeggies();
        }

        public void PlacedActivation(Tile tile) {
            TappedActivation(tile);
        }

        public void TappedActivation(Tile tile) {
            // The filter keeps veggies whose IsGrown is false.
            var grownVeggies = Veggies.Where(f => f.IsGrown == false).ToArray();
            var randomIndex = Random.Range(0, grownVeggies.Length);
            // The length check matters because Random.Range(0, 0) returns 0, which would index an
            // empty array.
            var grownVeggie = grownVeggies.Length > 0 ? grownVeggies[randomIndex] : null;

            if (grownVeggie) { grownVeggie.Grow(); }
            else {
                var explodableVeggies = Veggies.Where(f => f.IsExplodable).ToArray();
                var explodableIndex = Random.Range(0, explodableVeggies.Length);
                var explodableVeggie = explodableVeggies.Length > 0 ? explodableVeggies[explodableIndex] : null;

                // If nothing is ungrown and nothing is explodable, the tap has no effect.
                if (explodableVeggie) { explodableVeggie.Explode(ResetVeggies); }
            }
        }

        public void Deactivate(Tile tile) {}

        private void ResetVeggies() {
            // Example: with four veggies and three ready, nothing happens; with all four ready,
            // every flag clears. An empty set also passes, since 0 equals 0.
            if (Veggies.Where(f => f.IsReadyForReset).ToArray().Length == Veggies.Length) {
                foreach (var veggie in Veggies) {
                    veggie.IsGrown = false;
                    veggie.IsReadyForReset = false;
                    veggie.IsExplodable = false;
                }
            }
        }
    }
}
