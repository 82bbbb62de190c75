/*
 * A barn cycles its child BarnAnimals, sorted by name, using its door mesh animator, where frame 0
 * is closed and frame 1 is open. With the doors closed, a call opens them, grows the current
 * animal and advances the index once it finishes. With the doors open, a call hides the previous
 * animal and closes them. Calling while the named "SwitchAnimal" coroutine runs cancels it, closes
 * the doors at once, hides the current animal and advances.
 */
namespace Town {
    using System.Collections;
    using System.Linq;
    using CalterelMesh;
    using SagoUtils;
    using UnityEngine;

    public class Barn : MonoBehaviour {
        // Caches
        private MeshAnimator m_MeshAnimator;
        private BarnAnimal[] m_BarnAnimals;
        private CoroutineHelper m_CoroutineHelper;

        private int m_CurrentAnimalIndex;

        public MeshAnimator MeshAnimator => m_MeshAnimator ?? (m_MeshAnimator = GetComponentInChildren<MeshAnimator>());

        public BarnAnimal[] BarnAnimals {
            get => m_BarnAnimals ?? (m_BarnAnimals = GetComponentsInChildren<BarnAnimal>());
            set => m_BarnAnimals = value;
        }

        private CoroutineHelper CoroutineHelper => m_CoroutineHelper ?? (m_CoroutineHelper = new CoroutineHelper(this));

        private void Awake() {
            // Sorting once in Awake makes the cycle follow object names rather than hierarchy
            // order.
            BarnAnimals = BarnAnimals.OrderBy(barnAnimal => barnAnimal.name).ToArray();
        }

        private void OnDisable() {
            // If the barn is disabled mid-show, the animal is snapped to full size and the index
            // is advanced, matching where the coroutine would have ended.
            if (CoroutineHelper.IsRunningCoroutine("SwitchAnimal")) {
                BarnAnimals[m_CurrentAnimalIndex].Show(true);
                // The index wraps, so with three animals index 2 goes to 0.
                m_CurrentAnimalIndex = m_CurrentAnimalIndex == BarnAnimals.Length - 1 ? 0 : m_CurrentAnimalIndex + 1;
            }

            CoroutineHelper.StopAllCoroutines();
        }

        public void SwitchAnimal() {
            if (!CoroutineHelper.IsRunningCoroutine("SwitchAnimal")) {
                CoroutineHelper.StartCoroutine("SwitchAnimal", SwitchAnimalCoroutine());
            }
            else {
                // stop all coroutines 
                CoroutineHelper.StopAllCoroutines();

                // close the barn doors and hide the current animal
                MeshAnimator.Jump(0);
                BarnAnimals[m_CurrentAnimalIndex].Hide();
                IncrementAnimalIndex();
            }
        }

        private IEnumerator SwitchAnimalCoroutine() {
            if (MeshAnimator.CurrentIndex == 0) {
                // open the barn doors
                MeshAnimator.Jump(1);

                // show the animal
                BarnAnimals[m_CurrentAnimalIndex].Show(false);

                while (BarnAnimals[m_CurrentAnimalIndex].IsAnimating) { yield return null; }

                // increment the m_CurrentAnimalIndex
                IncrementAnimalIndex();
            }
            else if (MeshAnimator.CurrentIndex == 1) {
                // The index was advanced after the last show, so the visible animal is the one
                // before it. For example, index 0 with three animals gives 2.
                var lastAnimalIndex = m_CurrentAnimalIndex == 0 ? BarnAnimals.Length - 1 : m_CurrentAnimalIndex - 1;

                // hide the previous animal
                BarnAnimals[lastAnimalIndex].Hide();

                // close the barn doors
                MeshAnimator.Jump(0);

                yield return null;
            }
        }

        /// <summary>
        /// Advances the animal index, wrapping from the last animal back to 0.
        /// </summary>
        private void IncrementAnimalIndex() { m_CurrentAnimalIndex = m_CurrentAnimalIndex == BarnAnimals.Length - 1 ? 0 : m_CurrentAnimalIndex + 1; }
    }
}
