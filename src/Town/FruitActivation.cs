/*
 * Hides every Fruit child at Start, then on placement reveals them one at a time in random order,
 * 0.15 s apart. Each tap drops one random fruit that reports IsReadyToFall. IsInitialized marks
 * fruits already revealed, so TransitionIn draws only from the rest and stops when none remain.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

namespace Town
{
    public class FruitActivation : MonoBehaviour, ITileActivation
    {
        private Fruit[] m_Fruits;

        private Fruit[] Fruits
        {
            get { return m_Fruits ?? (m_Fruits = this.GetComponentsInChildren<Fruit>()); }
        }


        private void Start()
        {
            foreach (var fruit in this.Fruits)
            {
                fruit.Hide(true);
            }
        }

        public void PlacedActivation(Tile tile)
        {
            // Runs on this component, so deactivating its GameObject stops the reveal part-way.
            this.StartCoroutine(this.TransitionIn());
        }

        public void TappedActivation(Tile tile)
        {
            var availableFruits = this.Fruits.Where(f => f.IsReadyToFall).ToArray();
            int randomIndex = Random.Range(0, availableFruits.Length);
            Fruit fruitToDrop = availableFruits.Length > 0 ? availableFruits[randomIndex] : null;
            if (fruitToDrop)
            {
                fruitToDrop.Drop();
            }
        }

        public void Deactivate(Tile tile)
        {
        }

        private IEnumerator TransitionIn()
        {
            // Ends when no uninitialized fruit is left: with five fruits it reveals five, waiting
            // 0.15 s after each, about 0.75 s in all.
            while (true)
            {
                var fruitsAvailable = Fruits.Where(f => !f.IsInitialized).ToArray();
                int randomIndex = Random.Range(0, fruitsAvailable.Length);
                Fruit fruitToDrop = fruitsAvailable.Length > 0 ? fruitsAvailable[randomIndex] : null;
                if (fruitToDrop)
                {
                    fruitToDrop.Show(false);
                    // Set right after showing, so the next pass leaves this fruit out.
                    fruitToDrop.IsInitialized = true;
                    yield return new WaitForSeconds(0.15f);
                }
                else
                {
                    break;
                }
            }
        }
    }
}
