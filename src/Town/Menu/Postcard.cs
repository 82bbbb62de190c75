/*
 * A carousel item that exposes its position, a tile base type set in the inspector, and lazily
 * found child components such as the highlight, stamp container, stencil bit and parallax layers.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Town.Menu
{
	public class Postcard : MonoBehaviour, ICarouselItem
	{
		#region inspector
		[SerializeField]
		private TileBaseType m_TileBaseType;
		#endregion

		#region variables
		private PostcardHighlight m_Highlight;

		private List<PostcardParallaxLayer> m_ParallaxLayers;

		private PostcardStampContainer m_StampContainer;
		
		private PostcardStencilBit m_StencilBit;

		private Transform m_Transform;
		#endregion

		#region properties
		public PostcardHighlight Highlighter
		{
			get
			{
				// Finds the first matching component in this object or its children once and
				// caches it.
				m_Highlight = m_Highlight ?? GetComponentInChildren<PostcardHighlight>();
				return m_Highlight;
			}
		}
		
		public Vector2 Position
		{
			get { return Transform.position; }
			// Only x and y are written; the current z is kept so carousel moves do not change
			// depth.
			set { Transform.position = (Vector3)value + Transform.position.z * Vector3.forward; }
		}

		public List<PostcardParallaxLayer> ParallaxLayers
		{
			get
			{
				// The list is built from the children found on first access and reused afterwards.
				m_ParallaxLayers = m_ParallaxLayers ?? new List<PostcardParallaxLayer>(GetComponentsInChildren<PostcardParallaxLayer>());
				return m_ParallaxLayers;
			}
		}

		public PostcardStampContainer StampContainer
		{
			get
			{
				m_StampContainer = m_StampContainer ?? GetComponentInChildren<PostcardStampContainer>();
				return m_StampContainer;
			}
		}
		
		public PostcardStencilBit StencilBit
		{
			get
			{
				m_StencilBit = m_StencilBit ?? GetComponentInChildren<PostcardStencilBit>();
				return m_StencilBit;
			}
		}

		public TileBaseType TileBaseType
		{
			get { return m_TileBaseType; }
		}
		
		public Transform Transform
		{
			get
			{
				m_Transform = m_Transform ?? GetComponent<Transform>();
				return m_Transform;
			}
		}
		#endregion
	}
}
