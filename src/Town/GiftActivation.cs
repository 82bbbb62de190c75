/*
 * Activation for a gift tile: a tap makes the gift swell, then plays an explosion sound and
 * particle effect and raises OnActivate with the tile. TappedActivation runs ExplodeAsync on the
 * tile's CoroutineRunner when a tile is given, otherwise on this component. IsExploding is set
 * when the explosion starts and never cleared in this class, so each instance explodes once.
 * Enabling the component raises OnRevealGift. Placement and deactivation do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SagoTouch;
using SagoAudio;
using SagoCore;

namespace Town
{
    public class GiftActivation : MonoBehaviour, ITileActivation
    {

        public event System.Action<Tile> OnActivate;
        public event System.Action<GiftActivation> OnRevealGift;

        [SerializeField] public AudioClip ExplosionSound;
        [SerializeField] public ParticleSystem ExplosionEffect;

        private Transform m_Transform;
        public Transform Transform
        {
            get
            {
                m_Transform = m_Transform ?? GetComponent<Transform>();
                return m_Transform;
            }
        }

        private bool IsExploding { get; set; }

        void OnEnable()
        {
            OnRevealGift?.Invoke(this);
        }

        public void PlacedActivation(Tile tile)
        {

        }

        public void TappedActivation(Tile tile)
        {
            if (!IsExploding)
            {
                if (tile != null)
                {
                    // The tile's CoroutineRunner must be assigned here, since it is used without a
                    // check.
                    tile.CoroutineRunner.StartCoroutine(ExplodeAsync(tile));
                }
                else
                {
                    StartCoroutine(ExplodeAsync(tile));
                }
            }
        }

        public void Deactivate(Tile tile)
        {

        }

        private IEnumerator ExplodeAsync(Tile tile)
        {
            IsExploding = true;
            float timer = 0;
            float explodeTime = 0.35f;
            // Gives the first Bouncer among the children an upward impulse of 0.25 and sets its
            // Target to (1.5, 1.5) before the wait.
            GetComponentInChildren<Bouncer>().AddImpulse(Vector2.up * 0.25f);
            GetComponentInChildren<Bouncer>().Target = Vector2.one * 1.5f;
            // Waits on frame time until just over 0.35 s has passed; at 60 fps that is about 22
            // frames.
            while (timer <= explodeTime)
            {
                timer += Time.deltaTime;
                yield return null;
            }
            AudioManager.Instance.Play(ExplosionSound);
            if (tile != null)
            {
                // Reparents the effect under the tile with unit local scale before it plays;
                // without a tile it plays where it already is.
                ExplosionEffect.GetComponent<Transform>().parent = tile.Transform;
                ExplosionEffect.GetComponent<Transform>().localScale = Vector3.one;
            }
            ExplosionEffect.Play();

            OnActivate?.Invoke(tile);
        }
    }
}
