/*
 * Submersible content that tints every mesh renderer under it, inactive ones included, through one
 * shared MaterialPropertyBlock. The tint colour goes to _Color and the strength to _Amount,
 * leaving the blend to the shader. SetVisible toggles the whole object.
 */
using UnityEngine;

namespace Town
{
	public class SubmersibleTile : MonoBehaviour, ISubmersibleContent
	{
		#region Local properties
		int AmountPropertyID { get; set; }
		int ColorPropertyID { get; set; }

		MaterialPropertyBlock PropertyBlock
		{
			get
			{	
				// Copied from the first renderer's block on first use; with no renderers it stays
				// null and SetTint does nothing.
				if(m_PropertyBlock == null && Renderers.Length > 0)
				{
					m_PropertyBlock = new MaterialPropertyBlock();
					Renderers[0].GetPropertyBlock(m_PropertyBlock);
					AmountPropertyID = Shader.PropertyToID("_Amount");
					ColorPropertyID = Shader.PropertyToID("_Color");
				}
				return m_PropertyBlock;
			}
		}

		MeshRenderer[] Renderers
		{
			get
			{
				m_Renderers = m_Renderers != null ? m_Renderers : GetComponentsInChildren<MeshRenderer>(true);
				return m_Renderers;
			}
		}
		#endregion

		#region Local variables
		MaterialPropertyBlock m_PropertyBlock;
		MeshRenderer[] m_Renderers;
		#endregion

		#region Exposed methods
		public void SetTint(Color color, float strength)
		{
			if(PropertyBlock != null)
			{
				PropertyBlock.SetColor(ColorPropertyID, color);
				PropertyBlock.SetFloat(AmountPropertyID, strength);
				foreach(var renderer in Renderers)
				{
					renderer.SetPropertyBlock(PropertyBlock);
				}
			}
		}

		public void SetVisible(bool value)
		{
			gameObject.SetActive(value);
		}
		#endregion
	}
}
