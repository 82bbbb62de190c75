/*
 * Shape that reacts to how far its submersible has sunk. A submersion amount from 0 to 1 is eased,
 * then used to shrink the transform uniformly toward a minimum scale and to blend its colour
 * between two serialized colours. The colour reaches child mesh renderers through one shared
 * MaterialPropertyBlock, and only renderers whose material has a _Color property receive it.
 */
using UnityEngine;

namespace Town
{
	public class SubmersedShape : MonoBehaviour
	{
		#region Exposed operators
		[Header("Colors")]
		[SerializeField]
		Color m_WaterColor;
		[SerializeField]
		Color m_SubmersedColor;

		[Header("Scale")]
		[Range(0.0f, 1.0f)]
		[SerializeField]
		float m_MinScale;
		#endregion

		#region Exposed properties
		public Transform Transform
		{
			get
			{ 
				m_Transform = m_Transform != null ? m_Transform : GetComponent<Transform>();
				return m_Transform;
			}
		}

		public Color WaterColor
		{
			get { return m_WaterColor; }
		}

		public Color SubmersedColor
		{
			get { return m_SubmersedColor; }
		}
		#endregion

		#region Local properties
		int ColorPropertyID { get; set; }

		MaterialPropertyBlock PropertyBlock
		{
			get
			{	
				// Built lazily from the first renderer's current block; with no child renderers it
				// stays null and SetColor does nothing.
				if(m_PropertyBlock == null && Renderers.Length > 0)
				{
					m_PropertyBlock = new MaterialPropertyBlock();
					Renderers[0].GetPropertyBlock(m_PropertyBlock);
					ColorPropertyID = Shader.PropertyToID("_Color");
				}
				return m_PropertyBlock;
			}
		}

		MeshRenderer[] Renderers
		{
			get
			{
				m_Renderers = m_Renderers != null ? m_Renderers : GetComponentsInChildren<MeshRenderer>();
				return m_Renderers;
			}
		}

		float Scale
		{
			get { return Transform.localScale.z; }
			// Writing sets all three axes to one value, which is why reading z alone is enough.
			set { Transform.localScale = value * Vector3.one; }
		}
		#endregion

		#region Local variables
		MaterialPropertyBlock m_PropertyBlock;
		MeshRenderer[] m_Renderers;
		Transform m_Transform;
		#endregion

		#region MonoBehaviour interface
		void Reset()
		{
			m_WaterColor = new Color(0.29803923f, 0.68235296f, 0.9019608f);
			m_SubmersedColor = new Color(0.2784314f, 0.6392157f, 0.84313726f);
			m_MinScale = 0.8f;
		}
		#endregion

		#region Exposed methods
		public void SetSubmersion(float submersion)
		{
			// Skips the work for a shape already at full size and not submersed, the usual case
			// above water.
			if(Scale == 1.0f && submersion == 0.0f)
			{
				return;
			}
			var k = CalterelEasing.Sine.EaseOut(0.0f, 1.0f, Mathf.Clamp01(submersion));

			// An eased value of 0 gives full scale and the submersed colour; 1 gives m_MinScale
			// and the water colour.
			Scale = Mathf.Lerp(1.0f, m_MinScale, k);
			var color = (Color) Vector4.Lerp(SubmersedColor, WaterColor, k);
			SetColor(color);
		}

		public void SetVisible(bool value)
		{
			gameObject.SetActive(value);
		}
		#endregion

		#region Local methods
		void SetColor(Color color)
		{
			if(PropertyBlock != null)
			{
				PropertyBlock.SetColor(ColorPropertyID, color);
				foreach(var renderer in Renderers)
				{
					if(renderer.sharedMaterial.HasProperty(ColorPropertyID))
					{
						renderer.SetPropertyBlock(PropertyBlock);
					}
				}				
			}
		}
		#endregion
	}
}
