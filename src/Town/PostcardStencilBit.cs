/*
 * Gives a card its stencil value. Index n becomes 2^n on every card renderer and 4 times that on
 * the stamp stencil renderer. The stamp value is also kept as StampStencilValue.
 * PostcardController assigns each card's index, and PostcardStampContainer applies the stored
 * stamp value to stamps attached later.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Town
{
    namespace Menu
    {
        public class PostcardStencilBit : MonoBehaviour
        {
            [SerializeField]
            private List<MeshRenderer> m_CardRenderers;
            private List<MeshRenderer> CardRenderers
            {
                get
                {
                    return m_CardRenderers;
                }
            }

            [SerializeField]
            private MeshRenderer m_StampStencilRenderer;
            private MeshRenderer StampStencilRenderer
            {
                get
                {
                    return m_StampStencilRenderer;
                }
            }

            public int StampStencilValue
            {
                get;
                private set;
            }

            #region Methods

            public static void SetRendererStencilValue(MeshRenderer renderer, int value)
            {
                // Only materials whose shader declares _Ref are changed; when present, the read
                // and write masks get the same value as the reference.
                var refPropID = Shader.PropertyToID("_Ref");
                var readMaskPropID = Shader.PropertyToID("_ReadMask");
                var writeMaskPropID = Shader.PropertyToID("_WriteMask");

                if (renderer.sharedMaterial.HasProperty(refPropID))
                {
                    // renderer.material gives this renderer its own material instance, so the
                    // shared material and other cards keep their values.
                    renderer.material.SetInt(refPropID, value);
                    if (renderer.sharedMaterial.HasProperty(readMaskPropID))
                    {
                        renderer.material.SetInt(readMaskPropID, value);
                    }
                    if (renderer.sharedMaterial.HasProperty(writeMaskPropID))
                    {
                        renderer.material.SetInt(writeMaskPropID, value);
                    }
                }
            }

            public void SetStencilBitIndex(int index)
            {
                // Index 1 gives 2 for the card and 8 for its stamp; indices 0, 1 and 2 give card
                // values 1, 2 and 4 and stamp values 4, 8 and 16.
                var stencilValue = (int)(Mathf.Pow(2, index));
                foreach (var renderer in CardRenderers)
                {
                    SetRendererStencilValue(renderer, stencilValue);
                }

                StampStencilValue = 4 * stencilValue;
                SetRendererStencilValue(StampStencilRenderer, StampStencilValue);
            }

            #endregion
        }
    }
}
