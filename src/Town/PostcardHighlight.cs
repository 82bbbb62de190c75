/*
 * Per-card highlight that tilts and scales its own transform by an amount t from
 * PostcardHighlighter. t is clamped to 0..1 and eased with a sine curve. The eased value maps
 * rotation linearly from 0 to TargetRotation degrees and scale from 1 to TargetScale.
 */
using UnityEngine;
using CalterelEasing;

namespace Town
{
    namespace Menu
    {
        public class PostcardHighlight : MonoBehaviour
        {
            [SerializeField, Range(-7f, 7f)]
            private float m_TargetRotation;
            private float TargetRotation
            {
                get
                {
                    return m_TargetRotation;
                }
            }

            [SerializeField, Range(1f, 2f)]
            private float m_TargetScale;
            private float TargetScale
            {
                get
                {
                    return m_TargetScale;
                }
            }

            private float Rotation
            {
                get
                {
                    return Transform.eulerAngles.z;
                }
                set
                {
                    // Writes z only, so any x and y rotation is cleared.
                    Transform.eulerAngles = value * Vector3.forward;
                }
            }

            private float Scale
            {
                get
                {
                    // z equals x and y, because the setter writes the same value to all three
                    // axes.
                    return Transform.localScale.z;
                }
                set
                {
                    Transform.localScale = value * Vector3.one;
                }
            }

            private Transform m_Transform;
            private Transform Transform
            {
                get
                {
                    m_Transform = m_Transform ?? GetComponent<Transform>();
                    return m_Transform;
                }
            }

            #region Methods

            public void UpdateHighlight(float t)
            {
                // An eased value of 0.5 with TargetRotation 6 and TargetScale 1.4 gives 3 degrees
                // and scale 1.2; t outside 0..1 is clamped first.
                float easedT = Sine.EaseInOut(0f, 1f, UnityEngine.Mathf.Clamp01(t));
                Rotation = easedT * TargetRotation;
                Scale = 1f + easedT * (TargetScale - 1f);
            }

            #endregion
        }
    }
}
