/*
 * Spins a Ferris wheel at a speed that each tap raises and that then slows to rest, stabilizing
 * its baskets every frame; separately, it plays the light animation. Spin adds speed and starts a
 * single named loop on the coroutine helper. Stop, which also runs on disable, zeroes the speed
 * and ends the loop.
 */
using UnityEngine;
using System.Collections;
using CalterelMesh;
using Town.Utils;
using SagoDebug;
using SagoUtils;

namespace Town
{
    public class FerrisWheel : MonoBehaviour
    {
        Transform m_WheelTransform;
        Transform WheelTransform { get { return m_WheelTransform = m_WheelTransform ?? transform.Find("Wheel"); } }

        Basket[] m_Baskets;
        /// <summary>
        /// Collected from under the wheel on first use, so baskets added later are not included.
        /// </summary>
        Basket[] Baskets { get { return m_Baskets = m_Baskets ?? WheelTransform.GetComponentsInChildren<Basket>(); } }

        float m_Speed;
        float m_TargetSpeed;

        MeshAnimator m_MeshAnimator;
        MeshAnimator MeshAnimator { get { return m_MeshAnimator = m_MeshAnimator ?? GetComponentInChildren<MeshAnimator>(); } }

        CoroutineHelper m_CoroutineHelper;
        CoroutineHelper CoroutineHelper { get { return m_CoroutineHelper = m_CoroutineHelper ?? new CoroutineHelper(this); } }

        void OnDisable()
        {
            Stop();
        }

        public void PlayLights()
        {
            MeshAnimator.Play();
        }

        public void Stop()
        {
            m_Speed = 0;
            StopAllCoroutines();
            CoroutineHelper.StopAllCoroutines();
        }

        public void Spin()
        {
            // There is no cap: each tap adds 100 degrees per second.
            m_Speed += 100;

            if(!CoroutineHelper.IsRunningCoroutine("Spin"))
            {
                CoroutineHelper.StartCoroutine("Spin", SpinCoroutine());
            }
        }

        IEnumerator SpinCoroutine()
        {
            float epsilon = 0.1f;

            while(true)
            {
                float speedDelta = Mathf.Abs(m_Speed - m_TargetSpeed);

                if(speedDelta > epsilon)
                {
                    // m_TargetSpeed is never set here, so speed falls 2.5% per frame toward 0;
                    // from 100 it takes about 273 frames to drop within 0.1.
                    m_Speed = Mathf.Lerp(m_Speed, m_TargetSpeed, 0.025f);
                }
                else
                {
                    break;
                }

                WheelTransform.Rotate(0, 0, -m_Speed * Time.deltaTime);

                // Runs after the turn each frame, so every basket corrects against the wheel's new
                // angle.
                foreach(Basket basket in Baskets)
                {
                    basket.Stabilize();
                }

                yield return null;
            }
        }
    }
}
