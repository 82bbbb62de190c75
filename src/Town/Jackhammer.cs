/*
 * Makes a jackhammer hop four times while its tile mesh rattles and dirt particles burst on each
 * hop. Play starts JumpSequence only when no sequence is running, using m_IsJumping as the guard.
 * JumpSequence runs the Vibrate coroutine by name for the whole sequence. Each hop pairs a short
 * tilt with Jump, which stretches and raises the object, then returns it to where the hop began.
 * OnDisable stops everything and restores the tile offset, rotation, scale and position captured
 * in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CalterelEasing;
using Town.Utils;

namespace Town {

    public class Jackhammer : MonoBehaviour {
        #region Private Variables

        private bool m_IsJumping;

        private Transform m_Transform;
        private Transform m_TileTransform;
        private Vector3 m_TileStartPosition;
        private Vector3 m_StartPosition;
        private Vector3 m_StartScale;
        private ParticleSystem[] m_DirtParticles;

        #endregion

        #region Properties

        private Transform Transform {
            get => m_Transform ?? (m_Transform = GetComponent<Transform>());
        }

        private Transform TileTransform { 
            // The tile is found by child name, so renaming that child in the scene breaks the
            // lookup.
            get => m_TileTransform ?? ( m_TileTransform = Transform.Find("Tile_Mesh"));
        }

        private ParticleSystem[] DirtParticles {
            get => m_DirtParticles ?? ( m_DirtParticles = GetComponentsInChildren<ParticleSystem>());
        }

        #endregion

        #region Mono

        private void Awake() {
            m_TileStartPosition = TileTransform.localPosition;
            m_StartScale = Transform.localScale;
            m_StartPosition = Transform.localPosition;
        }

        /// <summary>
        /// Stopping coroutines before restoring keeps a running hop or vibration from moving the
        /// object after the reset.
        /// </summary>
        private void OnDisable() {
            StopAllCoroutines();

            m_IsJumping = false;
            TileTransform.localPosition = m_TileStartPosition;
            // Rotation is reset to identity rather than to a stored value, which matches how
            // JumpSequence ends.
            Transform.rotation = Quaternion.identity;

            Transform.localScale = m_StartScale;
            Transform.localPosition = m_StartPosition;
        }
        
        #endregion

        #region Jackhammer

        public void Play() {
            if (!m_IsJumping) {
                StartCoroutine(JumpSequence());
            }
        }

        /// <summary>
        /// Alternates every 0.025 seconds between a random offset of up to 0.025 units in x and y
        /// and the tile's rest position, so the tile shakes without drifting away.
        /// </summary>
        private IEnumerator Vibrate() {
            bool vibrate = true;
            while (true) {
                if (vibrate) {
                    var randomOffset = m_TileStartPosition;
                    randomOffset.x += Random.Range(-0.025f, 0.025f);
                    randomOffset.y += Random.Range(-0.025f, 0.025f);
                    TileTransform.localPosition = randomOffset;
                    vibrate = false;
                } else {
                    TileTransform.localPosition = m_TileStartPosition;
                    vibrate = true;
                }

                yield return new WaitForSeconds(0.025f);
            }
        }

        private IEnumerator JumpSequence() {
            m_IsJumping = true;

            // Vibrate is started by its string name because only coroutines started that way can
            // be stopped by name later in this sequence.
            StartCoroutine("Vibrate");

            PlayParticleSystems();

            // The four tilts of -5, 10, -10 and 5 degrees rock the object side to side. Each lasts
            // 0.225 seconds, matching one Jump.
            StartCoroutine(TransformAnimationUtil.Rotate2D(Transform, 
                                                           0.225f,
                                                           -5f, 
                                                           Sine.EaseOut));
            // Waiting on each Jump keeps the hops in sequence; each one rises a random 0.3 to 0.4
            // units.
            yield return StartCoroutine(Jump(Random.Range(0.3f, 0.4f)));

            PlayParticleSystems();

            StartCoroutine(TransformAnimationUtil.Rotate2D(Transform, 
                                                           0.225f,
                                                           10, 
                                                           Sine.EaseOut));
            yield return StartCoroutine(Jump(Random.Range(0.3f, 0.4f)));

            PlayParticleSystems();

            StartCoroutine(TransformAnimationUtil.Rotate2D(Transform, 
                                                           0.225f,
                                                           -10, 
                                                           Sine.EaseOut));
            yield return StartCoroutine(Jump(Random.Range(0.3f, 0.4f)));

            PlayParticleSystems();

            StartCoroutine(TransformAnimationUtil.Rotate2D(Transform, 
                                                           0.225f,
                                                           5, 
                                                           Sine.EaseOut));
            yield return StartCoroutine(Jump(Random.Range(0.3f, 0.4f)));
            
            // The tilt may not have finished exactly, so the sequence snaps the rotation back to
            // upright before ending.
            Transform.rotation = Quaternion.identity;

            StopCoroutine("Vibrate");
            TileTransform.localPosition = m_TileStartPosition;

            m_IsJumping = false;
        }

        /// <summary>
        /// Each half of the hop takes 0.1125 seconds. Scale and position are started together, and
        /// only the move is awaited.
        /// </summary>
        private IEnumerator Jump(float jumpHeight) {
            float duration = 0.225f;

            // The hop starts and ends at the current position, so repeated hops never drift away.
            var startPosition = Transform.localPosition;
            var targetPosition = startPosition + (Vector3.up * jumpHeight);

            var startScale = Transform.localScale;
            var targetScale = startScale;
            // For example, a scale of (1, 1) becomes (0.9, 1.1) on the way up, and the start scale
            // is restored on the way down.
            targetScale.x *= 0.9f;
            targetScale.y *= 1.1f;

            StartCoroutine(TransformAnimationUtil.ScaleTo(Transform, 
                                                          targetScale, 
                                                          duration * 0.5f,
                                                          Sine.EaseIn));
            yield return StartCoroutine(TransformAnimationUtil.MoveTo(Transform, 
                                                                      targetPosition, 
                                                                      duration * 0.5f,
                                                                      Back.EaseIn));
                
            StartCoroutine(TransformAnimationUtil.ScaleTo(Transform, 
                                                          startScale, 
                                                          duration * 0.5f,
                                                          Sine.EaseOut));
            yield return StartCoroutine(TransformAnimationUtil.MoveTo(Transform, 
                                                                      startPosition, 
                                                                      duration * 0.5f,
                                                                      Sine.EaseOut));
        }

        private void PlayParticleSystems() {
            foreach (var particle in DirtParticles) {
                // Each child particle system emits a burst of three particles without being
                // started.
                particle.Emit(3);
            }
        }

        #endregion
    }

}
