/*
 * Sample submersible content with separate top and front renderers, each with its own base colour.
 * SetTint blends each base colour toward the given colour by the strength. It writes the results
 * into two MaterialPropertyBlocks, one per renderer. SetVisible toggles the whole object.
 */
using UnityEngine;

namespace Town
{
	public class SubmersibleContentExample : MonoBehaviour, ISubmersibleContent
	{
		#region Exposed operators
		[SerializeField]
		Color m_TopColor;
		[SerializeField]
		Color m_FrontColor;
		#endregion

		#region Serialized properties

		[SerializeField]
		MeshRenderer m_TopRenderer;
		[SerializeField]
		MeshRenderer m_FrontRenderer;
		#endregion

		#region Local properties
		int ColorPropertyID { get; set; }

		/// <summary>
		/// Built on first use from the renderer's current block. Both block getters also set
		/// ColorPropertyID, and SetTint reads the getter before the ID, so the ID is filled in
		/// before it is used.
		/// </summary>
		MaterialPropertyBlock TopPropertyBlock
		{
			get
			{	
				if(m_TopPropertyBlock == null)
				{
					m_TopPropertyBlock = new MaterialPropertyBlock();
					TopRenderer.GetPropertyBlock(m_TopPropertyBlock);
					ColorPropertyID = Shader.PropertyToID("_Color");
				}
				return m_TopPropertyBlock;
			}
		}

		MaterialPropertyBlock FrontPropertyBlock
		{
			get
			{	
				if(m_FrontPropertyBlock == null)
				{
					m_FrontPropertyBlock = new MaterialPropertyBlock();
					FrontRenderer.GetPropertyBlock(m_FrontPropertyBlock);
					ColorPropertyID = Shader.PropertyToID("_Color");
				}
				return m_FrontPropertyBlock;
			}
		}

		MeshRenderer TopRenderer
		{
			get { return m_TopRenderer; }
		}

		MeshRenderer FrontRenderer
		{
			get { return m_FrontRenderer; }
		}
		#endregion

		#region Local variables
		MaterialPropertyBlock m_TopPropertyBlock;
		MaterialPropertyBlock m_FrontPropertyBlock;
		#endregion

		#region Exposed methods
		public void SetTint(Color color, float strength)
		{
			// Strength 0 keeps the base colours and 1 gives the tint colour outright; Color.Lerp
			// clamps the strength to that range.
			var topColor = Color.Lerp(m_TopColor, color, strength);
			var frontColor = Color.Lerp(m_FrontColor, color, strength);
			TopPropertyBlock.SetColor(ColorPropertyID, topColor);
			FrontPropertyBlock.SetColor(ColorPropertyID, frontColor);
			TopRenderer.SetPropertyBlock(TopPropertyBlock);
			FrontRenderer.SetPropertyBlock(FrontPropertyBlock);
		}

		public void SetVisible(bool value)
		{
			gameObject.SetActive(value);
		}
		#endregion
	}
}
