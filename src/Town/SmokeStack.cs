/*
 * This makes one smoke stack puff. EmitSmoke squashes the stack wide, stretches it tall, emits one
 * particle from the first ParticleSystem found on it or its children, and then returns it to the
 * scale recorded in Awake. Each step takes 0.15 s. Starting a new puff stops the previous one.
 * OnEnable restores the start scale, so a puff cut short by disabling does not leave the stack
 * distorted.
 */
using System.Collections;
using UnityEngine;
using Town.Utils;

namespace Town
{
    public class SmokeStack : MonoBehaviour
    {
        private ParticleSystem m_ParticleSystem;
        private ParticleSystem ParticleSystem
        {
            get { return m_ParticleSystem ?? (m_ParticleSystem = transform.GetComponentInChildren<ParticleSystem>()); }
        }

        private Transform m_Transform;
        private Transform Transform
        {
            get { return m_Transform ?? (m_Transform = GetComponent<Transform>()); }
        }

        private Vector3 m_StartScale;

        private void OnEnable()
        {
            Transform.localScale = m_StartScale;
        }

        private void OnDisable() {
            StopAllCoroutines();
        }

        private void Awake()
        {
            m_StartScale = Transform.localScale;
        }

        public void EmitSmoke()
        {
            // Stopping first keeps two puffs from animating the scale at once. The new puff starts
            // from whatever scale the old one left behind.
            StopAllCoroutines();

            StartCoroutine(EmitCoroutine());
        }

        private IEnumerator EmitCoroutine()
        {
            // With a start scale of (1,1,1), the squish is (1.4,0.6,1) and the stretch is
            // (0.6,1.4,1). z is unchanged.
            var squishedScale = m_StartScale;
            squishedScale.x *= 1.4f;
            squishedScale.y *= 0.6f;
            var stretchedScale = m_StartScale;
            stretchedScale.x *= 0.6f;
            stretchedScale.y *= 1.4f;

            yield return StartCoroutine(TransformAnimationUtil.ScaleTo(Transform, squishedScale, 0.15f, CalterelEasing.Sine.EaseInOut));
            yield return StartCoroutine(TransformAnimationUtil.ScaleTo(Transform, stretchedScale, 0.15f, CalterelEasing.Sine.EaseInOut));

            // The particle is emitted at the height of the stretch, before the stack returns to
            // rest.
            ParticleSystem.Emit(1);

            yield return StartCoroutine(TransformAnimationUtil.ScaleTo(Transform, m_StartScale, 0.15f, CalterelEasing.Sine.EaseInOut));
        }
    }
}
