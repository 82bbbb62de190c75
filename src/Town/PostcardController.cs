using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Town
{
    namespace Menu
    {
        /// <summary>
        /// Drives every child postcard each frame, tilting and scaling it by its distance from the
        /// highlight anchor and shifting its parallax layers by the same displacement.
        /// </summary>
        public class PostcardController : MonoBehaviour
        {
            private PostcardHighlighter m_Highlighter;
            private PostcardHighlighter Highlighter
            {
                get
                {
                    m_Highlighter = m_Highlighter ?? GetComponent<PostcardHighlighter>();
                    return m_Highlighter;
                }
            }

            private PostcardParallaxer m_Parallaxer;
            private PostcardParallaxer Parallaxer
            {
                get
                {
                    m_Parallaxer = m_Parallaxer ?? GetComponent<PostcardParallaxer>();
                    return m_Parallaxer;
                }
            }

            private List<Postcard> m_Postcards;
            private List<Postcard> Postcards
            {
                get
                {
                    // Built once on first use, so postcards added as children later are never
                    // picked up or given a stencil bit.
                    if (m_Postcards == null)
                    {
                        m_Postcards = new List<Postcard>();
                        Postcard[] postcards = GetComponentsInChildren<Postcard>();
                        foreach (var card in postcards)
                        {
                            // The index passed is the card's position in the list before it is
                            // added, so cards get 0, 1, 2 and so on in child order.
                            SetPostcardStencilBit(card, m_Postcards.Count, postcards.Length);
                            m_Postcards.Add(card);
                        }
                    }

                    return m_Postcards;
                }
            }

            #region Methods

            public void UpdateController()
            {
                foreach (var postcard in Postcards)
                {
                    Highlighter.UpdateHighlight(postcard);
                    Parallaxer.UpdateParallax(postcard);
                }
            }

            private void SetPostcardStencilBit(Postcard card, int cardIndex, int numCards)
            {
                card.StencilBit.SetStencilBitIndex(CalculateStencilBitIndex(cardIndex, numCards));
            }

            /// <summary>
            /// Cycles through two stencil bits for an even card count and three for an odd one, so
            /// the last card never shares a bit with the first when the carousel wraps. Example: 5
            /// cards give indices 0,1,2,0,1; 4 cards give 0,1,0,1; 7 cards give 0,1,2,0,1,2,1, the
            /// last taking bit 1 where the cycle would give it the first card's 0.
            /// </summary>
            private int CalculateStencilBitIndex(int cardIndex, int numCards)
            {
                int numRadii = 2 + numCards % 2;
                return cardIndex == numCards - 1 && cardIndex % numRadii == 0 ? 1 : cardIndex % numRadii;
            }

            #endregion
        }
    }
}
