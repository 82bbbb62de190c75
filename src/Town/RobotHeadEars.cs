/*
 * On the first Activate call, this slides the two ears outward by 0.185 local units with an
 * elastic ease. Disabling the object stops that slide part-way. If the object is enabled again
 * after activation, OnEnable sets the ear x positions directly instead of animating them. Awake
 * clears the activated flag.
 */
using System.Collections;
using UnityEngine;
using Town.Utils;

namespace Town
{
    public class RobotHeadEars : MonoBehaviour
    {
        [SerializeField] private Transform m_LeftEar;
        [SerializeField] private Transform m_RightEar;

        private bool m_IsActivated = false;

        private void OnEnable()
        {
            if (m_IsActivated) {
                if (m_LeftEar && m_RightEar) {
                    // These are absolute x values, so they match Activate's end point only when
                    // the ears started at x = 0. For example, a left ear at 0 ends at -0.185
                    // either way.
                    var xPos = 0.185f;
                    var leftPosition = m_LeftEar.localPosition;
                    leftPosition.x = -xPos;
                    var rightPosition = m_RightEar.localPosition;
                    rightPosition.x = xPos;

                    m_LeftEar.localPosition = leftPosition;
                    m_RightEar.localPosition = rightPosition;
                }
            }
        }

        private void OnDisable()
        {
            StopAllCoroutines();
        }

        private void Awake()
        {
            m_IsActivated = false;
        }

        public void Activate()
        {
            if (!m_IsActivated) {
                // If either ear is unassigned, nothing moves and the flag stays false, so a later
                // call can try again.
                if (m_LeftEar && m_RightEar) {
                    var xPos = 0.185f;
                    var leftPosition = m_LeftEar.localPosition;
                    var rightPosition = m_RightEar.localPosition;
                    leftPosition.x -= xPos;
                    rightPosition.x += xPos;

                    // Both moves run at the same time over 1 second. The flag is set straight away
                    // and does not wait for the moves to finish.
                    StartCoroutine(TransformAnimationUtil.MoveTo(m_LeftEar, leftPosition, 1.0f, CalterelEasing.Elastic.EaseOut));
                    StartCoroutine(TransformAnimationUtil.MoveTo(m_RightEar, rightPosition, 1.0f, CalterelEasing.Elastic.EaseOut));

                    m_IsActivated = true;
                }
            }
        }

        private IEnumerator ActivateCoroutine()
        {
            yield return null;
        }
    }
}
