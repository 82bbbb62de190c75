/*
 * Exposes its own Transform, fetched on first access and then cached; it has no other behaviour.
 */
using SagoTouch;
using SagoUtils;
using UnityEngine;

namespace Town
{
    public class Cloud : MonoBehaviour
    {
        Transform m_Transform;
        public Transform Transform
        {
            get
            {
                m_Transform = m_Transform ?? GetComponent<Transform>();
                return m_Transform;
            }
        }

        void Start() { }

        void Update() { }
    }
}
