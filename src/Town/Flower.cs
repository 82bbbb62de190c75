/*
 * Grows a flower by stepping its stem mesh animation one frame at a time and then pops in a bloom
 * that spins forever. Grow runs GrowSequence once, and IsGrown blocks any second run. Each step
 * pushes the Bouncer upward and plays the stem and flower sounds near the end. The bloom is hidden
 * at zero scale in Awake and scaled back to its captured scale once the stem is complete.
 * OnDisable snaps a grown flower to its finished look, and OnEnable restarts the bloom spin, which
 * disabling had stopped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SagoAudio;
using CalterelEasing;
using CalterelMesh;
using Town.Utils;

namespace Town {

    public class Flower : MonoBehaviour {
        #region Sound

        [SerializeField]
        public List<AudioClip> SproutSounds;

        [SerializeField]
        public AudioClip StemSound;

        [SerializeField]
        public AudioClip FlowerSound;

        [SerializeField]
        public AudioClip BounceSound;

        #endregion

        #region Private Variables

        [SerializeField]
        private float m_GrowTime = 2f;

        private Transform m_BloomTransform;
        private MeshAnimator m_MeshAnimator;
        private MeshAnimator m_BloomAnimator;
        private Bouncer m_Bouncer;

        #endregion

        #region Properties

        public bool IsGrown {
            get;
            set;
        }

        private Transform BloomTransform {
            get => m_BloomTransform ?? (m_BloomTransform = transform.Find("Bloom"));
        }

        private MeshAnimator MeshAnimator {
            get => m_MeshAnimator ?? (m_MeshAnimator = GetComponent<MeshAnimator>());
        }

        private MeshAnimator BloomAnimator {
            get => m_BloomAnimator ?? (m_BloomAnimator = BloomTransform.GetComponent<MeshAnimator>());
        }

        private Bouncer Bouncer {
            get => m_Bouncer ?? (m_Bouncer = GetComponent<Bouncer>());
        }

        private Vector3 BloomStartScale { 
            get;
            set;
        }

        #endregion

        #region Mono

        private void Awake() {
            IsGrown = false;

            Bouncer.Target = Vector2.one;

            // The captured scale is the bloom's final size; zeroing it hides the bloom until
            // GrowSequence scales it back up.
            BloomStartScale = BloomTransform.localScale;
            BloomTransform.localScale = Vector3.zero;
            BloomTransform.gameObject.SetActive(true);
            // The integer Random.Range excludes its upper bound, so any frame except the last one
            // can be chosen.
            BloomAnimator.Jump(Random.Range(0, BloomAnimator.LastIndex));
        }

        private void OnEnable() {
            if (IsGrown) {
                StartCoroutine(RotateBloom());
            }
        }

        /// <summary>
        /// IsGrown is set at the start of GrowSequence, so a flower disabled mid-growth is also
        /// snapped to its last stem frame and full bloom.
        /// </summary>
        private void OnDisable() {
            StopAllCoroutines();

            if (IsGrown) {
                // Reset flower
                MeshAnimator.Jump(MeshAnimator.LastIndex);
                BloomTransform.localScale = BloomStartScale;
            }
        }

        #endregion
        
        #region Flower

        public void Grow() {
            if (!IsGrown) {
                StartCoroutine(GrowSequence());
            }
        }

        private IEnumerator GrowSequence() {
            if (SproutSounds.Count > 0) {
                AudioManager.Instance.Play(SproutSounds[Random.Range(0, SproutSounds.Count)]);
            }

            // Setting this before the loop makes repeat Grow calls do nothing while the sequence
            // is still running.
            IsGrown = true;
            // The extra one in the divisor spreads the time over the frames plus the final step;
            // for example, 2 seconds over 7 frames gives 0.25 seconds per step.
            float growDelay = m_GrowTime / (MeshAnimator.Animation.Frames.Length + 1);
            while (MeshAnimator.CurrentIndex != MeshAnimator.LastIndex) {
                int nextIndex = MeshAnimator.CurrentIndex + 1;

                MeshAnimator.Jump(nextIndex);
                
                // The last frame gets no impulse or wait here, because the loop ends right after
                // it and the final impulse follows.
                if (nextIndex != MeshAnimator.LastIndex) {
                    Bouncer.AddImpulse(Vector2.up * 0.12f);
                    yield return new WaitForSeconds(growDelay);

                    // The stem sound plays after the frame two before the last, and the flower
                    // sound after the frame one before it.
                    if (nextIndex == MeshAnimator.LastIndex - 2) {
                        AudioManager.Instance.Play(StemSound);
                    } else if (nextIndex == MeshAnimator.LastIndex - 1) {
                        AudioManager.Instance.Play(FlowerSound);
                    }
                }
            }
            
            Bouncer.AddImpulse(Vector2.up * 0.12f);

            StartCoroutine(TransformAnimationUtil.ScaleTo(BloomTransform,
                                                          BloomStartScale,
                                                          1f,
                                                          Elastic.EaseOut));
            StartCoroutine(RotateBloom());
        }

        #endregion

        #region Bloom

        private IEnumerator RotateBloom() {
            // Speed grows by 0.1 degrees per frame for each second, so it reaches the 0.25 cap
            // after 2.5 seconds. Rotation is applied per frame, so the spin rate follows the frame
            // rate.
            float rotationSpeed = 0f;
            float rotationSpeedIncrement = 0.1f;
            float rotationSpeedMax = 0.25f;
            float rotationDirection = Random.value > 0.5f ? 1f : -1f;
            while (true) {
                rotationSpeed += Time.deltaTime * rotationSpeedIncrement;
                rotationSpeed = Mathf.Clamp(rotationSpeed, 0f, rotationSpeedMax);

                BloomTransform.Rotate(0f, 0f, rotationSpeed * rotationDirection);
                yield return null;
            }    
        }

        #endregion
    }

}
