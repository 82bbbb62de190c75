/*
 * Keeps a reference to WaveParent and, on first access, gathers the Wave components under it into
 * a cached list. Start and Update have no body.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Town
{
    public class WaveManager : MonoBehaviour
    {
        private Transform m_Transform;
        public Transform Transform
        {
            get
            {
                this.m_Transform = this.m_Transform ?? this.GetComponent<Transform>();
                return this.m_Transform;
            }
        }

        [SerializeField]
        public Transform WaveParent;

        private List<Wave> m_Waves;
        private List<Wave> Waves
        {
            get
            {
                // WaveParent must be assigned before the first read.
                this.m_Waves = this.m_Waves ?? new List<Wave>(
                    this.WaveParent.GetComponentsInChildren<Wave>());
                return this.m_Waves;
            }
        }

        private void Start()
        {
        }

        private void Update()
        {
        }
    }
}
