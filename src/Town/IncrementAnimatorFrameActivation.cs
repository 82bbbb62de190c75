/*
 * Advances the assigned MeshAnimator by one frame per tap, wrapping back to the first frame after
 * the last.
 */
using UnityEngine;
using CalterelMesh;

namespace Town
{
    public class IncrementAnimatorFrameActivation : MonoBehaviour, ITileActivation
    {
        [SerializeField] private MeshAnimator m_Animator;

        public void PlacedActivation(Tile tile)
        {
        }

        public void TappedActivation(Tile tile)
        {
            IncrementFrame();
        }

        public void Deactivate(Tile tile)
        {
        }

        private void IncrementFrame()
        {
            if (m_Animator)
            {
                int newIndex = m_Animator.CurrentIndex + 1;
                // Wraps past LastIndex: with LastIndex 3, taps step 0, 1, 2, 3, then back to 0.
                newIndex = newIndex > m_Animator.LastIndex ? 0 : newIndex;
                m_Animator.Jump(newIndex);
            }
            else
            {
                // Logs an error instead of throwing when the serialized animator field is
                // unassigned.
                Debug.LogError("Animator field hasn't been set!");
            }
        }
    }
}
