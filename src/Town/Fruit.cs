/*
 * Drops a fruit to a floor height with a bounce, shrinks it away and regrows it at its starting
 * spot. Awake records the start position, scale and mesh rotation, and ResetFruit and
 * ResetTransform restore them. IsReadyToFall is true only once a show has finished, and it is
 * cleared by Drop, Hide and the start of HideTransform. ThrowWithBounce chains the fall,
 * HideTransform, a position reset and ShowTransform in that order, so the reset happens while the
 * fruit is at zero scale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SagoAudio;
using CalterelEasing;
using SagoUtils;
using Town.Utils;

namespace Town {

    public class Fruit : MonoBehaviour {
        #region Public Variables

        /// <summary>
        /// Only the local y of this transform is used, as the height where the fall ends.
        /// </summary>
        [SerializeField]
        private Transform m_Floor;

        [SerializeField]
        public List<AudioClip> ShowSounds;

        #endregion

        #region Private Variables

        private Transform m_Transform;
        private Transform m_MeshTransform;
        private MeshRenderer m_MeshRenderer;

        #endregion

        #region Properties

        public Transform Transform {
            get => m_Transform ?? (m_Transform = GetComponent<Transform>());
        }

        public Transform MeshTransform {
            get => m_MeshTransform ?? (m_MeshTransform = MeshRenderer.GetComponent<Transform>());
        }

        public MeshRenderer MeshRenderer {
            // GetComponentInChildren also checks this object itself. The renderer's transform is
            // the one spun during the fall.
            get => m_MeshRenderer ?? (m_MeshRenderer = GetComponentInChildren<MeshRenderer>());
        }

        public bool IsReadyToFall {
            get;
            private set;
        }

        public bool IsInitialized { 
            get; 
            set; 
        }

        public Vector3 StartLocalPosition {
            get;
            set;
        }

        public Quaternion MeshStartLocalRotation {
            get;
            set;
        }

        public Vector3 StartLocalScale {
            get;
            set;
        }

        #endregion

        #region Mono

        private void Awake() {
            StartLocalPosition = Transform.localPosition;
            StartLocalScale = Transform.localScale;
            MeshStartLocalRotation = MeshTransform.localRotation;
            // Nothing in this class reads this flag; it is only cleared here.
            IsInitialized = false;
        }

        /// <summary>
        /// Stops any fall or scale animation and puts the fruit back at full size in its start
        /// pose, ready to fall.
        /// </summary>
        private void OnDisable() {
            ResetFruit();
        }

        #endregion

        #region Fruit

        /// <summary>
        /// IsReadyToFall is not checked here. It is cleared so other code sees the fruit as busy
        /// until ShowTransform finishes.
        /// </summary>
        public void Drop() {
            IsReadyToFall = false;
            StartCoroutine(ThrowWithBounce());
        }

        /// <summary>
        /// The animated path sets IsReadyToFall only when ShowTransform completes, while the
        /// immediate path sets it at once.
        /// </summary>
        public void Show(bool immediate = false) {
            if (immediate) {
                Transform.localScale = StartLocalScale;
                IsReadyToFall = true;
            } else {
                StartCoroutine(ShowTransform());
            }
        }

        public void Hide(bool immediate = false) {
            IsReadyToFall = false;

            if (immediate) {
                Transform.localScale = Vector3.zero;
            } else {
                StartCoroutine(HideTransform());
            }
        }

        public void ResetTransform() {
            Transform.localPosition = StartLocalPosition;
            MeshTransform.localRotation = MeshStartLocalRotation;
        }

        public void ResetFruit() {
            StopAllCoroutines();
            Show(true);
            ResetTransform();
        }

        private IEnumerator ThrowWithBounce() {
            float direction = Random.value > 0.5f ? 1f : -1f;
            float duration = Random.Range(1.5f, 2f);
            float elapsed = 0f;

            float startX = Transform.localPosition.x;
            // Horizontal drift is at most 0.15 units, toward the randomly chosen side.
            float xDistance = Random.Range(0f, 0.15f) * direction;
            float targetX = xDistance + startX;

            float startY = Transform.localPosition.y;
            float targetY = m_Floor.localPosition.y;
            float z = Transform.localPosition.z;

            // This is a spin in degrees per frame, signed against the drift side, that eases to
            // zero by the end of the fall. For example, with direction 1 and a roll of -6, the
            // fruit starts turning 6 degrees per frame clockwise.
            float rotateStartSpeed = Random.Range(-7.5f, -5f) * direction;
            float rotateEndSpeed = 0f;

            while (elapsed < duration) {
                float t = elapsed / duration;

                // Bounce easing on y makes the fruit land and rebound toward the floor height
                // before settling there.
                float y = Bounce.EaseOut(startY, targetY, t);
                float x = Sine.EaseOut(startX, targetX, t);

                float zRotate = Sine.EaseInOut(rotateStartSpeed, rotateEndSpeed, t);

                Transform.localPosition = new Vector3(x, y, z);
                MeshRenderer.transform.Rotate(0f, 0f, zRotate);
                
                elapsed += Time.deltaTime;
                yield return null;
            }
            // The loop stops before t reaches 1, so the final position is set exactly here.
            Transform.localPosition = new Vector3(targetX, targetY, z);

            yield return StartCoroutine(HideTransform());

            ResetTransform();

            yield return StartCoroutine(ShowTransform());
        }

        private IEnumerator ShowTransform() {
            // A random clip is picked on every show, so ShowSounds must not be empty.
            AudioManager.Instance.Play(ShowSounds[Random.Range(0, ShowSounds.Count)]);

            yield return StartCoroutine(TransformAnimationUtil.ScaleTo(Transform, 
                                                                        StartLocalScale,
                                                                        0.35f, 
                                                                        Back.EaseOut));
            IsReadyToFall = true;
        }

        private IEnumerator HideTransform() {
            IsReadyToFall = false;

            yield return StartCoroutine(TransformAnimationUtil.ScaleTo(Transform, 
                                                                        Vector3.zero,
                                                                        0.35f, 
                                                                        Back.EaseIn));
        }

        #endregion
    }

}
