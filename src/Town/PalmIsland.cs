/*
 * Waves a set of palm transforms with a random sound when Play is called, and lengthens the wave
 * while Play keeps being called. WaveSequence starts one Wave coroutine per palm through the
 * CoroutineHelper, keyed by the palm's name and alternating direction, then waits for each by that
 * name before clearing m_IsWaving. m_KeepWaving is the shared per-palm flag: Wave sets it on entry
 * and clears it before each swing, and Play sets it again while a wave runs, so a Play during a
 * swing earns one more swing.
 */
using System.Collections;
using System.Collections.Generic;
using SagoAudio;
using SagoUtils;
using Town.Utils;
using UnityEngine;

namespace Town
{
    public class PalmIsland : MonoBehaviour
    {
        [SerializeField] private Transform[] m_PalmTransforms;
        [SerializeField] public List<AudioClip> PalmSounds;
        
        private bool m_IsWaving;
        /// <summary>
        /// One flag per palm; Add throws if m_PalmTransforms lists the same transform twice.
        /// </summary>
        private Dictionary<Transform, bool> m_KeepWaving;
        private CoroutineHelper m_CoroutineHelper;
        private CoroutineHelper CoroutineHelper => m_CoroutineHelper ??= new CoroutineHelper(this);

        private void Awake()
        {
            m_KeepWaving = new Dictionary<Transform, bool>();
            foreach (var palmTransform in m_PalmTransforms)
            {
                m_KeepWaving.Add(palmTransform, false);
            }
        }

        private void OnDisable()
        {
            CoroutineHelper.StopAllCoroutines();
            StopAllCoroutines();
            // Palms snap to identity rotation here, not to the rotation Wave captured, and
            // m_IsWaving is cleared so the next Play starts a fresh sequence.
            m_IsWaving = false;
            foreach (var palmTransform in m_PalmTransforms)
            {
                palmTransform.localRotation = Quaternion.identity;
            }
        }

        public void Play()
        {
            if (!m_IsWaving)
            {
                StartCoroutine(WaveSequence());
            }
            else
            {
                foreach (var palmTransform in m_PalmTransforms)
                {
                    m_KeepWaving[palmTransform] = true;
                }
            }
        }

        private IEnumerator WaveSequence()
        {
            // Needs at least one clip: the int Random.Range excludes Count, so an empty list gives
            // index 0, which is out of range.
            AudioManager.Instance.Play(PalmSounds[Random.Range(0, PalmSounds.Count)]);
            m_IsWaving = true;
            var duration = 0.15f;
            // Starts false, so the first palm gets -1, the second +1 and so on, and neighbouring
            // palms swing opposite ways.
            var waveDirection = false;
            foreach (var palmTransform in m_PalmTransforms)
            {
                CoroutineHelper.StartCoroutine(palmTransform.name, Wave(palmTransform, duration, waveDirection ? 1 : -1));
                waveDirection = !waveDirection;
            }

            foreach (var palmTransform in m_PalmTransforms)
            {
                yield return CoroutineHelper.WaitForCoroutine(palmTransform.name);
            }
            
            m_IsWaving = false;
        }
        
        private IEnumerator Wave(Transform transformToWave, float duration, float waveDirection)
        {
            var startRotation = transformToWave.localRotation;
            m_KeepWaving[transformToWave] = true;
            yield return StartCoroutine(TransformAnimationUtil.Rotate2D(transformToWave, duration, -10 * waveDirection, CalterelEasing.Sine.EaseInOut));
            // The flag is true on entry, so at least one swing runs; with no further Play the
            // steps are -10, +20, -20, +10 times the direction at 0.15 s each, 0.6 s in all.
            while (m_KeepWaving[transformToWave])
            {
                m_KeepWaving[transformToWave] = false;
                yield return StartCoroutine(TransformAnimationUtil.Rotate2D(transformToWave, duration, 20 * waveDirection, CalterelEasing.Sine.EaseInOut));
                yield return StartCoroutine(TransformAnimationUtil.Rotate2D(transformToWave, duration, -20 * waveDirection, CalterelEasing.Sine.EaseInOut));   
            }
            
            yield return StartCoroutine(TransformAnimationUtil.Rotate2D(transformToWave, duration, 10 * waveDirection, CalterelEasing.Sine.EaseInOut));
            transformToWave.localRotation = startRotation;
        }
    }
}
