/*
 * Lets a single touch drive one Submerser for testing. The Submerser appears on Start and is
 * updated every frame. Holding a touch presses it down, and releasing a touch that counts as a tap
 * also drops it from its drop height.
 */
using SagoTouch;
using UnityEngine;
using Touch = SagoTouch.Touch;

namespace Town
{
	public class SubmerserTestController : MonoBehaviour, ISingleTouchObserver
	{		
		#region Exposed operators
		[SerializeField]
		Submerser m_Submerser;
		#endregion

		#region Local properties
		Submerser Submerser
		{
			get { return m_Submerser; }
		}
		#endregion

		#region ISingleTouchObserver methods
		public bool OnTouchBegan(Touch touch)
		{
			Submerser.Press();
			return true;
		}

		public void OnTouchMoved(Touch touch)
		{
		}

		public void OnTouchEnded(Touch touch)
		{
			Submerser.Release();
			if(touch.IsTap)
			{
				Submerser.Drop();
			}
		}

		public void OnTouchCancelled(Touch touch)
		{
			// A cancelled touch only releases and never drops.
			Submerser.Release();
		}
		#endregion

		#region MonoBehaviour interface
		void OnEnable()
		{
			TouchDispatcher.Instance.Add(this, 0, true);
		}

		void OnDisable()
		{
			TouchDispatcher.Instance.Remove(this);
		}

		void Start()
		{
			Submerser.Appear();
		}

		void Update()
		{
			Submerser.UpdateSubmerser();
		}
		#endregion
	}
}
