/*
 * Moves a character to a target's local position with an elastic ease and then back to its start,
 * and a Play during the animation restarts it from wherever the character is.
 */
using System.Collections;
using SagoUtils;
using Town.Utils;
using UnityEngine;

namespace Town
{
    public class PopUpCharacter : MonoBehaviour
    {
        [SerializeField] private Transform m_Character;
        [SerializeField] private Transform m_Target;
        
        private CoroutineHelper m_CoroutineHelper;

        private CoroutineHelper CoroutineHelper => m_CoroutineHelper ?? (m_CoroutineHelper = new CoroutineHelper(this));
        /// <summary>
        /// Recorded in Awake; PopUp returns the character here after each pop.
        /// </summary>
        private Vector3 CharacterLocalStartPosition { get; set; }

        private void Awake()
        {
            if (m_Character)
            {
                CharacterLocalStartPosition = m_Character.localPosition;
            }
        }

        public void Play()
        {
            if (m_Character && m_Target)
            {
                if (!CoroutineHelper.IsRunningCoroutine("PopUp"))
                {
                    CoroutineHelper.StartCoroutine("PopUp", PopUp());
                }
                else
                {
                    // Stops the named PopUp and also the MoveTo tweens it started on this
                    // component, so two tweens never drive m_Character at once.
                    CoroutineHelper.StopAllCoroutines();
                    StopAllCoroutines();
                    CoroutineHelper.StartCoroutine("PopUp", PopUp());
                }
            }
        }

        private IEnumerator PopUp()
        {
            // Read on each run, so moving m_Target between plays changes where the character goes.
            var targetPosition = m_Target.localPosition;
            yield return StartCoroutine(TransformAnimationUtil.MoveTo(m_Character, targetPosition, 0.7f, CalterelEasing.Elastic.EaseOut));
            yield return StartCoroutine(TransformAnimationUtil.MoveTo(m_Character, CharacterLocalStartPosition, 0.35f, CalterelEasing.Sine.EaseInOut));
        }
    }
}
