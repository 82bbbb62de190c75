/*
 * A balloon grows on each of its first two Inflate calls and pops on the third. Each of the first
 * two calls plays a clip from InflateSounds1 or InflateSounds2 and tweens the inflatable to 1.3
 * times its current scale. The third call plays a pop clip, hides the inflatable and the tail, and
 * runs the pop mesh animation. It then eases both back to their starting scales. While
 * m_IsResetting is set, Inflate is ignored. OnDisable stops all coroutines and restores the
 * transforms, clearing the inflation level only when it interrupts a pop.
 */
namespace Town {
    using System.Collections;
    using System.Collections.Generic;
    using SagoAudio;
    using CalterelEasing;
    using Town.Utils;
    using UnityEngine;

    public class Balloon : MonoBehaviour {
        /// <summary>
        /// SoundIndex is drawn from the PopSounds count but also indexes both inflate lists, so
        /// each of those lists needs at least as many clips as PopSounds.
        /// </summary>
        [SerializeField] public List<AudioClip> InflateSounds1;
        [SerializeField] public List<AudioClip> InflateSounds2;
        [SerializeField] public List<AudioClip> PopSounds;

        // Cache
        private Transform m_InflatableTransform;
        private Transform m_TailTransform;
        private Transform m_PopTransform;
        private CalterelMesh.MeshAnimator m_PopAnimator;

        private bool m_IsResetting;
        private int m_InflationAmount;
        private Vector3 m_InflatableStartScale;
        private Vector3 m_TailStartScale;
        private Vector3 m_PopStartScale;
        private Vector3 m_PopStartPosition;

        private Transform InflatableTransform => m_InflatableTransform ?? (m_InflatableTransform = transform.Find("Inflatable"));

        private Transform TailTransform => m_TailTransform ?? (m_TailTransform = transform.Find("Tail"));

        private CalterelMesh.MeshAnimator PopAnimator => m_PopAnimator ?? (m_PopAnimator = GetComponentInChildren<CalterelMesh.MeshAnimator>());

        private Transform PopTransform => m_PopTransform ?? (m_PopTransform = PopAnimator.transform);

        private int SoundIndex { get; set; }

        private void Awake() {
            // The pop mesh stays hidden except for the span of a pop.
            PopAnimator.gameObject.SetActive(false);

            // Start scales and the pop position are captured once, before any inflation, and every
            // reset path restores these values.
            m_InflatableStartScale = InflatableTransform.localScale;
            m_TailStartScale = TailTransform.localScale;
            m_PopStartScale = PopTransform.localScale;
            m_PopStartPosition = PopTransform.localPosition;

            // Random.Range with int arguments excludes the upper bound, so the index falls in 0 to
            // Count-1.
            SoundIndex = Random.Range(0, PopSounds.Count);
        }

        private void OnDisable() {
            StopAllCoroutines();

            PopAnimator.gameObject.SetActive(false);

            // If the balloon is disabled mid-pop, the inflatable snaps back and the count clears.
            // Otherwise the current inflation size and count survive re-enabling.
            InflatableTransform.localScale = m_IsResetting ? m_InflatableStartScale : InflatableTransform.localScale;
            TailTransform.localScale = m_TailStartScale;
            PopTransform.localScale = m_PopStartScale;
            PopTransform.localPosition = m_PopStartPosition;

            m_InflationAmount = m_IsResetting ? 0 : m_InflationAmount;
            m_IsResetting = false;
        }

        public void Inflate() {
            if (!m_IsResetting) {
                // The count is raised before the coroutine starts, so the coroutine sees the new
                // value: 1 and 2 inflate, 3 pops.
                ++m_InflationAmount;

                // Stopping a running tween means the next scale is computed from wherever the
                // previous tween stopped, so rapid taps compound from a partial size.
                StopAllCoroutines();
                StartCoroutine(InflateCoroutine());
            }
        }

        private IEnumerator InflateCoroutine() {
            if (m_InflationAmount >= 3) {
                AudioManager.Instance.Play(PopSounds[SoundIndex]);
                // A fresh index is drawn after each pop, so the next cycle may use a different set
                // of clips.
                SoundIndex = Random.Range(0, PopSounds.Count);

                m_IsResetting = true;

                // The pop mesh is moved to the inflatable's parent so that zeroing the
                // inflatable's scale does not shrink it too.
                PopTransform.parent = InflatableTransform.parent;
                InflatableTransform.localScale = Vector3.zero;
                TailTransform.localScale = Vector3.zero;

                PopAnimator.gameObject.SetActive(true);
                PopAnimator.Play();

                yield return new WaitForSeconds(PopAnimator.Duration);

                PopAnimator.gameObject.SetActive(false);

                // The pop mesh goes back under the inflatable at zero scale until ResetTransforms
                // restores its start scale and position.
                PopTransform.parent = InflatableTransform;
                PopTransform.localPosition = Vector3.zero;
                PopTransform.localScale = Vector3.zero;

                // Waiting on anims
                yield return new WaitForSeconds(0.25f);

                // ResetTransforms scales the inflatable and then the tail over 0.2 seconds each,
                // then sets the count back to 0.
                yield return StartCoroutine(ResetTransforms());

                m_IsResetting = false;
            }
            else {
                if (m_InflationAmount == 1) {
                    AudioManager.Instance.Play(InflateSounds1[SoundIndex]);
                }

                if (m_InflationAmount == 2) {
                    AudioManager.Instance.Play(InflateSounds2[SoundIndex]);
                }

                // Example: from a start scale of 1, completed tweens give 1.3 after the first call
                // and 1.69 after the second.
                var newScale = InflatableTransform.localScale * 1.3f;
                var duration = 0.5f;
                yield return StartCoroutine(TransformAnimationUtil.ScaleTo(InflatableTransform, newScale, duration, Back.EaseOut));
            }
        }

        private IEnumerator ResetTransforms() {
            m_IsResetting = true;

            var duration = 0.2f;
            yield return StartCoroutine(TransformAnimationUtil.ScaleTo(InflatableTransform, m_InflatableStartScale, duration, Back.EaseOut));
            yield return StartCoroutine(TransformAnimationUtil.ScaleTo(TailTransform, m_TailStartScale, duration, Back.EaseOut));
            PopTransform.localScale = m_PopStartScale;
            PopTransform.localPosition = m_PopStartPosition;

            m_InflationAmount = 0;
            m_IsResetting = false;
        }
    }
}
