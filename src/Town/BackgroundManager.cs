/*
 * Shows the background whose type matches a tile base type, and scrolls its clouds and mountains
 * between two bound transforms. ChangeBackground switches the backgrounds on or off and collects
 * the active clouds and mountains again. UpdateBackgroundManager moves nothing until
 * ChangeBackground has run. On each update, clouds drift right at a fixed speed. Mountains shift
 * by how far the grid movable's x has moved since the last call, times each mountain's layer.
 * Anything that passes a bound is wrapped back by the full bound width.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Town
{
	public class BackgroundManager : MonoBehaviour
	{
		private Transform m_Transform;
		[SerializeField]
		public Transform LeftBound;
		[SerializeField]
		public Transform RightBound;
		[SerializeField]
		public Movable GridMovable;

		private List<BackgroundSwitcher> m_BGs;
		public float Speed { get { return 0.05f; } }
		public float Width { get { return RightBound.position.x - LeftBound.position.x; } }
		private List<BackgroundSwitcher> BGs
		{
			get
			{
				m_BGs = m_BGs ?? new List<BackgroundSwitcher>(GetComponentsInChildren<BackgroundSwitcher>(true));
				return m_BGs;
			}
		}
		private List<Cloud> Clouds { get; set; }
		private List<Mountain> Mountains { get; set; }
		private float PreviousPosition { get; set; }

		private void Start()
		{
			PreviousPosition = GridMovable.Position.x;
		}

		public void ChangeBackground(TileBaseType type)
		{
			foreach(var bg in BGs)
			{
				if(bg.BackgroundType == type)
				{
					bg.gameObject.SetActive(true);
				}
				else
				{
					bg.gameObject.SetActive(false);
				}
			}

			// These are collected after the switching because GetComponentsInChildren without true
			// skips inactive objects, so only the clouds and mountains of the chosen background
			// are kept.
			Clouds = new List<Cloud>(GetComponentsInChildren<Cloud>());
			Mountains = new List<Mountain>(GetComponentsInChildren<Mountain>());
		}

		public void UpdateBackgroundManager()
		{
			UpdateClouds();
			UpdateMountains();
		}

		private void UpdateClouds()
		{
			if(Clouds == null)
			{
				return;
			}
			foreach(var cloud in Clouds)
			{ 
				cloud.Transform.position += Vector3.right * Time.deltaTime * Speed;
				if(cloud.Transform.position.x > RightBound.position.x)
				{
					cloud.Transform.position -= Vector3.right * Width;
				}
			}
		}

		private void UpdateMountains()
		{
			if(Mountains == null)
			{
				return;
			}
			float delta = GridMovable.Position.x - PreviousPosition;
			// Stored now so that the next call measures only the movement after this one.
			PreviousPosition = GridMovable.Position.x;
			
			foreach(var mountain in Mountains)
			{
				mountain.Transform.position += Vector3.right * delta * mountain.Layer; 
				if(delta > 0)
				{	
					if(mountain.Transform.position.x > RightBound.position.x)
					{
						mountain.Transform.position -= Vector3.right * Width;
					}
				}
				else if(delta < 0)
				{
					if(mountain.Transform.position.x < LeftBound.position.x)
					{
						mountain.Transform.position += Vector3.right * Width;
					}
				}
			}
		}
	}
}
