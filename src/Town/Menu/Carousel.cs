/*
 * Coordinates the carousel's sibling components on one GameObject: InitCarousel lays the items out
 * and presents a starting item, and UpdateCarousel runs one movement step per call. The current
 * item comes from the detenter's snapped target rather than the moved position, so it changes as
 * soon as a swipe is accepted.
 */
using UnityEngine;
using SagoUtils;

namespace Town.Menu
{
	public class Carousel : MonoBehaviour
	{
		#region variables
		private CarouselDragger m_Dragger;

		private CarouselSwiper m_Swiper;

		private CarouselDetenter m_Detenter;

		private CarouselMoveable m_Moveable;

		private CarouselWrapper m_Wrapper;
		#endregion

		#region interface
		public bool IsCurrentItem(ICarouselItem item)
		{
			return CurrentItem == item;
		}

		public void SetScrollEnabled(bool value)
		{
			Detenter.IsScrollEnabled = value;
			Dragger.IsEnabled = value;
		}

		public void ScrollToItem(ICarouselItem item)
		{
			int targetIndex = Wrapper.Items.IndexOf(item);
			// The step is the index difference passed through MathUtil.WrappedPeriodic with the
			// item count as period; Detent subtracts step times spacing, so a step of 2 moves
			// CurrentIndex from 1 to 3.
			int scrollDirection = (int)MathUtil.WrappedPeriodic(targetIndex - CurrentIndex, Wrapper.Items.Count);
			
			Swiper.Swipe(scrollDirection);
		}
		#endregion
		
		#region methods
		public void InitCarousel()
		{
			Wrapper.InitWrapper();
			PresentFirstItem();
		}

		public void UpdateCarousel()
		{
			// Order matters: drag or spring forces set the velocity first, ApplyVelocity then
			// moves by it, and wrapping runs last on the moved position.
			Dragger.UpdateDragger();
			Detenter.UpdateDetenter();
			Moveable.ApplyVelocity();
			Wrapper.UpdateWrapper();
		}
		#endregion
		
		#region properties
		private int CurrentIndex
		{
			get
			{
				// The index is the negated detent x over spacing; with spacing 2 and detent x 2 it
				// rounds to -1, and because C# % keeps the sign, the loop lifts it to 3 of 4
				// items.
				float currentIndex = -Detenter.DetentPosition.x / Detenter.Spacing.x;
				int itemCount = Wrapper.Items.Count;
				int effectiveIndex = Mathf.RoundToInt(currentIndex) % itemCount;
				
				while (effectiveIndex < 0)
				{
					effectiveIndex += itemCount;
				}
				
				return effectiveIndex;
			}
		}
		
		private ICarouselItem CurrentItem
		{
			get { return Wrapper.Items[CurrentIndex]; }
		}

		private CarouselDragger Dragger
		{
			get
			{
				m_Dragger = m_Dragger ?? GetComponent<CarouselDragger>();
				return m_Dragger;
			}
		}

		private CarouselSwiper Swiper
		{
			get
			{
				m_Swiper = m_Swiper ?? GetComponent<CarouselSwiper>();
				return m_Swiper;
			}
		}

		private CarouselDetenter Detenter
		{
			get
			{
				m_Detenter = m_Detenter ?? GetComponent<CarouselDetenter>();
				return m_Detenter;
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

		private CarouselWrapper Wrapper
		{
			get
			{
				m_Wrapper = m_Wrapper ?? GetComponent<CarouselWrapper>();
				return m_Wrapper;
			}
		}
		#endregion
		
		#region utility
		private void PresentFirstItem()
		{
            print("去掉一个随机");
			ScrollToItem(Wrapper.Items[Wrapper.Items.Count-1]);
            Moveable.LocalPosition = Detenter.DetentPosition + MathUtil.RandomSign() * Detenter.Spacing;
		}
		#endregion
	}
}
