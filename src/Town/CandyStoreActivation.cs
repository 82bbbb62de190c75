/*
 * Reacts to its tile being placed by starting the smoke stacks found among this object's children;
 * taps and deactivation do nothing.
 */
using UnityEngine;

namespace Town
{
    public class CandyStoreActivation : MonoBehaviour, ITileActivation
    {
        SmokeStacksController m_SmokeStacksController;
        /// <summary>
        /// Found on first use and cached.
        /// </summary>
        SmokeStacksController SmokeStacksController { get { return m_SmokeStacksController = m_SmokeStacksController ?? GetComponentInChildren<SmokeStacksController>(); } }

        public void PlacedActivation(Tile tile)
        {
            SmokeStacksController.Play();
        }

        public void TappedActivation(Tile tile)
        {
            
        }

        public void Deactivate(Tile tile)
        {
            
        }
    }
}
