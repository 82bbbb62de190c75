/*
 * Takes stamp instances for one card. It parents the stamp under this transform, places it at the
 * given world x and y on this container's z, and gives it a random tilt and unit scale. It then
 * sets the stamp renderer's stencil properties to the card's StampStencilValue.
 */
using UnityEngine;

namespace Town
{
    namespace Menu
    {
        public class PostcardStampContainer : MonoBehaviour
        {
            [SerializeField]
            private PostcardStencilBit m_StencilBit;
            private PostcardStencilBit StencilBit
            {
                get
                {
                    return m_StencilBit;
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

            #region Methods
			
			public void AttachStamp(Transform stamp, Vector2 position)
			{
				stamp.parent = Transform;
				stamp.position = (Vector3)position + Transform.position.z * Vector3.forward;
				// Random.Range with int arguments excludes the maximum, so the tilt is 0 to 9
				// whole degrees.
				stamp.rotation = Quaternion.AngleAxis(UnityEngine.Random.Range(0, 10), Vector3.forward) * Quaternion.identity;
				// Set after parenting, so the stamp's scale is 1 relative to the container
				// whatever the prefab's scale.
				stamp.localScale = Vector3.one;
                // Only the first MeshRenderer found on the stamp or its children is updated.
                var stampRenderer = stamp.GetComponentInChildren<MeshRenderer>();
                PostcardStencilBit.SetRendererStencilValue(stampRenderer, StencilBit.StampStencilValue);
			}
			
			#endregion
        }
    }
}
