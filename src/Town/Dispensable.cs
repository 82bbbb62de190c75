/*
 * Turns dispenser notifications into events. A Dispenser calls DispensedFrom when it hands this
 * object out and PulledFrom when the object is dragged out of range. Each call raises the matching
 * event with this object and that dispenser. The Transform, Grabber and IMovable lookups are
 * cached on first access.
 */
using UnityEngine;

namespace Town
{
    public class Dispensable : MonoBehaviour, IDispensable
    {

        public event System.Action<IDispensable, Dispenser> OnDispensed;
        public event System.Action<IDispensable, Dispenser> OnPulled;

        private Transform m_Transform = null;
        public Transform Transform
        {
            get
            {
                m_Transform = m_Transform ?? GetComponent<Transform>();
                return m_Transform;
            }
        }

        private Grabber m_Grabber = null;
        public Grabber Grabber
        {
            get
            {
                m_Grabber = m_Grabber ?? GetComponent<Grabber>();
                return m_Grabber;
            }
        }

        private IMovable m_Movable = null;
        public IMovable Movable
        {
            get
            {
                m_Movable = m_Movable ?? GetComponent<IMovable>();
                return m_Movable;
            }
        }

        public void DispensedFrom(Dispenser dispenser)
        {
            OnDispensed?.Invoke(this, dispenser);
        }

        public void PulledFrom(Dispenser dispenser)
        {
            OnPulled?.Invoke(this, dispenser);
        }

        /// <summary>
        /// Explicit interface implementation that satisfies IDispensable by returning this
        /// MonoBehaviour's own gameObject.
        /// </summary>
        GameObject IDispensable.gameObject
        {
            get
            {
                return gameObject;
            }
        }
    }

}
