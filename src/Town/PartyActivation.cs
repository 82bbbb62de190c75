/*
 * Starts every idle balloon on placement and turns the child PartyBalloonFloat into a pool
 * template, then releases one floating balloon per placement or tap from the template's original
 * local position. The pool is built once, guarded by HasBalloons. TappedActivation needs the pool
 * to exist, so placement has to come before any tap.
 */
using SagoUtils;
using UnityEngine;

namespace Town
{
    public class PartyActivation : MonoBehaviour, ITileActivation
    {
        [SerializeField] private int m_PoolSize = 10;

        private PartyBalloonIdle[] m_PartyBalloonIdle;
        private Vector3 m_SpawnPosition;

        private PartyBalloonIdle[] PartyBalloonIdles
        {
            get { return m_PartyBalloonIdle ?? (m_PartyBalloonIdle = this.GetComponentsInChildren<PartyBalloonIdle>()); }
        }

        private GameObjectPool PartyBalloonFloatPool { get; set; }

        private bool HasBalloons { get; set; }


        public void PlacedActivation(Tile tile)
        {
            foreach (var partyBalloonIdle in this.PartyBalloonIdles)
            {
	            partyBalloonIdle.Play();
            }

            CreateBalloons();
            // Placement releases its first balloon through the tap path.
            TappedActivation(tile);
        }

        public void TappedActivation(Tile tile)
        {
            var worldPosition = m_SpawnPosition;
            // The spawn point is kept in this object's local space and converted to world space on
            // each tap, so it follows the tile's current transform.
            worldPosition = transform.TransformPoint(worldPosition);
            var partyBalloon = this.PartyBalloonFloatPool.Spawn(worldPosition);
            // The pool ignores exhaustion, and this check covers a Spawn that returns nothing once
            // m_PoolSize balloons (10 by default) are out.
            if (partyBalloon != null)
            {
                partyBalloon.GetComponent<PartyBalloonFloat>().Release();
                // Moved under the hierarchy root, out from under this object.
                partyBalloon.transform.parent = this.transform.root;
            }
        }

        public void Deactivate(Tile tile)
        {
        }

        private void CreateBalloons()
        {
            if (HasBalloons)
            {
                return;
            }

            var template = this.GetComponentInChildren<PartyBalloonFloat>().gameObject;
            // The template's local position is saved before the template is destroyed, and it is
            // used as the spawn point from then on.
            m_SpawnPosition = template.transform.localPosition;
            this.PartyBalloonFloatPool = GameObjectPool.Create(template, m_PoolSize, this.transform);
            this.PartyBalloonFloatPool.ExhaustionBehaviour = GameObjectPool.ExhaustBehaviour.Ignore;
            Object.Destroy(template);

            HasBalloons = true;
        }
    }
}
