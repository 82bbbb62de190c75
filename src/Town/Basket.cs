/*
 * Stabilize sets the basket's world rotation to identity, so it stands upright whatever its
 * parent's rotation.
 */
namespace Town {
    using UnityEngine;

    public class Basket : MonoBehaviour {
        // Cache
        private Transform m_Transform;

        private Transform Transform => m_Transform ?? (m_Transform = GetComponent<Transform>());

        public void Stabilize() {
            Transform.rotation = Quaternion.identity;
        }
    }
}
