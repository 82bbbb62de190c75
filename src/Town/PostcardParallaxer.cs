/*
 * Passes each card's world offset from an anchor transform to all of that card's parallax layers,
 * and each layer scales it by its own ratio.
 */
using UnityEngine;

namespace Town
{
    namespace Menu
    {
        public class PostcardParallaxer : MonoBehaviour
        {
            [SerializeField]
            private Transform m_Anchor;
            private Vector2 AnchorPosition
            {
                get
                {
                    return (Vector2)m_Anchor.position;
                }
            }

            #region Methods

            public void UpdateParallax(Postcard postcard)
            {
                // Uses the full 2D offset, while the highlight uses only x.
                var displacement = postcard.Position - AnchorPosition;
                foreach (var layer in postcard.ParallaxLayers)
                {
                    layer.UpdateLayer(displacement);
                }
            }

            #endregion
        }
    }
}
