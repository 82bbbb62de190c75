/*
 * Runs a per-frame state machine over a Submersible, which its owner steps by calling
 * UpdateSubmerser. Appear starts the body at its lowest elevation and lets buoyancy lift it; Drop
 * starts it at a height and lets gravity pull it down. Both hand over to floating, where buoyancy,
 * damping and an optional press hold it near the surface. Events report surfacing, water impact
 * and resurfacing; surfacing and resurfacing also set the content tint to full, and every active
 * update fades it.
 */
using System;
using UnityEngine;

namespace Town
{
	public class Submerser : MonoBehaviour
	{
		#region Exposed events
		public event Action<Submerser> OnAppear;
		public event Action<Submerser> OnImpactWater;
		public event Action<Submerser> OnResurface;
		#endregion

		#region Local operators
		[Header("Appear")]
		[Range(0.0f, 1.0f)]
		[SerializeField]
		float m_AppearBuoyancy;
		[Range(0.0f, 1.0f)]
		[SerializeField]
		float m_AppearDrag;

		[Header("Drop")]
		[Range(0.0f, 1.0f)]
		[SerializeField]
		float m_DropHeight;
		float m_Gravity = 0.009f;

		[Header("Float")]		
		[Range(0.0f, 1.0f)]
		[SerializeField]
		float m_FloatBuoyancy;
		[Range(0.0f, 1.0f)]
		[SerializeField]
		float m_FloatDamping;

		[Header("Content")]
		[Range(1, 10)]
		[SerializeField]
		int m_ContentTintSteps;
		#endregion

		#region Local properties
		public Submersible Submersible
		{
			get
			{	
				m_Submersible = m_Submersible != null ? m_Submersible : GetComponentInChildren<Submersible>();
				return m_Submersible;
			}
		}

		public SubmerserState State { get; private set; }
		#endregion
		
		#region Local variables
		Submersible m_Submersible;
		#endregion

		#region MonoBehaviour interface
		void Reset()
		{
			m_AppearBuoyancy = 0.01f;
			m_AppearDrag = 0.15f;
			m_DropHeight = 0.5f;
			m_Gravity = 0.009f;
			m_FloatBuoyancy = 0.025f;
			m_FloatDamping = 0.1f;
			m_ContentTintSteps = 7;
		}

		void Awake()
		{
			Init();
		}
		#endregion

		#region Local properties
		bool IsPressed { get; set; }
		#endregion

		#region Exposed methods
		public void Init()
		{
			Submersible.Deactivate();
			State = SubmerserState.Inactive;
		}

		public void Deactivate()
		{
			ClearContentTint();
			Submersible.Deactivate();
			State = SubmerserState.Inactive;
		}

		public void Appear()
		{
			// Starting at MinElevation with zero velocity, the body rises under appear buoyancy
			// until it is no longer submersed.
			Submersible.WaterLevel = Submersible.Level;
			Submersible.Elevation = Submersible.MinElevation;
			Submersible.Velocity = 0.0f;
			State = SubmerserState.Appearing;

			UpdateSubmersible();
		}

		public void Drop()
		{
			Submersible.WaterLevel = Submersible.Level;
			Submersible.Elevation = m_DropHeight;
			Submersible.Velocity = 0.0f;
			State = SubmerserState.Dropping;

			UpdateSubmersible();
		}

		public void Press()
		{
			IsPressed = true;
		}

		public void Release()
		{
			IsPressed = false;
		}

		public void UpdateSubmerser()
		{
			switch(State)
			{
				case SubmerserState.Appearing:
					UpdateAppearing();
					FadeContentTint();
					break;
				case SubmerserState.Dropping:
					UpdateDropping();
					FadeContentTint();
					break;
				case SubmerserState.Floating:
					UpdateFloating();
					FadeContentTint();
					break;
			}
		}
		#endregion
		
		#region Local methods
		void UpdateSubmersible()
		{
			if(Submersible != null)
			{
				Submersible.ApplyVelocity();
				Submersible.ApplyElevation();
			}
		}

		void Envoke(Action<Submerser> action)
		{
			var handler = action;
			if(handler != null)
			{
				handler.Invoke(this);
			}
		}
		#endregion

		#region State updates
		void UpdateAppearing()
		{
			// Both checks run in one update, so floating begins in the same update that lifts
			// Elevation to zero or above.
			if(Submersible.IsSubmersed)
			{
				ApplyAppearBuoyancy();
				ApplyAppearDrag();
				UpdateSubmersible();
			}
			if(!Submersible.IsSubmersed)
			{
				State = SubmerserState.Floating;
				TintContent();		
				Envoke(OnAppear);
			}
		}

		void ApplyAppearBuoyancy()
		{
			Submersible.Velocity += m_AppearBuoyancy;
		}

		void ApplyAppearDrag()
		{
			// Drag 0.15 keeps 85% of velocity each update, so buoyancy 0.01 caps the rise speed
			// near 0.01 × 0.85 / 0.15 ≈ 0.057.
			Submersible.Velocity *= 1.0f - Mathf.Clamp01(m_AppearDrag);
		}

		void UpdateDropping()
		{
			ApplyGravity();
			UpdateSubmersible();
			// Bottom is Elevation minus Thickness, so with thickness 0.25 impact is reported once
			// Elevation falls below 0.25.
			if(Submersible.BottomElevation < 0.0f)
			{
				State = SubmerserState.Floating;
				Envoke(OnImpactWater);
			}
		}

		void ApplyGravity()
		{
			Submersible.Velocity -= m_Gravity;
		}

		void UpdateFloating()
		{
			var wasSubmersed = Submersible.IsSubmersed;
			ApplyPress();
			ApplyFloatBuoyancy();
			ApplyFloatDamping();
			PreventSubmersion();
			UpdateSubmersible();
			var isResurfacing = wasSubmersed && !Submersible.IsSubmersed;
			if(isResurfacing)
			{
				TintContent();
				Envoke(OnResurface);
			}
		}

		void ApplyPress()
		{
			if(IsPressed)
			{
				Submersible.Velocity -= m_FloatBuoyancy * (0.5f * Submersible.Thickness + GetCenterElevation());
			}
		}

		void ApplyFloatBuoyancy()
		{
			// Centre elevation is Elevation minus half the thickness, so without a press the body
			// settles with its centre at the water line; thickness 0.25 gives Elevation near
			// 0.125.
			Submersible.Velocity -= m_FloatBuoyancy * GetCenterElevation();
		}

		void ApplyFloatDamping()
		{
			Submersible.Velocity *= 1.0f - Mathf.Clamp01(m_FloatDamping);
		}

		void PreventSubmersion()
		{
			// Tests the elevation the next ApplyVelocity would produce, and pins the body at zero
			// with no velocity instead, so floating motion does not carry it below zero.
			if(Submersible.Elevation + Submersible.Velocity < 0.0f)
			{
				Submersible.Elevation = 0.0f;
				Submersible.Velocity = 0.0f;
			}
		}

		float GetCenterElevation()
		{
			return 0.5f * (Submersible.BottomElevation + Submersible.Elevation);
		}
		#endregion

		#region Content tint operations
		void TintContent()
		{
			Submersible.ContentTint = 1.0f;
		}

		void FadeContentTint()
		{
			if(Submersible.ContentTint > 0.0f)
			{
				// With 7 steps the tint falls by 1/7 per update and the Submersible clamps it, so
				// a full tint clears in about seven updates.
				Submersible.ContentTint -= 1.0f / m_ContentTintSteps;
			}
		}

		void ClearContentTint()
		{
			Submersible.ContentTint = 0.0f;
		}
		#endregion
	}
}
