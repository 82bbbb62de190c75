/*
 * Flies a plane off screen along its orientation, then puts it back under its start parent at zero
 * scale and raises FinishedFlight. Awake records the start parent, pose and wheel position that
 * ResetTransform restores. IsReadyForLaunch is false for the whole flight, so Launch calls made
 * during it are ignored. Show and Hide only change scale, and Show's scale-up runs as a named
 * CoroutineHelper coroutine so that OnDisable can find it and finish it.
 */
using System;
using System.Collections;
using SagoUtils;
using Town.Utils;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Town
{
    public class Plane : MonoBehaviour
    {
        public event Action<Plane> FinishedFlight;

        [SerializeField] private FlightOrientation m_FlightOrientation;
        
        private Transform m_Transform;
        private Transform m_WheelTransform;
        private MeshRenderer[] m_MeshRenderers;
        private TrailRenderer m_TrailRenderer;
        private CoroutineHelper m_CoroutineHelper;
        
        private float m_LaunchAngle;
        private Vector3 m_Scale = Vector3.one;
        private Vector3 m_Direction = Vector3.one;

        private Transform Transform => m_Transform ??= GetComponent<Transform>();
        private Transform WheelTransform => m_WheelTransform ??= Transform.Find("Wheel_Mesh");
        private bool IsReadyForLaunch { get; set; }
        private Transform StartParent { get; set; }
        private Vector3 StartLocalPosition { get; set; }
        private Vector3 WheelStartLocalPosition { get; set; }
        private Quaternion StartLocalRotation { get; set; }
        private MeshRenderer[] MeshRenderers => m_MeshRenderers ??= GetComponentsInChildren<MeshRenderer>();
        private TrailRenderer TrailRenderer => m_TrailRenderer ??= GetComponentInChildren<TrailRenderer>();
        private CoroutineHelper CoroutineHelper => m_CoroutineHelper ??= new CoroutineHelper(this);

        private void Awake()
        {
            SetOrientation();
            IsReadyForLaunch = true;
            StartParent = Transform.parent;
            StartLocalPosition = Transform.localPosition;
            StartLocalRotation = Transform.localRotation;
            WheelStartLocalPosition = WheelTransform.localPosition;
        }

        private void OnDisable()
        {
            // A Show cut off by disabling would leave a partial scale, so it is stopped and the
            // scale is set to one.
            if (CoroutineHelper.IsRunningCoroutine(nameof(ShowTransform)))
            {
                CoroutineHelper.StopCoroutine(nameof(ShowTransform));
                Transform.localScale = Vector3.one;
                IsReadyForLaunch = true;
            }
        }

        public void Launch()
        {
            if (IsReadyForLaunch)
            {
                StartCoroutine(LaunchRoutine());
            }
        }

        public void Hide()
        {
            Transform.localScale = Vector3.zero;
        }

        public void Show()
        {
            // Coroutines cannot start on an inactive object, so Show does nothing then; PlanePool
            // calls it again from OnEnable.
            if (gameObject.activeInHierarchy)
            {
                CoroutineHelper.StartCoroutine(nameof(ShowTransform), ShowTransform());
            }
        }
        
        private IEnumerator LaunchRoutine()
        {
            TrailRenderer.enabled = true;
            TrailRenderer.Clear();
            
            IsReadyForLaunch = false;
            // Reparenting to the root makes the flight independent of the parent's movement; z is
            // then shifted by -5 in world space.
            Transform.parent = Transform.root;
            var currentPosition = Transform.position;
            currentPosition.z -= 5;
            Transform.position = currentPosition;
            var duration = 2f;
            var maxSpeed = 50f;
            // These three run alongside the move: a scale to m_Scale in 0.25 s, the wheel raised
            // 0.1 over 1 s, and a turn by m_LaunchAngle over 1.5 s (0.75 of 2 s).
            StartCoroutine(TransformAnimationUtil.ScaleTo(Transform, m_Scale, 0.25f, CalterelEasing.Sine.EaseInOut));
            StartCoroutine(TransformAnimationUtil.MoveTo(WheelTransform, WheelTransform.localPosition + Vector3.up * 0.1f, 1f, CalterelEasing.Sine.EaseInOut));
            StartCoroutine(TransformAnimationUtil.Rotate2D(Transform, duration * 0.75f, m_LaunchAngle, CalterelEasing.Sine.EaseInOut));
            // Only this move is awaited: two seconds along m_Direction in world space, eased in
            // from 0 up to maxSpeed 50.
            yield return StartCoroutine(TransformAnimationUtil.TranslateTowards(Transform, m_Direction, Space.World, duration, 0f, maxSpeed, CalterelEasing.Sine.EaseIn));
            while (IsVisible())
            {
                // After the 2 s move, steps of 0.25 × 50 = 12.5 units every 0.25 s continue until
                // no renderer is visible.
                Transform.Translate(m_Direction * 0.25f * maxSpeed, Space.World);
                yield return new WaitForSeconds(0.25f);
            }
            // Waits the trail's lifetime so the trail fades out before it is disabled.
            yield return new WaitForSeconds(TrailRenderer.time);
            // If the start parent has been destroyed, the plane has nowhere to return to, so its
            // GameObject is destroyed.
            if (!StartParent)
            {
                Destroy(gameObject);
            }
            TrailRenderer.enabled = false;

            ResetTransform();
            // Raised after the reset, so handlers see the plane under its start parent at zero
            // scale; it becomes ready for launch only after the handlers have run.
            FinishedFlight?.Invoke(this);
            IsReadyForLaunch = true;
        }

        private bool IsVisible()
        {
            var isVisible = false;
            foreach (var meshRenderer in MeshRenderers)
            {
                isVisible = meshRenderer.isVisible ? true : isVisible;
            }
            return isVisible;
        }

        private void ResetTransform()
        {
            Transform.parent = StartParent;
            Transform.localPosition = StartLocalPosition;
            Transform.localRotation = StartLocalRotation;
            Transform.localScale = Vector3.zero;
            WheelTransform.localPosition = WheelStartLocalPosition;
        }

        private IEnumerator ShowTransform()
        {
            yield return StartCoroutine(TransformAnimationUtil.ScaleTo(Transform, m_Scale, 0.35f, CalterelEasing.Back.EaseOut));
        }
        
        private void SetOrientation()
        {
            // Right keeps normal scale, flies along +x and tilts 45 degrees; any other value,
            // Unknown included, mirrors x with scale (-1, 1, 1), flies along -x and tilts -45.
            if (m_FlightOrientation == FlightOrientation.Right)
            {
                m_Scale = Vector3.one;
                m_Direction = Vector3.right;
                m_LaunchAngle = 45f;
            }
            else
            {
                m_Scale = new Vector3(-1, 1, 1);
                m_Direction = Vector3.left;
                m_LaunchAngle = -45f;
            }
        }
        
        public enum FlightOrientation
        {
            Unknown,
            Right,
            Left
        } 
    }
}
