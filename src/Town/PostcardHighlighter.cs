/*
 * Sets each card's highlight from how far the card sits horizontally from an anchor transform.
 */
using UnityEngine;

namespace Town
{
    namespace Menu
    {
        public class PostcardHighlighter : MonoBehaviour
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

            [SerializeField, Range(1f, 10f)]
            private float m_FalloffDistance;

            #region Methods

            public void UpdateHighlight(Postcard postcard)
            {
                var displacement = postcard.Position - AnchorPosition;
                // t falls linearly from 1 at the anchor to 0 at m_FalloffDistance; falloff 4 at 1
                // unit away gives 0.75. Further out t goes negative and the highlight clamps it to
                // 0.
                float t = 1f - Mathf.Abs(displacement.x) / m_FalloffDistance;
                postcard.Highlighter.UpdateHighlight(t);
            }

            #endregion
        }
    }
}
