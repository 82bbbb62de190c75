/*
 * A barn animal is hidden by flattening its Y scale to 0. It is shown either instantly or with a
 * 0.75 second elastic grow to unit scale, and only the animated path plays its sound. IsAnimating
 * stays true while the animated show runs, and Barn polls it to wait.
 */
namespace Town {
    using System.Collections;
    using SagoAudio;
    using CalterelEasing;
    using Town.Utils;
    using UnityEngine;

    public class BarnAnimal : MonoBehaviour {
        [SerializeField] private AudioClip m_AnimalSound;

        // Cache
        private Transform m_Transform;
        private MeshRenderer m_MeshRenderer;

        public Transform Transform => m_Transform ?? (m_Transform = GetComponent<Transform>());

        public MeshRenderer MeshRenderer => m_MeshRenderer ?? (m_MeshRenderer = GetComponentInChildren<MeshRenderer>());

        public bool IsAnimating { get; private set; }

        private void Awake() {
            // Every animal starts flattened, so Barn only needs to show one.
            Hide();
            IsAnimating = false;
        }

        private void OnDisable() {
            StopAllCoroutines();
        }

        public void Show(bool immediate) {
            if (immediate) {
                Transform.localScale = Vector3.one;
                IsAnimating = false;
            }
            else {
                // The sound is skipped when either the audio manager or the clip is missing.
                if (AudioManager.Instance && m_AnimalSound) { AudioManager.Instance.Play(m_AnimalSound); }

                StartCoroutine(ShowAnimated());
            }
        }

        public void Hide() {
            // Stopping coroutines first keeps a running grow from overriding the flattened scale.
            StopAllCoroutines();
            Transform.localScale = new Vector3(1f, 0f, 1f);
        }

        private IEnumerator ShowAnimated() {
            IsAnimating = true;
            yield return StartCoroutine(TransformAnimationUtil.ScaleTo(Transform, Vector3.one, 0.75f, Elastic.EaseOut));
            IsAnimating = false;
        }

        private IEnumerator HideAnimated() {
            IsAnimating = true;
            yield return StartCoroutine(TransformAnimationUtil.ScaleTo(Transform, new Vector3(1f, 0f, 1f), 0.35f, Back.EaseIn));
            IsAnimating = false;
        }
    }
}
