/*
 * Once Play is called, this makes each SmokeStack on this object or its children puff in turn.
 * After a one-second delay, one stack puffs each second, looping while the object stays enabled.
 * The smoking flag is kept across a disable, so enabling the object again restarts the sequence
 * from the first stack after the same delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Town.Utils;

namespace Town
{
    public class SmokeStacksController : MonoBehaviour
    {
        private SmokeStack[] m_SmokeStacks;
        private SmokeStack[] SmokeStacks
        {
            // The stacks are found on first use and the array is kept, so stacks added later are
            // not included.
            get { return m_SmokeStacks ?? (m_SmokeStacks = GetComponentsInChildren<SmokeStack>()); }
        }

        private bool m_IsSmoking = false;

        private void OnEnable()
        {
            if (m_IsSmoking) {
                StartCoroutine(SmokeSequence());
            }
        }

        private void OnDisable()
        {
            StopAllCoroutines();
        }

        public void Play()
        {
            if (!m_IsSmoking) {
                m_IsSmoking = true;

                StartCoroutine(SmokeSequence());
            }
        }

        private IEnumerator SmokeSequence()
        {
            yield return new WaitForSeconds(1.0f);

            while (true) {
                foreach (var stack in SmokeStacks) {
                    stack.EmitSmoke();

                    // Each puff takes about 0.45 s (three 0.15 s steps), so it ends before the
                    // next stack starts.
                    yield return new WaitForSeconds(1.0f);
                }
            }
        }
    }
}
