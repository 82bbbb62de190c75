/*
 * Darkens a set of renderers by blending toward black. InitializeShadows collects child renderers,
 * swaps ReplacedMaterial for TintMaterial, and keeps only renderers using TintMaterial or
 * SpecialMaterial. Enshroud then eases a stored _Amount toward the requested level and applies it
 * through one static MaterialPropertyBlock. Enshroud does nothing until InitializeShadows has run.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Town {
	public class Shadowable : MonoBehaviour {

		[SerializeField]
		public Material ReplacedMaterial;
		[SerializeField]
		public Material TintMaterial;
		[SerializeField]
		public Material SpecialMaterial;

		#region Components

        /// <summary>
        /// Static, so every Shadowable shares one block; Enshroud sets both of its values before
        /// each use, so nothing carries over between objects.
        /// </summary>
        private static MaterialPropertyBlock m_PropertyBlock;
        private static MaterialPropertyBlock PropertyBlock
        {
            get
            {
                m_PropertyBlock = m_PropertyBlock ?? new MaterialPropertyBlock();
                return m_PropertyBlock;
            }
        }

		private List<Renderer> m_Renderers;
		private List<Renderer> Renderers
		{
			get; set;
		}

		#endregion

		#region Enshrouding

        private Color ShadowColor
        {
            get
            {
                return Color.black;
            }
        }

        private float ShadowStrength
        {
            get
            {
                return 0.05f;
            }
        }

        private float Response
        {
            get
            {
                return 0.25f;
            }
        }

        private float Amount
        {
            get; set;
        }

		#endregion

		#region Init

        public void InitializeShadows()
        {
			// Includes inactive children.
			Renderers = new List<Renderer>(GetComponentsInChildren<Renderer>(true));
			// Iterates backward so that removing an entry does not skip the next one.
			for(int i = Renderers.Count -1; i >= 0; i--)
			{
				if (Renderers[i].sharedMaterial == ReplacedMaterial)
				{
					Renderers[i].sharedMaterial = TintMaterial;
				}
				else if (Renderers[i].sharedMaterial != TintMaterial && Renderers[i].sharedMaterial != SpecialMaterial)
				{
					Renderers.Remove(Renderers[i]);
				}
			}
			Amount = 0f;
        }

        #endregion

        #region Methods

        public void Enshroud (float amount)
		{
			if (Renderers == null)
			{
				return;
			}
			// The request is scaled by ShadowStrength first; amount 10 becomes 0.5, and anything
			// from 20 up clamps to 1.
			amount = Mathf.Clamp01( amount * ShadowStrength );
			// Compares the scaled request with the already scaled Amount.
			if (Mathf.Abs(Amount - amount) <= 0.0001f)
			{
				return;
			}
			
			// Moves a quarter of the way on each call: from 0 toward 0.5 it gives 0.125, then
			// 0.21875, and updates stop once it is within 0.0001.
			Amount = Amount + (amount - Amount) * Response;
			Amount = Mathf.Clamp01(Amount);
			PropertyBlock.SetColor("_Color", ShadowColor);
			PropertyBlock.SetFloat("_Amount", Amount);
			foreach (var renderer in Renderers)
			{
				// Skips renderers destroyed since initialization.
				if (renderer)
				{
					renderer.SetPropertyBlock(PropertyBlock);
				}
			}
		}
		#endregion
    }
}
