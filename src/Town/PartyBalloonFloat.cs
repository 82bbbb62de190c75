/*
 * Pooled balloon that scales in, drifts up and sideways, and then either pops, by touch or at
 * random, or leaves the view, after which it returns itself to GameObjectPool. Release picks a
 * mesh and starts Appear and Float together, and Float moves the balloon each frame until
 * IsVisible is false. Pop and Float share m_IsPopping so that only Pop calls Destroy while a pop
 * is under way. Destroy reruns Awake so the object goes back to the pool hidden and ready for the
 * next Release.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SagoAudio;
using CalterelMesh;
using SagoTouch;
using SagoUtils;
using Town.Utils;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Town
{
    public class PartyBalloonFloat : MonoBehaviour, IPooledObject
    {
        [SerializeField] public List<AudioClip> PopSounds;
        [SerializeField] private Mesh[] m_BalloonMeshes;
        
        private Transform m_Transform;
        private Transform m_StemTransform;
        private MeshAnimator m_StemMeshAnimator;
        private MeshAnimator m_PopMeshAnimator;
        private MeshRenderer[] m_MeshRenderers;
        private MeshRenderer m_PopRenderer;
        private TouchArea m_TouchArea;
        private TouchAreaObserver m_TouchAreaObserver;
        
        public GameObjectPool GameObjectPool { get; set; }

        private Transform Transform => m_Transform ??= GetComponent<Transform>();
        private Transform StemTransform => m_StemTransform ??= StemMeshAnimator.GetComponent<Transform>();
        private MeshAnimator StemMeshAnimator => m_StemMeshAnimator ??= Transform.Find("StemAnimator").GetComponent<MeshAnimator>();
        private MeshAnimator PopMeshAnimator => m_PopMeshAnimator ??= Transform.Find("PopAnimator").GetComponent<MeshAnimator>();
        private MeshRenderer[] MeshRenderers => m_MeshRenderers ??= GetComponentsInChildren<MeshRenderer>();
        private MeshRenderer PopRenderer => m_PopRenderer ??= PopMeshAnimator.GetComponentInChildren<MeshRenderer>();
        private TouchArea TouchArea => m_TouchArea ??= GetComponent<TouchArea>();
        private TouchAreaObserver TouchAreaObserver => m_TouchAreaObserver ??= GetComponent<TouchAreaObserver>();
        
        private bool m_IsFloating;
        private bool m_IsPopping;

        private void Awake()
        {
            Transform.localScale = Vector3.zero;
            PopRenderer.enabled = false;
            TouchAreaObserver.TouchDownDelegate = (touchArea, touch) =>
            {
                StartCoroutine(Pop());
            };
        }

        public void Destroy()
        {
            // Reruns the Awake setup (zero scale, pop renderer off, touch handler set) so the
            // pooled object is reset before the pool takes it back.
            Awake();
            StopAllCoroutines();
            m_IsFloating = false;
            GameObjectPool.Destroy(gameObject);
        }

        public void Release()
        {
            if (TouchArea.Camera == null)
            {
                // Uses Camera.main when there is one, otherwise the camera of a TileFactory above
                // this object.
                TouchArea.Camera = Camera.main ?? GetComponentInParent<TileFactory>().Camera;
            }
            
            // m_IsFloating is set inside Float, so a second Release during a flight starts nothing
            // new.
            if (!m_IsFloating)
            {
                SetRandomColour();
                StartCoroutine(Appear());
                StartCoroutine(Float());
            }
        }

        private IEnumerator Appear()
        {
            StemMeshAnimator.Play();
            yield return StartCoroutine(TransformAnimationUtil.ScaleTo(Transform, Vector3.one, 0.15f, CalterelEasing.Sine.EaseInOut));
            yield return StartCoroutine(TransformAnimationUtil.ScaleTo(StemTransform, Vector3.one, 0.5f, CalterelEasing.Sine.EaseInOut));
        }
        
        private IEnumerator Float()
        {
            m_IsFloating = true;
            var speedY = 0f;
            var speedX = 0f;
            var maxSpeedX = Random.Range(0.25f, 1.5f);
            // Random sign, so the drift goes left or right, starting at 0.25 to 1.5 units per
            // second.
            maxSpeedX *= Random.value > 0.5f ? 1f : -1f;
            var elapsed = 0f;
            var easeDuration = 1f;
            var attemptedPop = false;
            var popTime = Random.Range(0.8f, 1.5f);
            while (IsVisible())
            {
                // Over the first second t runs from 0 to 1 and then stays at 1, easing vertical
                // speed from 2 toward 0.5 and sideways speed from maxSpeedX toward 0.
                var t = elapsed / easeDuration;
                t = Mathf.Clamp(t, 0, 1);
                speedY = CalterelEasing.Sine.EaseInOut(2f, 0.5f, t);
                speedX = CalterelEasing.Sine.EaseInOut(maxSpeedX, 0f, t);
                // x and y are scaled by Time.deltaTime, but z moves 0.01 every frame.
                Transform.Translate(speedX * Time.deltaTime, speedY * Time.deltaTime, 0.01f);
                yield return null;
                elapsed += Time.deltaTime;
                if (!attemptedPop && elapsed > popTime)
                {
                    // The int Random.Range returns 0 to 9, so values 0 to 5 give a 6 in 10 chance;
                    // this is tried once, after popTime of 0.8 to 1.5 s.
                    if (Random.Range(0, 10) <= 5) // random chance to pop
                    {
                        StartCoroutine(Pop());
                    }

                    attemptedPop = true;
                }
            }

            // A running Pop calls Destroy itself when its animation ends.
            if (!m_IsPopping)
            {
                Destroy();
            }
        }

        private bool IsVisible()
        {
            var isVisible = false;
            foreach (var meshRenderer in MeshRenderers)
            {
                isVisible = meshRenderer.isVisible ? true : isVisible;
            }

            // Any axis below 0.1 counts as visible, so the loop keeps going while the balloon is
            // still near its zero starting scale.
            isVisible = Transform.localScale.x < 0.1f ? true : isVisible;
            isVisible = Transform.localScale.y < 0.1f ? true : isVisible;
            isVisible = Transform.localScale.z < 0.1f ? true : isVisible;
            return isVisible;
        }

        private void SetRandomColour()
        {
            if (m_BalloonMeshes != null && m_BalloonMeshes.Length > 0)
            {
                var randomIndex = Random.Range(0, m_BalloonMeshes.Length);
                var randomMesh = m_BalloonMeshes[randomIndex];
                // Needs a child named Rubber with a MeshFilter.
                Transform.Find("Rubber").GetComponent<MeshFilter>().mesh = randomMesh;
            }
        }

        private IEnumerator Pop()
        {
            // Touch and the random pop can both start Pop; the sound plays only for the first.
            if (!m_IsPopping)
            {
                AudioManager.Instance.Play(PopSounds[Random.Range(0, PopSounds.Count)]);
            }
            m_IsPopping = true;
            foreach (var meshRenderer in MeshRenderers)
            {
                // During the pop only PopRenderer is shown; afterwards every renderer except
                // PopRenderer is turned back on for reuse.
                meshRenderer.enabled = meshRenderer == PopRenderer ? true : false;
            }
            PopMeshAnimator.Play();
            while (PopMeshAnimator.IsPlaying)
            {
                yield return null;
            }
            foreach (var meshRenderer in MeshRenderers)
            {
                meshRenderer.enabled = meshRenderer == PopRenderer ? false : true;
            }
            m_IsPopping = false;

            Destroy();
            yield break;
        }
    }
}
