/*
 * GridCoordinate is an integer cell position. Griddable is the grid-facing part of an object. It
 * tracks the grid it sits in and the cells it occupies, and it re-raises grid, hover, bounds and
 * destroy notifications as events. It also shows corner pieces by checking which neighbouring
 * cells are filled, hit-tests touches and plays splash effects. Adding or removing it makes the
 * four orthogonal neighbours of its first current cell redraw their corners, so corners on both
 * sides of a join stay in step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SagoAudio;
using CalterelEasing;
using BelraVio;
using Random = UnityEngine.Random;

namespace Town
{
	/// <summary>
	/// Serializable so lists of coordinates can be edited on components; FillCorners treats Y + 1
	/// as up.
	/// </summary>
	[Serializable]
	public struct GridCoordinate {
		[SerializeField]
		public int X;
		[SerializeField]
		public int Y;
		
		public GridCoordinate(int x, int y) {
			X = x;
			Y = y;
		}
	}
	
	public class Griddable : MonoBehaviour, IGriddable
	{
		#region Serializable Attributes

		[SerializeField]
		public List<GridCoordinate>				m_Dimensions;
		[SerializeField]
		public Transform 						Depresser;
		[SerializeField, Range(0.0f, 0.1f)]
		private float 							Response;
		[SerializeField, Range(0.0f, 1.0f)]
		private float 							Damping;
		[SerializeField, Range(0.0f, 1.0f)]
		public float 							DepressAmount = 0.2f;
		[SerializeField]
		public GameObject						FrontFaceFill;
		
		[SerializeField, Header("Corners")] 
		public bool								HasCorners;
		[SerializeField]
		public GameObject						TopLeftCorner;
		[SerializeField]
		public GameObject						TopRightCorner;
		[SerializeField]
		public GameObject						BottomLeftCorner;
		[SerializeField]
		public GameObject						BottomRightCorner;
		
		[SerializeField, Header("Splash")] 
		public ParticleSystem					SplashParticlesBack;
		[SerializeField]
		public ParticleSystem					SplashParticlesFront;
		[SerializeField]
		public List<AudioClip>					SplashSounds;
		
		#endregion
		
		#region Member Data

		private Transform 						m_Transform;
		private SagoTouch.TouchArea 			m_TouchArea;
		private Shadowable 						m_Shadowable;
		
		private List<GridCoordinate>			m_CurrentCoordinates;

		#endregion
		
		#region IGriddable implementation

		public event Action<Grid> 				OnAddedToGrid;
		public event Action<Grid> 				OnRemovedFromGrid;
		public event Action<Grid, SagoTouch.Touch> OnTappedInGrid;
		public event Action<Grid, SagoTouch.Touch> OnGrabbedInGrid;
		
		public event Action<IGriddable> 		OnHoverEnter;
		public event Action<IGriddable> 		OnHoverExit;
		public event Action<IGriddable> 		OnHoverExitImmediate;
		
		public event Action 					OnExitBounds;
		public event Action 					OnEnterBounds;
		
		public event Action 					OnDestroy;
		
		public void ExitedBounds()
		{
			if (OnExitBounds != null)
				OnExitBounds();
		}
		
		public void EnteredBounds()
		{
			if (OnEnterBounds != null)
				OnEnterBounds();
		}
		
		public Transform Transform {
			get { 
				m_Transform = m_Transform ?? GetComponent<Transform>();
				return m_Transform;
			}
		}
		
		public Grid Grid {
			get;
			private set;
		}
		
		/// <summary>
		/// A null or empty list is replaced with the single cell (0,0) and stored back, so callers
		/// always get at least one entry.
		/// </summary>
		public List<GridCoordinate> Dimensions {
			get {
				if (m_Dimensions == null || m_Dimensions.Count == 0)
				{
					m_Dimensions = new List<GridCoordinate>()
					{
						new GridCoordinate(0,0)
					};
				}
				
				return m_Dimensions;
			}
		}
		
		/// <summary>
		/// FillCorners and UpdateNeighbourFill read index 0, so this list must hold a cell before
		/// either runs, or indexing throws ArgumentOutOfRangeException.
		/// </summary>
		public List<GridCoordinate> CurrentCoordinates {
			get {
				m_CurrentCoordinates = m_CurrentCoordinates ?? new List<GridCoordinate>();
				return m_CurrentCoordinates;
			}
			set {
				m_CurrentCoordinates = value;
			}
		}
		
		public bool InGrid {
			get {
				return Grid != null;
			}
		}
		
		public bool Permanent {
			get; set;
		}
		
		public void FillCorners(Grid grid)
		{
			if (!HasCorners)
			{
				return;
			}
			
			// Only the neighbours of the first current cell are checked, even for multi-cell
			// footprints.
			GridCoordinate top = new GridCoordinate(CurrentCoordinates[0].X, CurrentCoordinates[0].Y + 1);
			GridCoordinate left = new GridCoordinate(CurrentCoordinates[0].X - 1, CurrentCoordinates[0].Y);
			GridCoordinate right = new GridCoordinate(CurrentCoordinates[0].X + 1, CurrentCoordinates[0].Y);
			GridCoordinate bot = new GridCoordinate(CurrentCoordinates[0].X, CurrentCoordinates[0].Y - 1);
			
			// All four corners are cleared first, so a corner beside a side that has emptied turns
			// off again.
			TopLeftCorner.SetActive(false);
			BottomLeftCorner.SetActive(false);
			TopRightCorner.SetActive(false);
			BottomRightCorner.SetActive(false);
			
			// Each filled side lights the two corners that touch it. For example, a neighbour only
			// on the left lights TopLeft and BottomLeft and leaves the right corners off.
			if (grid.GriddableForCoordinate(top) != null)
			{
				TopLeftCorner.SetActive(true);
				TopRightCorner.SetActive(true);
			}
			
			if (grid.GriddableForCoordinate(left) != null)
			{
				TopLeftCorner.SetActive(true);
				BottomLeftCorner.SetActive(true);
			}
			
			if (grid.GriddableForCoordinate(right) != null)
			{
				TopRightCorner.SetActive(true);
				BottomRightCorner.SetActive(true);
			}
			
			if (grid.GriddableForCoordinate(bot) != null)
			{
				BottomLeftCorner.SetActive(true);
				BottomRightCorner.SetActive(true);
			}
		}
		
		public void AddedToGrid(Grid grid)
		{
			// Grid is set before the event, so handlers already see InGrid as true. Neighbours are
			// refreshed before this object's own corners.
			Grid = grid;
			if (OnAddedToGrid != null)
				OnAddedToGrid(Grid);
			
			UpdateNeighbourFill(grid);
			FillCorners(grid);
		}
		
		public void RemovedFromGrid(Grid grid)
		{
			// The neighbours run FillCorners against the grid passed in. They only hide corners on
			// this side if that grid no longer reports a griddable at this cell.
			Grid = null;
			UpdateNeighbourFill(grid);
			
			if (OnRemovedFromGrid != null)
				OnRemovedFromGrid(grid);
		}
		
		/// <summary>
		/// Refreshes only the four side neighbours, not this object itself.
		/// </summary>
		private void UpdateNeighbourFill(Grid grid)
		{
			GridCoordinate left = new GridCoordinate(CurrentCoordinates[0].X - 1, CurrentCoordinates[0].Y);
			IGriddable leftGriddable = grid.GriddableForCoordinate(left);
			if (leftGriddable != null)
			{
				leftGriddable.FillCorners(grid);
			}
			
			GridCoordinate right = new GridCoordinate(CurrentCoordinates[0].X + 1, CurrentCoordinates[0].Y);
			IGriddable rightGriddable = grid.GriddableForCoordinate(right);
			if (rightGriddable != null)
			{
				rightGriddable.FillCorners(grid);
			}
			
			GridCoordinate top = new GridCoordinate(CurrentCoordinates[0].X, CurrentCoordinates[0].Y + 1);
			IGriddable topGriddable = grid.GriddableForCoordinate(top);
			if (topGriddable != null)
			{
				topGriddable.FillCorners(grid);
			}
			
			GridCoordinate bot = new GridCoordinate(CurrentCoordinates[0].X, CurrentCoordinates[0].Y - 1);
			IGriddable botGriddable = grid.GriddableForCoordinate(bot);
			if (botGriddable != null)
			{
				botGriddable.FillCorners(grid);
			}
		}
		
		public void HoverEnter(IGriddable griddable)
		{
			if (OnHoverEnter != null)
				OnHoverEnter(griddable);
		}
		
		public void HoverExitImmediate(IGriddable griddable)
		{
			if (OnHoverExitImmediate != null)
				OnHoverExitImmediate(griddable);
		}
		
		public void HoverExit(IGriddable griddable)
		{
			if (OnHoverExit != null)
				OnHoverExit(griddable);
		}
		
		/// <summary>
		/// Explicit implementation that exposes the component's transform through the interface.
		/// </summary>
		Transform IGriddable.transform {
			get { return base.transform; }
		}

		#endregion

		#region Private interface

		private SagoTouch.TouchArea TouchArea {
			get {
				m_TouchArea = m_TouchArea ?? GetComponent<SagoTouch.TouchArea>();
				return m_TouchArea;
			}
		}
		
		public bool ContainsTouch(SagoTouch.Touch touch)
		{
			// The touch is turned into a world point at this object's depth, for the collider test
			// below.
			Vector2 point = SagoTouch.CameraUtils.TouchToWorldPoint(touch, Transform, TouchArea.Camera);
			
			bool touchAreaResult = TouchArea.HitTest(touch);
			
			// The first Collider2D on this object or its children is enabled just for the overlap
			// test and then disabled. It ends disabled whatever state it started in.
			Collider2D collider = GetComponentInChildren<Collider2D>();
			if (collider != null)
			{
				collider.enabled = true;
				bool colliderResult = collider.OverlapPoint(point);
				collider.enabled = false;
				
				// A hit in either the touch area or the collider counts as a hit.
				return touchAreaResult || colliderResult;
			}
			else
			{
				return touchAreaResult;
			}
		}

		private float RestingPosition {
			get; set;
		}
		
		private float TargetPosition {
			get; set;
		}
		
		private Vector3	Velocity {
			get; set;
		}
		
		private bool IsSpawning {
			get; set;
		}
		
		private bool IsFalling {
			get; set;
		}
		
		private bool AtRest {
			get {
				// At rest means the Depresser's local y is within 0.001 of TargetPosition.
				float delta = Mathf.Abs(TargetPosition - Depresser.localPosition.y);
				return delta < 0.001f;
			}
		}
		
		public void Destroy()
		{
			// Clears Grid without going through RemovedFromGrid, so no neighbour corners are
			// refreshed here.
			Grid = null;
			
			if (OnDestroy != null)
				OnDestroy();
		}
		
		public void Splash()
		{
			if (SplashParticlesFront != null)
			{
				SplashParticlesFront.Play();
			}
			
			if (SplashParticlesBack != null)
			{
				SplashParticlesBack.Play();
			}
			
			// Each effect is skipped when unset; one splash clip is chosen at random per call.
			if (SplashSounds != null && SplashSounds.Count > 0)
			{
				AudioManager.Instance.Play(SplashSounds[Random.Range(0, SplashSounds.Count)]);
			}
		}

		#endregion
	}
}
