/*
 * Creates a copy of the stamp prefab for a tapped card and hands it to the card's stamp container
 * at the tap position. It also plays the stamp sound if one is assigned.
 */
using UnityEngine;
using SagoAudio;

namespace Town
{
    namespace Menu
    {
        public class PostcardStamper : MonoBehaviour
        {
            [SerializeField]
            private Transform m_StampAsset;
            private Transform StampAsset
            {
                get
                {
                    return m_StampAsset;
                }
            }

            [SerializeField]
            private AudioSetElementCollection m_StampAudio;
            private AudioSetElementCollection StampAudio
            {
                get
                {
                    return m_StampAudio;
                }
            }

            #region Methods
			
			public void ApplyStamp(Postcard postcard, Vector2 position)
			{
                var instance = Instantiate<Transform>(m_StampAsset);
				postcard.StampContainer.AttachStamp(instance, position);
				// Unity's bool conversion treats an unassigned or destroyed collection as false,
				// so a missing sound is skipped.
				if (StampAudio)
				{
					StampAudio.Play();
				}
			}
			
			#endregion
        }
    }
}
