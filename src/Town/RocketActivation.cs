/*
 * Keeps one rocket ready at SpawnPosition. The child Rocket serves as the template for a pool that
 * grows when exhausted, and the template itself is destroyed. A tap launches the current rocket
 * only if Launch returns true, moves it to the scene root and spawns a replacement.
 */
namespace Town {
    using SagoCore;
    using SagoCore.Tilemaps;
    using SagoUtils;
    using UnityEngine;

    public class RocketActivation : MonoBehaviour, ITileActivation {
        [SerializeField] public Transform SpawnPosition;

        // Cached
        private PartyBalloonIdle[] m_PartyBalloonIdle;
        private Vector3 m_SpawnPosition;
        private Rocket m_CurrentRocket;

        private GameObjectPool RocketPool { get; set; }

        public void PlacedActivation(Tile tile) {}

        public void TappedActivation(Tile tile) {
            // A tap does nothing if Launch returns false or no rocket is held.
            if (m_CurrentRocket != null && m_CurrentRocket.Launch()) {
                // Reparenting to the root means the launched rocket no longer follows this tile's
                // transform.
                m_CurrentRocket.transform.parent = transform.root;
                m_CurrentRocket = SpawnRocket();
                if (m_CurrentRocket) {
                    m_CurrentRocket.Hide();
                    m_CurrentRocket.Show(true, 1f);
                }
            }
        }

        public void Deactivate(Tile tile) {}

        private void Awake() {
            var rocketPrefab = GetComponentInChildren<Rocket>().gameObject;

            m_SpawnPosition = rocketPrefab.transform.localPosition;

            // The pool starts with one instance, and Grow lets Spawn create more while earlier
            // rockets are still out.
            RocketPool = GameObjectPool.Create(rocketPrefab, 1, SpawnPosition);
            RocketPool.GetComponent<Transform>().localScale = Vector3.one;
            RocketPool.ExhaustionBehaviour = GameObjectPool.ExhaustBehaviour.Grow;
            
            // The template can go because the pool already holds its own copies.
            Destroy(rocketPrefab);

            m_CurrentRocket = SpawnRocket();
            m_CurrentRocket.Show(false, 0);
        }

        private Rocket SpawnRocket() {
            GameObject rocket = RocketPool.Spawn(SpawnPosition.position);
            // A failed spawn yields null, which TappedActivation checks before use.
            var rocketComponent = rocket ? rocket.GetComponent<Rocket>() : null;
            if (rocketComponent) {
                // The pool is assigned only when unset, so reused instances keep any pool already
                // recorded.
                rocketComponent.GameObjectPool = rocketComponent.GameObjectPool == null ? RocketPool : rocketComponent.GameObjectPool;
                rocketComponent.ResetTransform();
            }

            return rocketComponent;
        }
    }
}
