/*
 * On release of a non-tap touch, decides whether to step one item left, right or not at all, and
 * asks the detenter to move its target by that step, playing swipe audio for a non-zero step.
 */
using SagoAudio;
using SagoTouch;
using UnityEngine;
using Touch = SagoTouch.Touch;

namespace Town.Menu
{
	public class CarouselSwiper : MonoBehaviour
	{
		#region inspector
		[SerializeField]
		[Range(0f, 10f)]
		private float m_SwipeDistance;
		
		[SerializeField]
		[Range(0f, 1f)]
		private float m_SwipeSpeed;

		[SerializeField]
		private AudioSetElementCollection m_SwipeAudio;
		#endregion

		#region variables
		private CarouselDetenter m_Detenter;
		
		private CarouselGrabbable m_Grabbable;
		
		private CarouselMoveable m_Moveable;
		#endregion

		#region interface
		public void Swipe(int direction)
		{
			if (Detenter.IsScrollEnabled)
			{
				Detenter.Detent(direction);
				// A zero step still re-snaps the detent position but plays no sound.
				if (SwipeAudio && direction != 0) SwipeAudio.Play();
			}
		}
		#endregion

		#region properties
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

		private float SqrSwipeDistance
		{
			get { return m_SwipeDistance * m_SwipeDistance; }
		}
		
		private float SqrSwipeSpeed
		{
			get { return m_SwipeSpeed * m_SwipeSpeed; }
		}

		private AudioSetElementCollection SwipeAudio
		{
			get { return m_SwipeAudio; }
		}
		#endregion

		#region MonoBehavioir
		private void OnEnable()
		{
			Grabbable.OnRelease += OnRelease;
		}

		private void OnDisable()
		{
			Grabbable.OnRelease -= OnRelease;
		}
		#endregion
		
		#region event handling
		private void OnRelease(Touch touch)
		{
			if (!touch.IsTap)
			{
				Vector2 position = Moveable.LocalPosition - Detenter.DetentPosition;
				Vector2 velocity = Moveable.Velocity;
				// Each test adds a sign of plus or minus 1 only past its threshold; the squared
				// thresholds match sqrMagnitude without a square root.
				float distanceImpetus = position.sqrMagnitude > SqrSwipeDistance ? Mathf.Sign(position.x) : 0f;
				float speedImpetus = velocity.sqrMagnitude > SqrSwipeSpeed ? Mathf.Sign(velocity.x) : 0f;
				// The sum is clamped to one step and negated: a drag 1.5 right past a distance of
				// 1, with slow velocity, gives -1, so Detent moves the target one spacing right;
				// opposite impulses cancel to 0.
				float impetus = -Mathf.Sign(distanceImpetus + speedImpetus) * Mathf.Clamp01(Mathf.Abs(distanceImpetus + speedImpetus));
				
				Swipe((int)impetus);
			}
		}
		#endregion
	}
}
