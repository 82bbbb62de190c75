/*
 * Empty component that only hosts coroutines other objects start on it, and caches its Transform.
 */
using UnityEngine;

namespace Town
{
    public class CoroutineRunner : MonoBehaviour {

        private Transform m_Transform = null;
        public Transform Transform
        {
            get
            {
                m_Transform = m_Transform ?? GetComponentInChildren<Transform>();
                return m_Transform;
            }
        }

    }
}
