/*
 * Bobs and rocks a carousel horse at a speed that taps raise and that then decays to rest;
 * separately, it starts the light animation. MoveUpAndDown adds speed and starts a single named
 * loop on the coroutine helper. The loop eases the speed toward m_TargetSpeed and ends once the
 * two are close. Stop and OnDisable zero the state, and OnDisable also returns the horse to the
 * height captured in Awake.
 */
using UnityEngine;
using System.Collections;
using CalterelMesh;
using Town.Utils;
using SagoUtils;

namespace Town
{
    public class Carousel : MonoBehaviour
    {
        Transform m_HorseTransform;
        Transform HorseTransform { get { return m_HorseTransform = m_HorseTransform ?? transform.Find("Horse"); } }

        MeshAnimator m_MeshAnimator;
        MeshAnimator MeshAnimator { get { return m_MeshAnimator = m_MeshAnimator ?? GetComponentInChildren<MeshAnimator>(); } }

        CoroutineHelper m_CoroutineHelper;
        CoroutineHelper CoroutineHelper { get { return m_CoroutineHelper = m_CoroutineHelper ?? new CoroutineHelper(this); } }

        float m_Speed;
        /// <summary>
        /// Never assigned here, so it stays 0 and every run of the loop decays to a stop.
        /// </summary>
        float m_TargetSpeed;
        float m_HorseWave;
        float m_HorseStartY;
        float m_MovementAmount = 0.05f;

        void Awake ()
        {
            m_HorseStartY = HorseTransform.localPosition.y;
        }

        void OnDisable()
        {
            Stop();

            Vector3 temp = HorseTransform.localPosition;
            temp.y = m_HorseStartY;
            HorseTransform.localPosition = temp;
            HorseTransform.localRotation = Quaternion.identity;
        }

        public void PlayLights()
        {
            MeshAnimator.Play();
        }

        public void Stop()
        {
            m_Speed = 0;
            m_HorseWave = 0;
            StopAllCoroutines();
            CoroutineHelper.StopAllCoroutines();
        }

        public void MoveUpAndDown()
        {
            // Each tap adds 10, clamped to 20, so two taps reach the maximum.
            m_Speed += 10;
            m_Speed = Mathf.Clamp(m_Speed, 0, 20);

            if(!CoroutineHelper.IsRunningCoroutine("MoveUpAndDown"))
            {
                CoroutineHelper.StartCoroutine("MoveUpAndDown", MoveUpAndDownCoroutine());
            }
        }

        IEnumerator MoveUpAndDownCoroutine()
        {
            float epsilon = 0.1f;

            while(true)
            {
                float speedDelta = Mathf.Abs(m_Speed - m_TargetSpeed);

                if(speedDelta > epsilon)
                {
                    // Moves 1% of the gap per frame: from 20 toward 0 it takes about 527 frames to
                    // fall within 0.1 and end the loop.
                    m_Speed = Mathf.Lerp(m_Speed, m_TargetSpeed, 0.01f);
                }
                else
                {
                    break;
                }

                // Only the wave is scaled; the start height is added after, so the horse bobs
                // around its resting height.
                float y = Mathf.Sin(m_HorseWave) * m_MovementAmount;
                y += m_HorseStartY;

                Vector3 position = HorseTransform.localPosition;
                position.y = y;
                HorseTransform.localPosition = position;

                Vector3 rotation = HorseTransform.localRotation.eulerAngles;
                // The tilt uses half the wave's frequency and swings up to 10 degrees either way.
                rotation.z = Mathf.Sin(m_HorseWave * 0.5f) * 10;
                HorseTransform.localRotation = Quaternion.Euler(rotation);

                // Speed is in radians of wave per second.
                m_HorseWave += Time.deltaTime * m_Speed;
                m_HorseWave = m_HorseWave > 2 * Mathf.PI ? 2 * Mathf.PI - m_HorseWave : m_HorseWave;

                yield return null;
            }
        }
    }
}
