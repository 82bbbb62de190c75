/*
 * This is a pooled rocket. Show sets its scale instantly, or after a delay with an elastic grow,
 * and makes it launchable. Launch squashes and stretches the rocket, plays its particles and a
 * fading sound, and turns it to a random angle. It then climbs until none of its renderers is
 * visible, hides itself and goes back to its GameObjectPool. The show animations run as named
 * coroutines on a CoroutineHelper, so Launch and OnDisable can cancel them. m_StartScale comes
 * from Awake or ResetTransform and is the size that showing and squashing are based on.
 */
using System.Collections;
using UnityEngine;
using SagoUtils;
using SagoAudio;
using Town.Utils;

namespace Town
{
    public class Rocket : MonoBehaviour, IPooledObject
    {
        [SerializeField] private ParticleSystem m_LaunchPuff;
        [SerializeField] public AudioClip LaunchSound;

        private Transform m_Transform;
        private Vector3 m_StartScale;

        /// <summary>
        /// This is set when the rocket is shown, or once a delayed show's wait ends. Hide clears
        /// it, so a hidden rocket refuses to launch.
        /// </summary>
        private bool m_IsLaunchable = false;

        private Transform Transform
        {
            get { return m_Transform ?? (m_Transform = GetComponent<Transform>()); }
        }

        public GameObjectPool GameObjectPool
        {
            get; set;
        }

        private CoroutineHelper m_CoroutineHelper;
        private CoroutineHelper CoroutineHelper
        {
            get { return m_CoroutineHelper ?? (m_CoroutineHelper = new CoroutineHelper(this)); }
        }

        public void Destroy()
        {
            // Both coroutine sets are stopped so that no launch or show animation can rescale the
            // rocket after Hide shrinks it to zero.
            StopAllCoroutines();
            CoroutineHelper.StopAllCoroutines();
            Transform.localRotation = Quaternion.identity;
            
            Hide();

            // Without a pool, the rocket stays where it is, hidden at zero scale.
            if (GameObjectPool != null) {
                GameObjectPool.Destroy(gameObject);
            }
        }

        private void Awake()
        {
            m_StartScale = Transform.localScale;
        }

        private void OnDisable()
        {
            // If the rocket is disabled during a delayed show, it is set to full size and marked
            // launchable, not left unshown.
            if (CoroutineHelper.IsRunningCoroutine("ShowAnimated"))
            {
                CoroutineHelper.StopAllCoroutines();

                Show(false);
            }
        }

        public bool Launch()
        {
            if (m_IsLaunchable) {
                // Cancelling the grow lets the launch squash take over the scale, so two
                // animations are not writing it at once.
                if (CoroutineHelper.IsRunningCoroutine("ShowAnimated")) {
                    CoroutineHelper.StopCoroutine("ShowAnimated");
                }

                if (CoroutineHelper.IsRunningCoroutine("ShowAnimatedScaling")) {
                    CoroutineHelper.StopCoroutine("ShowAnimatedScaling");
                }

                StartCoroutine(LaunchCoroutine());

                // True means the launch started. False means the rocket was hidden or has not yet
                // been shown.
                return true;
            }

            return false;
        }

        public void Show(bool animated, float delay = 0.0f)
        {
            if (animated) {
                CoroutineHelper.StartCoroutine("ShowAnimated", ShowAnimated(delay));
            }
            else {
                Transform.localScale = m_StartScale;

                m_IsLaunchable = true;
            }
        }

        public void Hide()
        {
            Transform.localScale = Vector3.zero;
            m_IsLaunchable = false;
        }

        public void ResetTransform()
        {
            m_StartScale = Vector3.one;
            Transform.localScale = Vector3.one;
            Transform.localRotation = Quaternion.identity;
        }

        private IEnumerator LaunchCoroutine()
        {
            if (m_LaunchPuff) {
                m_LaunchPuff.Play();
            }

            // The sound fades from full volume to silent over 1.5 seconds.
            var player = AudioManager.Instance.Play(LaunchSound);
            player.FadeVolume(1.0f, 0.0f, 1.5f, null);

            // With a start scale of (1,1,1), the rocket squashes to (1.2,0.8,1) and then stretches
            // to (0.9,1.1,1), taking 0.1 s for each step.
            var startScale = m_StartScale;
            var squashedScale = startScale;
            var stretchedScale = startScale;
            squashedScale.x *= 1.2f;
            squashedScale.y *= 0.8f;
            stretchedScale.x *= 0.9f;
            stretchedScale.y *= 1.1f;

            yield return StartCoroutine(TransformAnimationUtil.ScaleTo(Transform, squashedScale, 0.1f, CalterelEasing.Sine.EaseIn));
            yield return StartCoroutine(TransformAnimationUtil.ScaleTo(Transform, stretchedScale, 0.1f, CalterelEasing.Sine.EaseOut));

            // Calling Clear before Play restarts each particle system from empty.
            var particles = GetComponentsInChildren<ParticleSystem>();
            
            foreach (var particle in particles) {
                particle.Clear();
                particle.Play();
            }

            // The turn to a random angle of up to ±75 degrees runs over 5 seconds, alongside the
            // climb.
            var rotationAmount = Random.Range(-75.0f, 75.0f);
            StartCoroutine(TransformAnimationUtil.Rotate2D(Transform, 5.0f, rotationAmount, CalterelEasing.Sine.EaseOut));

            float speedY = 0.0f;
            float elapsed = 0.0f;
            float easeDuration = 0.5f;

            // If no renderer is visible when the squash and stretch ends, the loop is skipped and
            // the rocket is destroyed at once.
            while (IsVisible()) {
                float t = elapsed / easeDuration;
                t = Mathf.Clamp(t, 0.0f, 1.0f);

                // Vertical speed eases from 5 to 3 units per second over the first 0.5 s. After
                // that, t is clamped to 1, so the speed stays at 3.
                speedY = CalterelEasing.Sine.EaseInOut(5f, 3f, t);

                // Translate uses local axes, so after the turn the rocket climbs along its tilted
                // up direction. It also moves 0.01 in local z every frame, whatever the frame
                // time.
                Transform.Translate(0, speedY * Time.deltaTime, 0.01f);

                yield return null;

                elapsed += Time.deltaTime;
            }

            Destroy();
        }

        private IEnumerator ShowAnimated(float delay)
        {
            // The rocket becomes launchable only after the delay, so a Launch call during the wait
            // returns false.
            yield return new WaitForSeconds(delay);

            m_IsLaunchable = true;

            // This runs under its own name so that Launch can cancel the grow separately.
            CoroutineHelper.StartCoroutine("ShowAnimatedScaling",
                                           TransformAnimationUtil.ScaleTo(Transform, m_StartScale, 1.0f, CalterelEasing.Elastic.EaseOut));
        }

        /// <summary>
        /// This returns true if at least one renderer on this object or its children is visible to
        /// any camera. With no renderers, it returns false.
        /// </summary>
        private bool IsVisible()
        {
            var result = false;
            var renderers = GetComponentsInChildren<Renderer>();
            foreach (var renderer in renderers) {
                result = (renderer.isVisible) ? true : result;
            }

            return result;
        }
    }
}
