/*
 * Once Spin has been called, this turns the wire about its local z axis at 100 degrees per second
 * until the object is disabled. The spinning flag is kept across a disable, so enabling the object
 * again restarts the endless coroutine.
 */
using System.Collections;
using UnityEngine;

namespace Town
{
    public class RobotHeadAntenna : MonoBehaviour
    {
        [SerializeField] private Transform m_Wire;

        private bool m_IsSpinning = false;

        private void OnEnable()
        {
            if (m_IsSpinning) {
                StartCoroutine(SpinCoroutine());
            }
        }

        private void OnDisable()
        {
            StopAllCoroutines();
        }

        public void Spin()
        {
            // The flag stops a second call from starting a parallel coroutine, which would double
            // the spin speed.
            if (!m_IsSpinning) {
                m_IsSpinning = true;

                StartCoroutine(SpinCoroutine());
            }
        }

        private IEnumerator SpinCoroutine()
        {
            var speed = 100.0f;

            while (true) {
                m_Wire.Rotate(0.0f, 0.0f, Time.deltaTime * speed);

                yield return null;
            }
        }
    }
}
