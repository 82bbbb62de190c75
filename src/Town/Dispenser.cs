/*
 * Spawns a tile of BaseType at DispensableSpawnPoint after DispenseDelay, holds it as the single
 * active dispensable and lets the player drag it out. Dispense starts a delayed coroutine that
 * builds the tile through TileFactory, parents it to the dispenser and announces it. The owner
 * must call UpdateDispenser every frame: while a grabber is set, the tile follows the touch,
 * otherwise it springs back to the dispenser. OnGrab and OnRelease match Grabber's event
 * signatures and set or clear the grabber. Once the tile is PullDistance away, the slot is cleared
 * and OnRemoved fires.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SagoCore.Resources;
using SagoTouch;
using Touch = SagoTouch.Touch;

namespace Town
{
    public class Dispenser : MonoBehaviour
    {
        [SerializeField] public TileBaseType BaseType;
        [SerializeField] public Transform DispensableSpawnPoint;
        [SerializeField, Range(0, 10f)] public float DispenseDelay;
        [SerializeField, Range(0, 2f)] public float PullDistance;

        public event System.Action<Dispenser, IDispensable> OnDispensed;
        public event System.Action<Dispenser, IDispensable> OnRemoved;

        private Transform m_Transform = null;
        public Transform Transform
        {
            get
            {
                m_Transform = m_Transform ?? GetComponent<Transform>();
                return m_Transform;
            }
        }

        /// <summary>
        /// Stays true from a dispense until the tile is pulled away, which is the only place
        /// ActiveDispensable is cleared.
        /// </summary>
        public bool IsOccupied
        {
            get
            {
                return ActiveDispensable != null;
            }
        }

        private Mover m_Mover = null;
        public Mover Mover
        {
            get
            {
                m_Mover = m_Mover ?? GetComponent<Mover>();
                return m_Mover;
            }
        }


        private TileFactory m_TileFactory = null;
        /// <summary>
        /// Must be assigned before a dispense delay elapses, because DispenseAfterSeconds calls it
        /// directly.
        /// </summary>
        public TileFactory TileFactory { get; set; }

        private TileTypeCollection m_TileTypeCollection = null;
        public TileTypeCollection TileTypeCollection
        {
            get
            {
                m_TileTypeCollection = m_TileTypeCollection ?? GetComponent<TileTypeCollection>();
                return m_TileTypeCollection;
            }
        }

        private Camera m_Camera = null;

        private IDispensable ActiveDispensable { get; set; }


        private List<IDispensable> m_Dispensables = null;

        private Grabber Grabber { get; set; }

        private bool IsGrabbed
        {
            get { return Grabber != null; }
        }


        public void UpdateDispenser()
        {
            UpdateActiveDispensablePosition();
        }

        public void Dispense()
        {
            // Each call starts its own coroutine, so two calls before the delay ends create two
            // tiles, and the later one becomes ActiveDispensable.
            StartCoroutine(DispenseAfterSeconds(DispenseDelay));
        }

        public void IncreaseSupplyCount()
        {

        }

        public void OnGrab(Grabber grabber, Touch touch)
        {
            Grabber = grabber;
        }

        public void OnRelease(Grabber grabber, Touch touch)
        {
            Grabber = null;
        }

        private void DispenseImmediately(IDispensable dispensable)
        {
            ActiveDispensable = dispensable;
            // Listeners on this dispenser hear first, then the dispensable raises its own
            // OnDispensed.
            OnDispensed?.Invoke(this, ActiveDispensable);
            ActiveDispensable.DispensedFrom(this);
        }

        private IEnumerator DispenseAfterSeconds(float time)
        {
            yield return new WaitForSeconds(time);
            Tile tile = TileFactory.CreateTile(BaseType);
            // Position is set before parenting; assigning Transform.parent keeps world position,
            // so the tile stays at the spawn point.
            tile.GetComponent<Transform>().position = DispensableSpawnPoint.position;
            tile.GetComponent<Transform>().parent = Transform;
            DispenseImmediately(tile.GetComponent<IDispensable>());
        }

        private void UpdateActiveDispensablePosition()
        {
            if (IsOccupied)
            {
                // While grabbed, the tile is dragged toward the touch and tested against
                // PullDistance on every update.
                if (IsGrabbed)
                {
                    Mover.MoveTowards(ActiveDispensable.Movable, Grabber.TouchPosition);
                    CheckRange();
                }
                else
                {
                    Mover.SpringTowards(ActiveDispensable.Movable, Transform.position);
                }
            }
        }

        private void CheckRange()
        {
            // Vector2.Distance ignores z. Example: dispenser at (0, 0), tile at (0.6, 0.8),
            // PullDistance 1 gives distance 1, so the tile is pulled away.
            float distance = Vector2.Distance(Transform.position, ActiveDispensable.Movable.Position);
            if (distance >= PullDistance)
            {
                PulledDispensableAway();
            }
        }

        private void PulledDispensableAway()
        {
            OnRemoved?.Invoke(this, ActiveDispensable);
            ActiveDispensable.PulledFrom(this);
            // The grabber is cleared too, so later UpdateDispenser calls stop steering the tile
            // even if the touch continues.
            ActiveDispensable = null;
            Grabber = null;
        }
    }
}
