/*
 * Pops a dragon out of the castle, has it breathe fire and then smoke, and tucks it back, with
 * sounds at the pop and the fire. Play picks a random facing and starts the PopUp sequence on the
 * coroutine helper. A repeat call while the sequence runs stops every coroutine and restarts it
 * from wherever the dragon is, keeping its facing. The scale and move tweens run on this
 * component's own coroutines, which is why OnDisable stops both sets before restoring the start
 * position and scale captured in Awake.
 */
using UnityEngine;
using System.Collections;
using SagoDebug;
using Town.Utils;
using SagoAudio;
using SagoUtils;

namespace Town
{
    public class Castle : MonoBehaviour
    {
        [SerializeField]
        public AudioClip PopupSound;
        [SerializeField]
        public AudioClip FireSound;

        CoroutineHelper m_CoroutineHelper;
        CoroutineHelper CoroutineHelper { get { return m_CoroutineHelper = m_CoroutineHelper ?? new CoroutineHelper(this); } }
       
        Transform m_DragonTransform;
        Transform DragonTransform { get { return m_DragonTransform = m_DragonTransform ?? transform.Find("Dragon"); } }
       
       
        Transform m_Target;
        Transform Target { get { return m_Target = m_Target ?? transform.Find("Target"); } }

        Vector3 m_DragonLocalStartPosition;
        Vector3 m_DragonLocalStartScale;

        ParticleSystem m_FireParticles;
        /// <summary>
        /// Both particle systems are found by name under the dragon on first use and cached.
        /// </summary>
        ParticleSystem FireParticles { get { return m_FireParticles = m_FireParticles ?? DragonTransform.Find("FireParticles").GetComponent<ParticleSystem>(); } }

        ParticleSystem m_SmokeParticles;
        ParticleSystem SmokeParticles { get { return m_SmokeParticles = m_SmokeParticles ?? DragonTransform.Find("SmokeParticles").GetComponent<ParticleSystem>(); } }

        void Awake()
        {
            m_DragonLocalStartPosition = DragonTransform.localPosition;
            m_DragonLocalStartScale = DragonTransform.localScale;
        }

        void OnDisable()
        {
            StopAllCoroutines();
            CoroutineHelper.StopAllCoroutines();

            DragonTransform.localPosition = m_DragonLocalStartPosition;
            DragonTransform.localScale = m_DragonLocalStartScale;
        }

        public void Play()
        {
            if(!CoroutineHelper.IsRunningCoroutine("PopUp"))
            {
                FlipDragonRandomly();
                CoroutineHelper.StartCoroutine("PopUp", PopUp());
            }
            else
            {
                CoroutineHelper.StopAllCoroutines();
                StopAllCoroutines();
                    
                // Fire starts at once here, then again 0.3 s into the restarted sequence.
                FireParticles.Play();
                CoroutineHelper.StartCoroutine("PopUp", PopUp());
            }
        }

        IEnumerator PopUp()
        {
            AudioManager.Instance.Play(PopupSound);

            Vector3 targetPosition = new Vector3(0, 0.35f, m_DragonLocalStartPosition.z);
            Vector3 targetScale = Vector3.one;

            // Scale runs unawaited alongside the move; the 0.3 s wait below starts the fire while
            // both elastic tweens are still going.
            StartCoroutine(TransformAnimationUtil.ScaleTo(DragonTransform, targetScale, 0.7f, CalterelEasing.Elastic.EaseOut));
            StartCoroutine(TransformAnimationUtil.MoveTo(DragonTransform, targetPosition, 0.7f, CalterelEasing.Elastic.EaseOut));

            yield return new WaitForSeconds(0.3f);

            AudioManager.Instance.Play(FireSound);

            FireParticles.Play();

            // Waits use each system's configured duration, so changing a system's duration retimes
            // the rest of the sequence.
            yield return new WaitForSeconds(FireParticles.main.duration);

            SmokeParticles.Play();

            yield return new WaitForSeconds(SmokeParticles.main.duration);

            yield return new WaitForSeconds(0.3f);

            StartCoroutine(TransformAnimationUtil.ScaleTo(DragonTransform, m_DragonLocalStartScale, 0.35f, CalterelEasing.Sine.EaseInOut));
            yield return StartCoroutine(TransformAnimationUtil.MoveTo(DragonTransform, m_DragonLocalStartPosition, 0.35f, CalterelEasing.Sine.EaseInOut));
        }

        void FlipDragonRandomly()
        {
            Vector3 fireParticlesPosition = FireParticles.transform.localPosition;
            Vector3 smokeParticlesPosition = SmokeParticles.transform.localPosition;

            // Half the time the dragon faces the other way, through a 180-degree turn about Y in
            // world space.
            if(Random.value > 0.5f)
            {
                DragonTransform.rotation = Quaternion.Euler(0, 180, 0);

                // With the dragon turned, its local z points the opposite way, so negating the
                // offset keeps the particles on the same world-space side as in the unturned case.
                fireParticlesPosition.z = -0.1f;
                smokeParticlesPosition.z = -0.1f;
            }
            else
            {
                DragonTransform.rotation = Quaternion.identity;

                fireParticlesPosition.z = 0.1f;
                smokeParticlesPosition.z = 0.1f;
            }

            FireParticles.transform.localPosition = fireParticlesPosition;
            SmokeParticles.transform.localPosition = smokeParticlesPosition;
        }
    }
}
