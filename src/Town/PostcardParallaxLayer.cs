/*
 * One parallax layer inside a card. At Start it records its local position as a rest point. Each
 * UpdateLayer then puts it at that rest point plus ParallaxRatio times the card's displacement
 * from the anchor, so ratio 0 keeps it still and ratio 1 moves it by the full displacement.
 */
using UnityEngine;

namespace Town
{
    namespace Menu
    {
        public class PostcardParallaxLayer : MonoBehaviour
        {
            [SerializeField, Range(0f, 1f)]
            private float m_ParallaxRatio;
            private float ParallaxRatio
            {
                get
                {
                    return m_ParallaxRatio;
                }
            }

            private Transform m_Transform;
            private Transform Transform
            {
                get
                {
                    m_Transform = m_Transform ?? GetComponent<Transform>();
                    return m_Transform;
                }
            }

            private Vector2 AnchorPosition
            {
                get;
                set;
            }

            private Vector2 LocalPosition
            {
                get
                {
                    return (Vector2)Transform.localPosition;
                }
                set
                {
                    // Keeps the layer's current local z while x and y change.
                    Transform.localPosition = (Vector3)value + Transform.localPosition.z * Vector3.forward;
                }
            }

            #region Unity

            private void Start()
            {
                // Must run before the first UpdateLayer, or the rest point is still (0,0).
                AnchorPosition = LocalPosition;
            }

            #endregion

            #region Methods

            public void UpdateLayer(Vector2 displacement)
            {
                // Rest (1,0), ratio 0.5 and displacement (2,0) give (2,0); the displacement is in
                // world units but applied to the local position.
                LocalPosition = AnchorPosition + ParallaxRatio * displacement;
            }

            #endregion
        }
    }
}
