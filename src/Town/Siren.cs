/*
 * When Play is called, this flashes a siren twice. The MeshAnimator switches between frames 1 and
 * 0 while the Glow child's renderer turns on and off, 0.1 seconds per step. Play does nothing
 * while a flash is running, because the coroutine is named on a CoroutineHelper. OnDisable stops a
 * running flash and returns to the unlit state.
 */
using System.Collections;
using UnityEngine;
using CalterelMesh;
using SagoUtils;

namespace Town
{
    public class Siren : MonoBehaviour
    {
        private CoroutineHelper m_CoroutineHelper;
        private CoroutineHelper CoroutineHelper
        {
            get { return m_CoroutineHelper ?? (m_CoroutineHelper = new CoroutineHelper(this)); }
        }

        private MeshAnimator m_MeshAnimator;
        private MeshAnimator MeshAnimator
        {
            get { return m_MeshAnimator ?? (m_MeshAnimator = GetComponent<MeshAnimator>()); }
        }

        private MeshRenderer m_GlowMeshRenderer;
        private MeshRenderer GlowMeshRenderer
        {
            // This looks for a direct child named Glow with a MeshRenderer. The lookup happens on
            // first use and is then cached.
            get { return m_GlowMeshRenderer ?? (m_GlowMeshRenderer = transform.Find("Glow").GetComponent<MeshRenderer>()); }
        }

        private void OnDisable()
        {
            // Cleanup happens only when a flash was cut short. It leaves frame 0 showing and the
            // glow off, the same as a finished flash.
            if (CoroutineHelper.IsRunningCoroutine("PlaySiren")) {
                CoroutineHelper.StopCoroutine("PlaySiren");
                GlowMeshRenderer.enabled = false;
                MeshAnimator.Jump(0);
            }
        }

        public void Play()
        {
            if (!CoroutineHelper.IsRunningCoroutine("PlaySiren")) {
                CoroutineHelper.StartCoroutine("PlaySiren", PlaySiren());
            }
        }

        private IEnumerator PlaySiren()
        {
            // If either component is missing, the coroutine ends at once and nothing flashes.
            if (MeshAnimator && GlowMeshRenderer) {
                MeshAnimator.Jump(1);
                GlowMeshRenderer.enabled = true;

                yield return new WaitForSeconds(0.1f);

                MeshAnimator.Jump(0);
                GlowMeshRenderer.enabled = false;

                yield return new WaitForSeconds(0.1f);

                MeshAnimator.Jump(1);
                GlowMeshRenderer.enabled = true;

                yield return new WaitForSeconds(0.1f);

                // The sequence ends on the unlit frame with the glow off, so the next Play starts
                // from the same state.
                MeshAnimator.Jump(0);
                GlowMeshRenderer.enabled = false;
            }
        }
    }
}
