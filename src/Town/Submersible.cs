/*
 * Holds the vertical state of a floating body relative to a water line and turns it into visuals.
 * Elevation is measured from the water level, clamped below at MinElevation, and ApplyVelocity
 * adds velocity to it. ApplyElevation then moves the transform, places the stencil at the water
 * level and feeds a 0-to-1 submersion amount to the front and top shapes. The content shows only
 * while the body is above water, and its tint uses the front shape's submersed colour.
 */
using SagoAttributes;
using UnityEngine;

namespace Town
{
	public class Submersible : MonoBehaviour
	{
		#region Exposed properties

		public float ContentTint
		{
			get { return m_ContentTint; }
			set { SetContentTint(value); }
		}

		public bool IsSubmersed
		{
			get { return Elevation < 0.0f; }
		}

		public float Elevation
		{
			get { return m_Elevation; }
			set { m_Elevation = Mathf.Max(MinElevation, value); }
		}

		public float BottomElevation
		{
			get { return Elevation - Thickness; }
		}

		public float MinElevation
		{
			get { return m_MinElevation; }
		}

		public float Thickness
		{
			get { return m_Thickness; }
		}

		public float WaterLevel
		{
			get { return m_WaterLevel; }
			set { m_WaterLevel = value; }
		}

		public float Level
		{
			// Measured at the front shape's height rather than this transform's, so setting Level
			// moves the transform by whatever puts the front shape at that y.
			get { return Transform.position.y + Offset;	}
			private set
			{
				var position = Transform.position;
				position.y = value - Offset;
				Transform.position = position;
			}
		}

		public float Velocity { get; set; }

		public Transform Transform
		{
			get { return m_Transform; }
		}
		#endregion

		#region Local operators
		[Header("Components")]
		[SerializeField]
		[Implements(typeof(MonoBehaviour), typeof(ISubmersibleContent))]
		MonoBehaviour m_Content;
		[SerializeField]
		SubmersedShape m_SubmersedFront;
		[SerializeField]
		SubmersedStencil m_SubmersedStencil;
		[SerializeField]
		SubmersedShape m_SubmersedTop;
		[SerializeField]
		Transform m_Transform;
		[Header("Levels")]
		[Range(-10.0f, 10.0f)]
		[SerializeField]
		float m_WaterLevel;
		[Range(-10.0f, 10.0f)]
		[SerializeField]
		float m_Elevation;
		[Range(-10.0f, 10.0f)]
		[SerializeField]
		float m_MinElevation;
		[Header("Dimensions")]
		[Range(0.0f, 1.0f)]
		[SerializeField]
		float m_Thickness;
		#endregion

		#region Local properties

		ISubmersibleContent Content
		{
			get { return m_Content as ISubmersibleContent; }
		}

		float Offset
		{
			get { return SubmersedFront.Transform.position.y - Transform.position.y; }
		}

		SubmersedShape SubmersedFront
		{
			get { return m_SubmersedFront; }
		}

		SubmersedStencil SubmersedStencil
		{
			get { return m_SubmersedStencil; }
		}

		SubmersedShape SubmersedTop
		{
			get { return m_SubmersedTop; }
		}
		#endregion

		#region Local variables
		float m_ContentTint;
		#endregion

		#region MonoBehaviour interface
		void Reset()
		{
			if(Transform == null)
			{
				// Defaults to the parent, so the transform that gets moved is the one above this
				// component.
				m_Transform = GetComponent<Transform>().parent;
			}
			if(Content == null)
			{
				m_Content = Transform.GetComponentInChildren<ISubmersibleContent>() as MonoBehaviour;
			}
			m_MinElevation = -1.0f;
			m_Thickness = 0.25f;
		}
		#endregion

		#region Exposed methods
		public void ApplyElevation()
		{
			Level = WaterLevel + Elevation;
			SubmersedStencil.Level = WaterLevel;

			if(m_MinElevation <= -10.0f)
			{
				m_MinElevation = -10.0f;
			}
			// A zero minimum is replaced by -1 so the division below has a nonzero divisor.
			if(m_MinElevation == 0.0f)
			{
				m_MinElevation = -1.0f;
			}
			// Elevation over a negative minimum: with MinElevation -1, Elevation -0.25 gives 0.25,
			// and any Elevation at or above zero gives 0.
			var submersion = Mathf.Clamp01(Elevation / m_MinElevation);
			if(float.IsNaN(submersion))
			{
				submersion = 1.0f;
			}
			SubmersedStencil.SetVisible(true);
			SubmersedFront.SetSubmersion(submersion);
			SubmersedFront.SetVisible(true);
			SubmersedTop.SetSubmersion(submersion);
			SubmersedTop.SetVisible(IsSubmersed);
			SetContentVisible(!IsSubmersed);
		}

		public void ApplyVelocity()
		{
			Elevation += Velocity;
		}

		public void Deactivate()
		{
			SetContentVisible(true);
			SubmersedStencil.SetVisible(false);
			SubmersedFront.SetVisible(false);
			SubmersedTop.SetVisible(false);
		}
		#endregion

		#region Local methods
		void SetContentTint(float value)
		{
			if(Content != null)
			{
				value = Mathf.Clamp01(value);
				// Pushes to the content only when the clamped value changes, so repeated writes of
				// the same tint do no rendering work.
				if(m_ContentTint != value)
				{
					m_ContentTint = value;
					Content.SetTint(SubmersedFront.SubmersedColor, m_ContentTint);
				}
			}
		}

		void SetContentVisible(bool value)
		{
			if(Content != null)
			{
				Content.SetVisible(value);
			}
		}
		#endregion
	}
}
