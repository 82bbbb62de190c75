/*
 * Sways a transform around its starting z angle, with a random phase, speed and amplitude for each
 * instance, and updates it every frame once Play has started it. m_IsSwaying lets OnEnable restart
 * the sway that OnDisable stopped, until Stop clears it.
 */
using System.Collections;
using UnityEngine;

namespace Town
{
    public class PartyBalloonIdle : MonoBehaviour
    {
        private Transform m_Transform;
        
        private bool m_IsSwaying;
        private float m_StartZ;
        private float m_Wave;
        private float m_Speed;
        private float m_Amount;
        
        private Transform Transform => m_Transform ??= GetComponent<Transform>();

        private void Awake()
        {
            m_StartZ = Transform.localRotation.eulerAngles.z;
            // Phase of 0 to 4π radians; the sway advances 1 to 2 radians per second and reaches 3
            // to 4 degrees either side of m_StartZ.
            m_Wave = Mathf.PI * Random.Range(0f, 4f);
            m_Speed = Random.Range(1f, 2f);
            m_Amount = Random.Range(3f, 4f);
            // Applies the first pose at once, so instances start at different angles.
            UpdateRotation();
        }
        
        private void OnDisable()
        {
            StopAllCoroutines();
        }

        private void OnEnable()
        {
            if (m_IsSwaying)
            {
                StartCoroutine(Sway());
            }
        }
        
        public void Play()
        {
            if (!m_IsSwaying)
            {
                StartCoroutine(Sway());
            }
        }

        public void Stop()
        {
            StopAllCoroutines();
            m_IsSwaying = false;
        }

        private IEnumerator Sway()
        {
            m_IsSwaying = true;
            while (true)
            {
                UpdateRotation();
                yield return null;
            }
        }

        private void UpdateRotation()
        {
            var localRotation = Transform.localRotation.eulerAngles;
            // For example, m_Amount 3.5 with m_Wave at π/2 gives m_StartZ + 3.5 degrees.
            localRotation.z = m_StartZ + Mathf.Sin(m_Wave) * m_Amount;
            Transform.localRotation = Quaternion.Euler(localRotation);
            m_Wave += Time.deltaTime * m_Speed;
            // Keeps the phase bounded past 4π; at 4π + 0.1 it becomes 0.1, two whole sine periods
            // back, so the angle does not jump.
            m_Wave = m_Wave > Mathf.PI * 4 ? m_Wave - Mathf.PI * 4 : m_Wave;
        }
    }
}
