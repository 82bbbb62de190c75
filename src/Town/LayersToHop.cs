/*
 * Makes a stack of layers hop in a wave after a quick squash of the whole object. Play starts
 * JumpSequence only when no sequence is running. JumpSequence squashes and restores the root
 * scale, plays the optional particles, then starts one named Jump per layer through a
 * CoroutineHelper and waits for all of them. Each layer rises a little less than the one before.
 * Awake records each layer's start scale and position, and OnDisable restores them.
 */
using System.Collections;
using UnityEngine;
using CalterelEasing;
using SagoUtils;
using Town.Utils;

namespace Town {

    public class LayersToHop : MonoBehaviour {
        #region Private Variables

        [SerializeField]
        private float m_JumpHeight = 0.4f;

        /// <summary>
        /// Multiplies each layer's x and y scale at the top of its hop; a component of zero
        /// flattens the layer on that axis.
        /// </summary>
        [SerializeField]
        private Vector2 m_Squash;

        [SerializeField]
        private Transform[] m_Layers;

        [SerializeField]
        private ParticleSystem m_Particles;

        private Transform m_Transform;
        private bool m_IsJumping;
        /// <summary>
        /// Runs the per-layer Jump coroutines under the layer's name, so JumpSequence can wait for
        /// each one by that name.
        /// </summary>
        private CoroutineHelper m_CoroutineHelper;

        private Vector3[] m_StartLocalScales;
        private Vector3[] m_StartLocalPositions;

        #endregion

        #region Properties

        private Transform Transform {
            get => m_Transform ?? (m_Transform = GetComponent<Transform>()); 
        }

        private CoroutineHelper CoroutineHelper {
            get => m_CoroutineHelper ?? (m_CoroutineHelper = new CoroutineHelper(this));
        }
        #endregion

        #region Mono

        /// <summary>
        /// These arrays are parallel to m_Layers by index, and OnDisable reads them back in that
        /// order.
        /// </summary>
        private void Awake() {
            m_StartLocalScales = new Vector3[m_Layers.Length];
            m_StartLocalPositions = new Vector3[m_Layers.Length];
            for (int i = 0; i < m_Layers.Length; i++) {
                m_StartLocalScales[i] = m_Layers[i].localScale;
                m_StartLocalPositions[i] = m_Layers[i].localPosition;
            }
        }

        /// <summary>
        /// Both this component's coroutines and the helper's named ones are stopped, so no Jump
        /// keeps moving a layer after it is restored.
        /// </summary>
        private void OnDisable() {
            StopAllCoroutines();
            CoroutineHelper.StopAllCoroutines();

            for (int i = 0; i < m_Layers.Length; i++) {
                m_Layers[i].localScale = m_StartLocalScales[i];
                m_Layers[i].localPosition = m_StartLocalPositions[i];
            }

            m_IsJumping = false;
        }

        #endregion

        #region LayersToHop

        public void Play() {
            if (!m_IsJumping) {
                StartCoroutine(JumpSequence());
            }
        }

        private IEnumerator JumpSequence() { 
            m_IsJumping = true;

            // For example, a scale of (1, 1) squashes to (1.2, 0.8) over 0.1 seconds and returns
            // over another 0.1 seconds before the layers hop.
            var startScale = Transform.localScale;
            var squishedScaled = startScale;
            squishedScaled.x *= 1.2f;
            squishedScaled.y *= 0.8f;

            yield return StartCoroutine(TransformAnimationUtil.ScaleTo(Transform, 
                                                                       squishedScaled,
                                                                       0.1f, 
                                                                       Sine.EaseIn));

            yield return StartCoroutine(TransformAnimationUtil.ScaleTo(Transform, 
                                                                       startScale,
                                                                       0.1f, 
                                                                       Sine.EaseOut));
            
            // The particle system is optional; a missing one is skipped.
            if (m_Particles) {
                m_Particles.Play();
            }
            
            float duration = 0.35f;
            float height = 0f;
            // All hops start in the same frame, and each layer's extra height drops by 0.125. With
            // m_JumpHeight 0.4 the layers rise 0.4, 0.275, 0.15, 0.025 and then -0.1, so a fifth
            // layer dips.
            foreach (var layer in m_Layers) {
                CoroutineHelper.StartCoroutine(layer.name, 
                                               Jump(layer, duration, height));
                height -= 0.125f;
            }

            // The waits run in order, but since all hops share one duration, the sequence ends
            // when the last hop ends.
            foreach (var layer in m_Layers) {
                yield return CoroutineHelper.WaitForCoroutine(layer.name);
            }

            m_IsJumping = false;
        }

        private IEnumerator Jump(Transform transformToJump, float duration, float height) {
            var startPosition = transformToJump.localPosition;
            // The target is relative to the layer's current position, and the layer returns to
            // that position when the hop ends.
            var targetPosition = startPosition + (Vector3.up * (m_JumpHeight + height));

            var startScale = transformToJump.localScale;
            var targetScale = startScale;
            targetScale.x *= m_Squash.x;
            targetScale.y *= m_Squash.y;

            // The scale and move tweens run on this component rather than the helper, so
            // OnDisable's StopAllCoroutines halts them too.
            StartCoroutine(TransformAnimationUtil.ScaleTo(transformToJump, 
                                                          targetScale, 
                                                          duration * 0.5f,
                                                          Sine.EaseIn));
            yield return StartCoroutine(TransformAnimationUtil.MoveTo(transformToJump, 
                                                                      targetPosition, 
                                                                      duration * 0.5f,
                                                                      Back.EaseOut));
            
            StartCoroutine(TransformAnimationUtil.ScaleTo(transformToJump, 
                                                          startScale, 
                                                          duration * 0.5f,
                                                          Sine.EaseOut));
            yield return StartCoroutine(TransformAnimationUtil.MoveTo(transformToJump, 
                                                                      startPosition, 
                                                                      duration * 0.5f,
                                                                      Sine.EaseIn));
        }

        #endregion
    }

}
