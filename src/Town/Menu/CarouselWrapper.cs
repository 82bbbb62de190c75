/*
 * Keeps a fixed set of child items looping around an anchor: they are laid out one spacing apart,
 * and on each update any item or the moveable farther than half the total width from the anchor on
 * x is shifted by the full width toward it. Shifting the moveable also shifts the detent target
 * and re-grabs the current touch, so the drag offset and settling stay consistent.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Town.Menu
{
	public class CarouselWrapper : MonoBehaviour
	{
		#region inspector
		[SerializeField]
		private Transform m_Anchor = default(Transform);
		#endregion
		
		#region variables
		private CarouselDetenter m_Detenter;
		
		private CarouselGrabbable m_Grabbable;
		
		private CarouselMoveable m_Moveable;

		private List<ICarouselItem> m_Items;
		#endregion
		
		#region interface
		public void InitWrapper()
		{
			LayoutItems();
		}
		#endregion
		
		#region interface
		public void UpdateWrapper()
		{
			UpdateWrapMoveable();
			UpdateWrapItems();
		}
		#endregion
		
		#region properties
		public List<ICarouselItem> Items
		{
			get
			{
				// Collected once on first access, in child order; children added later are not
				// included.
				m_Items = m_Items ?? new List<ICarouselItem>(GetComponentsInChildren<ICarouselItem>());
				return m_Items;
			}
		}
		
		public float WrapWidth
		{
			get { return WrapVector.x; }
		}
		
		private Transform Anchor
		{
			get { return m_Anchor; }
		}
		
		private Vector2 AnchorPosition
		{
			get { return Anchor.position; }
		}
		
		private CarouselDetenter Detenter
		{
			get
			{
				m_Detenter = m_Detenter ?? GetComponent<CarouselDetenter>();
				return m_Detenter;
			}
		}
		
		private CarouselGrabbable Grabbable
		{
			get
			{
				m_Grabbable = m_Grabbable ?? GetComponent<CarouselGrabbable>();
				return m_Grabbable;
			}
		}
		
		private CarouselMoveable Moveable
		{
			get
			{
				m_Moveable = m_Moveable ?? GetComponent<CarouselMoveable>();
				return m_Moveable;
			}
		}
		
		private float SqrWrapDistance
		{
			// A quarter of the squared wrap width, which is half the width squared: four items at
			// spacing 2 give a width of 8 and a threshold distance of 4.
			get { return 0.25f * WrapVector.sqrMagnitude; }
		}
		
		private Vector2 WrapVector
		{
			get { return Items.Count * Detenter.Spacing; }
		}
		#endregion
		
		#region layout
		private void LayoutItems()
		{
			int page = 0;
			
			foreach (ICarouselItem item in Items)
			{
				LayoutItem(item, page++);
			}
		}
		
		private void LayoutItem(ICarouselItem item, int page)
		{
			item.Position = AnchorPosition + page * Detenter.Spacing;
		}
		#endregion
		
		#region move wrapping
		private void UpdateWrapMoveable()
		{
			Vector2 anchorDisplacement = (AnchorPosition - Moveable.Position).x * Vector2.right;
			
			if (anchorDisplacement.sqrMagnitude > SqrWrapDistance)
			{
				// With that width, an anchor x of 0 and a moveable x of -4.5 exceed 4, so the
				// moveable moves +8 to 3.5.
				WrapMoveable(Mathf.Sign(anchorDisplacement.x) * WrapVector);
			}
		}
		
		private void WrapMoveable(Vector2 wrap)
		{
			Moveable.Position += wrap;
			Detenter.DetentPosition += wrap;
			// Recomputes the grab offset from the new position so an active drag does not jump
			// back.
			Grabbable.Grab(Grabbable.Touch);
		}
		#endregion
		
		#region item wrapping
		private void UpdateWrapItems()
		{
			foreach (ICarouselItem item in Items)
			{
				UpdateWrapItem(item);
			}
		}
		
		private void UpdateWrapItem(ICarouselItem item)
		{
			Vector2 anchorDisplacement = (AnchorPosition - item.Position).x * Vector2.right;
			
			if (anchorDisplacement.sqrMagnitude > SqrWrapDistance)
			{
				WrapItem(item, Mathf.Sign(anchorDisplacement.x) * WrapVector);
			}
		}
		
		private void WrapItem(ICarouselItem item, Vector2 wrap)
		{
			item.Position += wrap;
		}
		#endregion
	}
}
