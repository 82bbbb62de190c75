/*
 * Animates a crab with two endless loops: one briefly swaps its mesh to a blink or pinch pose at
 * random intervals, and the other rocks it about z using Perlin noise. Play starts the loops once
 * and sets m_IsAnimating, which OnEnable uses to resume them after a disable; Stop clears it.
 */
using UnityEngine;
using System.Collections;

namespace Town
{
    public class Crab : MonoBehaviour
    {
        Transform m_Transform;
        Transform Transform { get { return m_Transform = m_Transform ?? GetComponent<Transform>(); } }

        MeshFilter m_MeshFilter;
        MeshFilter MeshFilter { get { return m_MeshFilter = m_MeshFilter ?? GetComponent<MeshFilter>(); } }

        bool m_IsAnimating;

        float m_StartZ;
        float m_Wave;
        float m_Speed;
        float m_Amount;

        [SerializeField]
        Mesh m_Normal;
        [SerializeField]
        Mesh m_Blink;
        [SerializeField]
        Mesh m_Pinch;

        void Awake()
        {
            // A random phase in [0, 4π) gives each crab its own starting point along the noise.
            m_Wave = Mathf.PI * UnityEngine.Random.Range(0.0f, 4.0f);
            m_Speed = 2.5f;

            UpdateRotation();
        }

        void OnEnable()
        {
            if(m_IsAnimating)
            {
                StartCoroutine(UpdateMesh());
                StartCoroutine(UpdateTransform());
            }
        }

        void OnDisable()
        {
            StopAllCoroutines();
        }

        public void Play()
        {
            if(!m_IsAnimating)
            {
                m_IsAnimating = true;
                StartCoroutine(UpdateMesh());
                StartCoroutine(UpdateTransform());
            }
        }

        public void Stop()
        {
            StopAllCoroutines();
            m_IsAnimating = false;
        }

        IEnumerator UpdateMesh()
        {
            while(true)
            {
                float waitTime = UnityEngine.Random.Range(0.5f, 2.0f);
                yield return new WaitForSeconds(waitTime);

                // Even odds between the blink and pinch meshes, each shown for 0.1 s.
                MeshFilter.mesh = UnityEngine.Random.value > 0.5f ? m_Blink : m_Pinch;

                yield return new WaitForSeconds(0.1f);

                MeshFilter.mesh = m_Normal;
            }
        }

        IEnumerator UpdateTransform()
        {
            while(true)
            {
                UpdateRotation();

                // With m_Speed at 2.5, the noise input advances 3.75 per second.
                m_Wave += Time.deltaTime * m_Speed * 1.5f;
                m_Wave = m_Wave > 4 * Mathf.PI ? 4 * Mathf.PI - m_Wave : m_Wave;

                yield return null;
            }
        }

        void UpdateRotation()
        {
            float amount = 5;
            // Perlin noise returns roughly 0 to 1, so the tilt stays near 0 to 5 degrees and only
            // the z angle changes.
            float z = amount * Mathf.PerlinNoise(m_Wave, 0);

            Vector3 euler = Transform.localRotation.eulerAngles;
            euler.z = z;
            Transform.localRotation = Quaternion.Euler(euler);
        }
    }
}
