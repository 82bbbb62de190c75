/*
 * Toggles a chest between closed and open. Opening plays a sound, stretches the chest, swaps the
 * open and closed objects, and runs GrowRainbow. GrowRainbow shakes the chest, unfolds the rainbow
 * band containers and starts the endless PulseRainbow loop. Closing stops all coroutines, eases
 * the scale back to one and collapses the rainbow. m_IsOpen survives disabling, so OnEnable
 * rebuilds the finished open or closed pose directly, because OnDisable stopped every animation
 * that was running.
 */
using System.Collections;
using SagoAudio;
using Town.Utils;
using UnityEngine;

namespace Town
{
    public class TreasureChest : MonoBehaviour
    {
        [SerializeField]
        public AudioClip OpenSound;

        [SerializeField]
        public AudioClip CloseSound;

        [SerializeField]
        private GameObject m_Opened;

        [SerializeField]
        private GameObject m_Closed;

        [SerializeField]
        private Transform m_Rainbow;

        [SerializeField]
        private Transform[] m_RainbowBandContainers;

        [SerializeField]
        private Transform[] m_RainbowBands;

        /// <summary>
        /// Read by Toggle to pick the direction and by OnEnable to restore the matching end pose
        /// after the object was disabled.
        /// </summary>
        private bool m_IsOpen;

        private Transform m_Transform;
        private Transform Transform
        {
            get
            {
                // Looked up once and then cached in the field.
                return this.m_Transform = this.m_Transform ?? this.GetComponent<Transform>();
            }
        }

        private ParticleSystem m_SparkleParticles;
        private ParticleSystem SparkleParticles
        {
            get
            {
                // Takes the first ParticleSystem found on this object or its children, so the
                // sparkle effect must be that first one.
                return this.m_SparkleParticles = this.m_SparkleParticles ?? this.GetComponentInChildren<ParticleSystem>();
            }
        }

        /// <summary>
        /// Keeps the player of the last open sound so Close can cut it short.
        /// </summary>
        private AudioPlayer SoundPlayer { get; set; }

        public void Toggle()
        {
            if (this.m_IsOpen)
            {
                this.Close();
            }
            else
            {
                this.Open();
            }
        }

        /// <summary>
        /// Starts closed with the rainbow collapsed and no tilt. The OnEnable that follows repeats
        /// the closed setup because m_IsOpen is false.
        /// </summary>
        private void Awake()
        {
            this.m_Closed.SetActive(true);
            this.m_Opened.SetActive(false);
            this.HideRainbow();
            this.Transform.localRotation = Quaternion.identity;
            this.m_IsOpen = false;
        }

        private void OnEnable()
        {
            if (this.m_IsOpen)
            {
                // It's still opened when we leave the sandbox, so make it open.
                foreach (Transform container in this.m_RainbowBandContainers)
                {
                    // 0.4 is the container height that GrowRainbow ends at.
                    container.localScale = new Vector3(1f, 0.4f, 1f);
                }

                this.m_Opened.SetActive(true);
                this.m_Closed.SetActive(false);
                // Matches the 1.1 height GrowRainbow grows the chest to, with no tilt left from
                // shaking.
                this.Transform.localScale = new Vector3(1.0f, 1.1f, 1.0f);
                this.Transform.localRotation = Quaternion.identity;
                this.StartCoroutine(this.PulseRainbow());
                this.SparkleParticles.Play();

                this.m_IsOpen = true;
            }
            else
            {
                // Still closed.
                this.m_Closed.SetActive(true);
                this.m_Opened.SetActive(false);
                this.HideRainbow();
                this.SparkleParticles.Stop();
                this.SparkleParticles.Clear();
                this.Transform.localRotation = Quaternion.identity;
                // The size the closing tween ends at.
                this.Transform.localScale = Vector3.one;
                this.m_IsOpen = false;
            }
        }

        private void OnDisable()
        {
            // Ends Shake, PulseRainbow and any ScaleTo tweens part-way through. OnEnable then sets
            // the final poses directly instead of resuming them.
            this.StopAllCoroutines();
        }

