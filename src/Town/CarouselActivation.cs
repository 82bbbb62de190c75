/*
 * Drives the child Carousel: placement starts its lights and an up-and-down move, a tap repeats
 * only the move, and deactivation does nothing.
 */
using UnityEngine;

namespace Town
{
	public class CarouselActivation : MonoBehaviour, ITileActivation
	{		
		#region Local properties
		Carousel Carousel
		{
			get
			{ 
				var carousel = m_Carousel != null ? m_Carousel : GetComponentInChildren<Carousel>();
				m_Carousel = carousel;
				return carousel; 
			}
		}
		#endregion
		
		#region Local variables
		Carousel m_Carousel;
		#endregion
			
		#region ITileActivation methods
		public void PlacedActivation(Tile tile)
		{
			// Skipped when no child Carousel exists, so the component also works on tiles without
			// one.
			if(Carousel)
			{
				Carousel.PlayLights();
				Carousel.MoveUpAndDown();
			}
		}

		public void TappedActivation(Tile tile)
		{
			if(Carousel)
			{
				Carousel.MoveUpAndDown();
			}
		}

		public void Deactivate(Tile tile)
		{		
		}
		#endregion
	}
}
