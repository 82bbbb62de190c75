/*
 * Component holding a serialized Layer value and a cached Transform for this object; its Start and
 * Update do nothing.
 */
using UnityEngine;

namespace Town
{
    public class Mountain : MonoBehaviour
    {
        private Transform m_Transform;
        [SerializeField]
        public float Layer;

        public Transform Transform
        {
            get
            {
                m_Transform = m_Transform ?? GetComponent<Transform>();
                return m_Transform;
            }
        }
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