        /// <summary>
        /// Runs over about 1.5 seconds. First the containers jump to height 5 in 0.1 s while the
        /// chest shakes by 1 degree for 0.75 s. Then a 0.5 degree shake, the rainbow pulse, the
        /// chest growing to 1.1 high and the containers settling to 0.4 all run for 0.75 s before
        /// the sparkles start.
        /// </summary>
        private IEnumerator GrowRainbow()
        {
            if (this.m_Rainbow)
            {
                foreach (Transform container in this.m_RainbowBandContainers)
                {
                    // Scale to close up rainbow.
                    this.StartCoroutine(TransformAnimationUtil.ScaleTo(container,
                        new Vector3(1f, 5f, 1f), 0.1f, CalterelEasing.Sine.EaseOut));
                }

                // Shake and grow.
                this.StartCoroutine(nameof(this.Shake), 1.0f);
                // Shake was started by name just above so that StopCoroutine with the same name
                // can end it after this wait.
                yield return new WaitForSeconds(0.75f);

                // Stop shaking.
                this.StopCoroutine(nameof(this.Shake));
                // Shake leaves the chest tilted at whatever half-swing it was on, so the rotation
                // is zeroed after each stop.
                this.Transform.localRotation = Quaternion.identity;

                // Shake again.
                this.StartCoroutine(nameof(this.Shake), 0.5f);
                // Runs until something stops all coroutines, such as Close or OnDisable.
                this.StartCoroutine(this.PulseRainbow());

                // Grow chest slightly to accommodate rainbow.
                this.StartCoroutine(TransformAnimationUtil.ScaleTo(this.Transform,
                    new Vector3(1.0f, 1.1f, 1.0f), 0.75f, CalterelEasing.Sine.EaseOut));
                    
                foreach (Transform container in this.m_RainbowBandContainers)
                {
                    // Scale to open up rainbow.
                    var targetScale = new Vector3(1.0f, 0.4f, 1.0f);
                    this.StartCoroutine(TransformAnimationUtil.ScaleTo(container, targetScale, 0.75f, CalterelEasing.Sine.EaseOut));
                }

                yield return new WaitForSeconds(0.75f);
                this.SparkleParticles.Play();
                this.StopCoroutine(nameof(this.Shake));
                this.Transform.localRotation = Quaternion.identity;
            }
        }

        /// <summary>
        /// Each band's height is 1 + 0.175 * sin(4 * (elapsed + 0.1 * i)). Heights swing between
        /// 0.825 and 1.175 with a period of about 1.57 s, and each band lags its neighbour by 0.1
        /// s, so a ripple runs across the bands.
        /// </summary>
        private IEnumerator PulseRainbow()
        {
            if (this.m_Rainbow)
            {
                // Pulse the rainbow.
                float elapsed = 0.0f;
                float speed = 4.0f;
                float bandSync = 0.1f;
                float scaleAmount = 0.175f;
                var startScale = new Vector3(1f, 1f, 1f);

                while (true)
                {
                    for (int i = 0; i < this.m_RainbowBands.Length; i++)
                    {
                        var band = this.m_RainbowBands[i];
                        var rangeOffset = Mathf.Sin((elapsed + (i * bandSync)) * speed);
                        var newScale = startScale;
                        newScale.y += rangeOffset * scaleAmount;
                        band.localScale = newScale;
                    }

                    elapsed += Time.deltaTime;
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Tilts half the amount first so the full swings that follow alternate evenly around
        /// upright. With 1 degree the chest sits at +0.5, then -0.5, then +0.5, changing every 0.05
        /// s until stopped.
        /// </summary>
        private IEnumerator Shake(float rotationAmount)
        {
            this.Transform.Rotate(0.0f, 0.0f, (rotationAmount * 0.5f));

            while (true)
            {
                yield return new WaitForSeconds(0.05f);
                this.Transform.Rotate(0.0f, 0.0f, (-1.0f * rotationAmount));
                yield return new WaitForSeconds(0.05f);
                this.Transform.Rotate(0.0f, 0.0f, (1.0f * rotationAmount));
            }
        }

        private void Open()
        {
            // Stops any running close tween or rainbow pulse so the opening animation does not
            // fight it.
            this.StopAllCoroutines();
            // Without both objects nothing changes, and m_IsOpen keeps its old value.
            if (this.m_Opened && this.m_Closed)
            {
                this.SoundPlayer = AudioManager.Instance.Play(this.OpenSound);
                // Overshoots to 1.2 high with an elastic ease. GrowRainbow starts easing it to 1.1
                // after its first 0.75 s wait, when this tween has just ended.
                this.StartCoroutine(TransformAnimationUtil.ScaleTo(
                    this.Transform, new Vector3(1.0f, 1.2f, 1.0f), 0.75f, CalterelEasing.Elastic.EaseOut));
                this.m_Opened.SetActive(true);
                this.m_Closed.SetActive(false);

                this.StartCoroutine(this.GrowRainbow());
                this.m_IsOpen = true;
            }
        }

        private void Close()
        {
            this.StopAllCoroutines();
            if (this.m_Opened && this.m_Closed)
            {
                if (this.SoundPlayer != null && this.SoundPlayer.IsPlaying)
                {
                    this.SoundPlayer.Stop();
                }
                AudioManager.Instance.Play(this.CloseSound);
                // The scale eases back to one over a second, while the object swap, rainbow
                // collapse and particle clearing happen at once.
                this.StartCoroutine(TransformAnimationUtil.ScaleTo(
                    this.Transform, Vector3.one, 1.0f, CalterelEasing.Elastic.EaseOut));
                this.m_Closed.SetActive(true);
                this.m_Opened.SetActive(false);
                this.HideRainbow();
                this.SparkleParticles.Stop();
                this.SparkleParticles.Clear();

                this.Transform.localRotation = Quaternion.identity;
                this.m_IsOpen = false;
            }
        }

        private void HideRainbow()
        {
            foreach (Transform container in this.m_RainbowBandContainers)
            {
                // Zero height hides the bands without disabling them. GrowRainbow and OnEnable
                // scale them back up.
                container.localScale = new Vector3(1f, 0f, 1f);
            }
        }
    }
}
