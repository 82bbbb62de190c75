/*
 * Gives each wave a random phase offset between 0 and 20 at Start. WaveController reads it to
 * stagger the wave's fade and drift.
 */
using UnityEngine;

namespace Town
{
	public class Wave : MonoBehaviour
	{
        private Transform m_Transform;
        public Transform Transform
        {
            get
            {
                this.m_Transform = this.m_Transform ?? GetComponent<Transform>();
                return this.m_Transform;
            }
        }

        public float Offset { get; private set;}

        [SerializeField]
        public MeshRenderer Renderer;

        private void Start()
        {
            this.Offset = Random.Range(0f, 20f);
        }
    }
}
