/*
 * Drives one plant. Grow pops the stem up, steps its mesh animation frame by frame with a bounce
 * on each step, then hides the stem and elastically scales the veggie to its recorded start scale.
 * After that, Explode can splat it. Explode hides the veggie, plays the splatter particles, waits
 * for them to end, resets the stem and calls back. IsGrown, IsExplodable and IsReadyForReset are
 * the public state, and OnDisable settles a half-run sequence because it stops all coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using SagoAudio;
using CalterelMesh;
using Town.Utils;
using UnityEngine;

namespace Town
{
    public class Veggie : MonoBehaviour
    {
        [SerializeField]
        public List<AudioClip> SproutSounds;

        [SerializeField]
        public AudioClip StemSound;

        [SerializeField]
        public AudioClip GrowSound;

        [SerializeField]
        public AudioClip SplatSound;

        [SerializeField]
        public ParticleSystem ExtraParticles;

        [SerializeField]
        private float m_GrowTime = 2.0f;

        /// <summary>
        /// Set true as GrowSequence begins. Only Awake in this class sets it false, so a later Grow
        /// does nothing unless a caller resets it.
        /// </summary>
        public bool IsGrown { get; set; }
        public bool IsExplodable { get; set; }
        /// <summary>
        /// Set once the stem has been reset after a splat.
        /// </summary>
        public bool IsReadyForReset { get; set; }

        private Transform m_VeggieTransform;
        private Transform VeggieTransform
        {
            get
            {
                // Found by path under this object, so the object must keep Container/Veggie and
                // Container/Stem children.
                return this.m_VeggieTransform = this.m_VeggieTransform ?? this.transform.Find("Container/Veggie");
            }
        }

        private Transform m_StemTransform;
        private Transform StemTransform
        {
            get
            {
                return this.m_StemTransform = this.m_StemTransform ?? this.transform.Find("Container/Stem");
            }
        }

        private MeshAnimator m_StemMeshAnimator;
        private MeshAnimator m_BloomAnimator;
        private Bouncer m_Bouncer;
        private MeshRenderer m_StemRenderer;
        private ParticleSystem m_SplatterParticles;

        private MeshRenderer StemRenderer
        {
            get
            {
                return this.m_StemRenderer = this.m_StemRenderer ?? this.StemMeshAnimator.GetComponentInChildren<MeshRenderer>();
            }
        }

        private MeshAnimator StemMeshAnimator
        {
            get
            {
                return this.m_StemMeshAnimator = this.m_StemMeshAnimator ?? this.GetComponentInChildren<MeshAnimator>();
            }
        }

        private Bouncer Bouncer
        {
            get
            {
                return this.m_Bouncer = this.m_Bouncer ?? this.GetComponentInChildren<Bouncer>();
            }
        }

        private Vector3 VeggieStartScale { get; set; }
        private Vector3 StemStartScale { get; set; }

        private ParticleSystem SplatterParticles
        {
            get
            {
                // Passing true includes inactive children. The splatter effect must be the first
                // ParticleSystem on this object or below it.
                return this.m_SplatterParticles = this.m_SplatterParticles ?? this.GetComponentInChildren<ParticleSystem>(true);
            }
        }

        /// <summary>
        /// Start scales are recorded before being zeroed so the grow tweens have a target. Veggie
        /// and stem both start invisible.
        /// </summary>
        private void Awake()
        {
            this.IsGrown = false;
            this.IsExplodable = false;
            this.IsReadyForReset = false;
            this.Bouncer.Target = Vector3.one;
            this.VeggieStartScale = this.VeggieTransform.localScale;
            this.VeggieTransform.localScale = Vector3.zero;
            this.StemRenderer.enabled = false;
            this.StemStartScale = this.StemTransform.localScale;
            this.StemTransform.localScale = Vector3.zero;
        }

        private void OnDisable()
        {
            this.StopAllCoroutines();
            // A splat in progress is finished at once here, because ExplodeSequence stops with the
            // coroutines. On this path the callback passed to Explode is not called.
            if (this.SplatterParticles.isPlaying)
            {
                // Reset immediately if particles are playing.
                this.StemMeshAnimator.Jump(0);
                this.StemRenderer.enabled = false;
                // Stores the stem's current scale as its start scale and then zeroes it, the same
                // steps ExplodeSequence ends with.
                this.StemStartScale = this.StemTransform.localScale;
                this.StemTransform.localScale = Vector3.zero;
                this.IsReadyForReset = true;
                return;
            }
            else if (this.IsGrown)
            {
                // Just hide the stem at its full scale and bring back the veggie, but the player
                // can still blow it up.
                this.StemRenderer.enabled = false;
                // When disabled during or after growth, the stem and veggie jump to their end
                // scales and the veggie becomes explodable, which skips a half-run GrowSequence to
                // its end.
                this.StemTransform.localScale = this.StemStartScale;
                this.VeggieTransform.localScale = this.VeggieStartScale;
                this.IsExplodable = true;
            }
        }

        public void Grow()
        {
            if (!this.IsGrown)
            {
                this.StartCoroutine(this.GrowSequence());
            }
        }

        public void Explode(System.Action callback)
        {
            // Ignored until growth reaches the point where the stem pops off. It is ignored again
            // once a splat has begun, because the flag is cleared here.
            if (this.IsExplodable)
            {
                // Stops a veggie scale tween that may still be running, so it cannot regrow the
                // veggie after it is hidden.
                this.StopAllCoroutines();
                this.IsExplodable = false;
                this.StartCoroutine(this.ExplodeSequence(callback));
            }
        }

        private IEnumerator GrowSequence()
        {
            this.IsGrown = true;
            // Splits the grow time into one wait per animation frame plus one for the first pop.
            // With 2 seconds and 7 frames, each wait is 0.25 s.
            var growDelay = this.m_GrowTime / (this.StemMeshAnimator.Animation.Frames.Length + 1);
            this.StemRenderer.enabled = true;
            this.StartCoroutine(TransformAnimationUtil.ScaleTo(this.StemTransform,
                this.StemStartScale, 1f, CalterelEasing.Elastic.EaseOut));

            // Stem pops up, and the sprouting begins.
            if (this.SproutSounds.Count > 0)
            {
                AudioManager.Instance.Play(this.SproutSounds[Random.Range(0, this.SproutSounds.Count)]);
            }
            yield return new WaitForSeconds(growDelay);
            AudioManager.Instance.Play(this.StemSound);
            // Advances one frame per step up to the last frame, with an upward bounce of 0.08 on
            // each step.
            while (this.StemMeshAnimator.CurrentIndex != this.StemMeshAnimator.LastIndex)
            {
                this.StemMeshAnimator.Jump(this.StemMeshAnimator.CurrentIndex + 1);
                this.Bouncer.AddImpulse(Vector2.up * 0.08f);
                yield return new WaitForSeconds(growDelay);
            }

            // Stem pops off, and the veggie redisplays.
            AudioManager.Instance.Play(this.GrowSound);
            this.StemRenderer.enabled = false;
            // The veggie can be splatted from here on, even while it is still scaling up.
            this.IsExplodable = true;
            // Yielding the started coroutine makes GrowSequence wait until the veggie tween
            // finishes.
            yield return this.StartCoroutine(TransformAnimationUtil.ScaleTo(this.VeggieTransform,
                this.VeggieStartScale, 1f, CalterelEasing.Elastic.EaseOut));
        }

        private IEnumerator ExplodeSequence(System.Action callback)
        {
            AudioManager.Instance.Play(this.SplatSound);

            // Hide the veggie and start blowing it up.
            this.VeggieTransform.localScale = Vector3.zero;
            this.SplatterParticles.Play();

            // Play any extra particles if specified.
            if (this.ExtraParticles != null)
            {
                this.ExtraParticles.Play();
            }

            // Wait until particles stop
            while (this.SplatterParticles.isPlaying)
            {
                // Polls once per frame, so the stem reset below waits for the splatter to end.
                yield return null;
            }

            // Reset the stem after the veggie is gone.
            this.StemMeshAnimator.Jump(0);
            this.StemRenderer.enabled = false;
            // The stem scale is stored and then zeroed, so the next Grow tweens it back up from
            // nothing.
            this.StemStartScale = this.StemTransform.localScale;
            this.StemTransform.localScale = Vector3.zero;
            this.IsReadyForReset = true;
            // Invoked without a null check, so Explode needs a non-null callback.
            callback.Invoke();
        }
    }
}
