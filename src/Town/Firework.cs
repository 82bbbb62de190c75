/*
 * Plays a one-shot launch-and-burst animation on a firework, then either returns it to its
 * starting spot or destroys it. Play starts the Launch coroutine only while IsReadyForLaunch is
 * true. Launch lifts and tilts the firework for half a second, hides the mesh and swaps the fuse
 * particles for the explosion. After the explosion's lifetime it restores the parent and pose
 * captured in Awake. OnDisable applies the same restore at once, so a firework disabled mid-flight
 * comes back ready to launch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SagoAudio;
using CalterelEasing;
using Town.Utils;

namespace Town {

    [RequireComponent(typeof(MeshRenderer))]
    public class Firework : MonoBehaviour {
        /// <summary>
        /// Each value doubles as a sign for the launch tilt: Left gives a positive angle, Right a
        /// negative one, and Unknown multiplies the angle to zero.
        /// </summary>
        public enum FireworkOrientation {
            Unknown = 0,
            Left = 1,
            Right = -1
        }

        [SerializeField]
        public List<AudioClip> LaunchSounds;

        [SerializeField]
        public List<AudioClip> ExplodeSounds;

        #region Private Variables

        [SerializeField]
        private FireworkOrientation m_Orientation;

        [SerializeField]
        private ParticleSystem m_FuseParticleSystem;

        [SerializeField]
        private ParticleSystem m_ExplosionParticleSystem;
        
        [SerializeField]
        private float m_LocalLaunchZDepth = -0.5f;

        private Transform m_Transform;

        private MeshRenderer m_MeshRenderer;

        #endregion

        #region Properties

        public Transform Transform {
            get => m_Transform ?? (m_Transform = GetComponent<Transform>());
        }

        public MeshRenderer MeshRenderer {
            get => m_MeshRenderer ?? (m_MeshRenderer = GetComponent<MeshRenderer>());
        }

        public bool IsReadyForLaunch {
            get;
            private set;
        }

        private Vector3 StartLocalPosition { 
            get; 
            set; 
        }

        private Vector3 StartLocalScale {
            get;
            set;
        }

        private Quaternion StartLocalRotation {
            get;
            set;
        }

        private Transform StartParent {
            get;
            set;
        }

        #endregion

        #region Mono

        /// <summary>
        /// Records the pose and parent as placed in the scene; the end of Launch and OnDisable both
        /// restore these values.
        /// </summary>
        private void Awake() {
            IsReadyForLaunch = true;
            StartLocalPosition = Transform.localPosition;
            StartLocalScale = Transform.localScale;
            StartLocalRotation = Transform.localRotation;
            StartParent = Transform.parent;
        }

        /// <summary>
        /// Stopping coroutines first keeps a running Launch from writing to the transform after it
        /// has been reset here.
        /// </summary>
        private void OnDisable() { 
            StopAllCoroutines();
            MeshRenderer.enabled = true;
            IsReadyForLaunch = true;
            Transform.parent = StartParent;
            Transform.localPosition = StartLocalPosition;
            Transform.localScale = StartLocalScale;
            Transform.localRotation = StartLocalRotation;
        }

        #endregion

        #region Firework

        /// <summary>
        /// Calls made while a launch is running are ignored, because Launch clears IsReadyForLaunch
        /// on its first step.
        /// </summary>
        public void Play() {
            if (IsReadyForLaunch) {
                StartCoroutine(Launch());
            }
        }

        private IEnumerator Launch() {
            IsReadyForLaunch = false;

            float duration = 0.5f;
            var newPosition = Transform.localPosition;
            newPosition.z = m_LocalLaunchZDepth;
            Transform.localPosition = newPosition;

            // The same index later picks the explosion sound, which pairs launch and explode clips
            // by position. LaunchSounds must not be empty, and ExplodeSounds needs at least as
            // many entries as LaunchSounds.
            var soundIndex = Random.Range(0, LaunchSounds.Count);
            AudioManager.Instance.Play(LaunchSounds[soundIndex]);

            // Reparenting to the hierarchy root keeps the world position but detaches the firework
            // from its holder, so the holder's movement does not carry it during the flight.
            Transform.parent = Transform.root;
            StartCoroutine(TransformAnimationUtil.TranslateTowards(Transform,
                                                                   Vector3.up * 0.5f,
                                                                   Space.Self,
                                                                   duration,
                                                                   1f,
                                                                   20f,
                                                                   Sine.EaseOut));

            // For example, a roll of 25 with Right orientation gives -25 degrees; the cast turns
            // the enum into its 1, -1 or 0 value.
            float rotationAmount = Random.Range(20f, 30f) * (int)m_Orientation;   
            StartCoroutine(TransformAnimationUtil.Rotate2D(Transform,
                                                           duration,
                                                           rotationAmount,
                                                           Sine.EaseIn));
            
            // Waits the same 0.5 seconds given to both animations, so the mesh disappears as the
            // rise and tilt finish.
            yield return new WaitForSeconds(duration);
            MeshRenderer.enabled = false;

            m_FuseParticleSystem.Stop();
            m_ExplosionParticleSystem.Play();

            AudioManager.Instance.Play(ExplodeSounds[soundIndex]);

            // Only the constant start lifetime is read, so the wait follows the explosion's length
            // only when that setting is a single value.
            yield return new WaitForSeconds(m_ExplosionParticleSystem.main.startLifetime.constant);

            // With no start parent there is nothing to return to, so the object is destroyed
            // instead of reused.
            if (StartParent) {
                // reset
                Transform.parent = StartParent;
                // Starting from zero scale lets the firework grow back into place instead of
                // reappearing at full size.
                Transform.localScale = Vector3.zero;
                Transform.localPosition = StartLocalPosition;
                Transform.localRotation = StartLocalRotation;
                MeshRenderer.enabled = true;

                // A coroutine cannot be started on an inactive object, so an inactive firework
                // gets its scale set directly.
                if (Transform.gameObject.activeInHierarchy) {
                    StartCoroutine(TransformAnimationUtil.ScaleTo(Transform, 
                                                                  StartLocalScale,
                                                                  0.75f,
                                                                  Elastic.EaseOut));
                } else {
                    Transform.localScale = StartLocalScale;
                }

                IsReadyForLaunch = true;
            } else {
                Destroy(gameObject);
            }
        }

        #endregion
    }

}
