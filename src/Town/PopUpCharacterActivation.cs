/*
 * Plays the child PopUpCharacter on each tap. The character is found among the children the first
 * time it is needed and then cached; placing and deactivating the tile do nothing.
 */
using UnityEngine;

namespace Town
{
    public class PopUpCharacterActivation : MonoBehaviour, ITileActivation
    {
        private PopUpCharacter m_PopUpCharacter;

        private PopUpCharacter PopUpCharacter
        {
            get { return m_PopUpCharacter ?? (m_PopUpCharacter = this.GetComponentInChildren<PopUpCharacter>()); }
        }


        public void PlacedActivation(Tile tile)
        {
        }

        public void TappedActivation(Tile tile)
        {
            this.PopUpCharacter.Play();
        }

        public void Deactivate(Tile tile)
        {
        }
    }
}
