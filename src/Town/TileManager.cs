using SagoCore.Resources;
using SagoUtils;
using System.Collections.Generic;
using Town;
using SagoAudio;
using UnityEngine;

namespace Town
{
	
	/// <summary>
	/// Responsible for tracking tile movement etc
	/// </summary>
	public class TileManager : MonoBehaviour
	{
		#region vars
		/// <summary>
		/// A single shared effect; each splash moves and replays it, so two close splashes reuse
		/// the same particles.
		/// </summary>
		[SerializeField]
		public Transform SplashEffect;

		[SerializeField]
		public AudioClip SplashSound;
		
		private SagoUtils.DepthGroup m_DepthGroup;
		
		private List<Tile> m_Tiles;
		
		private Mover m_Mover;        
		
		private TileFactory m_TileFactory;
		
		private Transform m_Transform;
		
		private List<Tile> m_ActiveTiles;
        #endregion vars
        #region methods

		/// <summary>
		/// Gets the transform component.
		/// </summary>
		/// <value>The transform component.</value>
		public Transform Transform {
			get {
				m_Transform = m_Transform ?? GetComponent<Transform>();
				return m_Transform;
			}
		}

        /// <summary>
        /// Gets the tiles.
        /// </summary>
        /// <value>The tiles.</value>
        private List<Tile> Tiles
		{
			get
			{
				// Created lazily so tiles can be added before Awake or Initialize.
				m_Tiles = m_Tiles ?? new List<Tile>();
				return m_Tiles;
			}
		}
		
		/// <summary>
		/// Gets the active tiles.
		/// </summary>
		/// <value>The active tiles.</value>
		private List<Tile> ActiveTiles
		{
			get
			{
				m_ActiveTiles = m_ActiveTiles ?? new List<Tile>();
                return m_ActiveTiles;
			}
		}

        /// <summary>
        /// Gets or sets the tile factory.
        /// </summary>
        /// <value>The tile factory.</value>
        private TileFactory TileFactory { get; set; }

        /// <summary>
        /// Gets the mover component.
        /// </summary>
        /// <value>The mover component.</value>
        private Mover Mover
		{
			get
			{
				m_Mover = m_Mover ?? GetComponent<Mover>();
				return m_Mover;
			}
		}

		/// <summary>
		/// Gets the depth group.
		/// </summary>
		/// <value>The depth group.</value>
		private DepthGroup DepthGroup
		{
			get
			{
				m_DepthGroup = m_DepthGroup ?? GetComponent<DepthGroup>();
				return m_DepthGroup;
			}
		}
		
		/// <summary>
		/// Raises the destroy event.
		/// </summary>
		private void OnDestroy()
		{
			for (int i = Tiles.Count - 1; i >= 0; i--)
			{
				// Runs backwards because Dispose raises OnDispose, which removes the tile from
				// this list while looping.
				Tiles[i].Dispose();
			}
		}

		/// <summary>
		/// Initialise with the specified tile factory.
		/// </summary>
		/// <param name="tileFactory">Tile factory.</param>
		public void Initialize(TileFactory tileFactory)
		{
			this.TileFactory = tileFactory;
			// Only tiles created after this subscription are tracked; Initialize must run before
			// the factory creates any.
			this.TileFactory.OnCreate += OnCreate;
		}

        /// <summary>
        /// Updates the tile manager.
        /// </summary>
        public void UpdateTileManager()
        {
            // Tiles update before movement is applied for this frame.
            UpdateTiles();
            UpdateActiveTilePositions();
        }

        /// <summary>
        /// Adds the tile.
        /// </summary>
        /// <param name="tile">Tile.</param>
        public void AddTile(Tile tile)
        {
            Tiles.Add(tile);
        }

        /// <summary>
        /// Adds the active tile.
        /// </summary>
        /// <param name="tile">Tile.</param>
        public void AddActiveTile(Tile tile)
        {
            // The guard keeps a tile from being moved twice per frame if it is added again.
            if (!ActiveTiles.Contains(tile))
            {
                ActiveTiles.Add(tile);
            }
        }

		/// <summary>
		/// Removes the active tile.
		/// </summary>
		/// <param name="tile">Tile.</param>
		public void RemoveActiveTile(Tile tile)
		{
			if (ActiveTiles.Contains(tile))
			{
				ActiveTiles.Remove(tile);
			}
		}

        /// <summary>
        /// Raises the create event.
        /// </summary>
        /// <param name="tile">Tile.</param>
        private void OnCreate(Tile tile)
        {
            // Track the new tile.
            AddTile(tile);
            // New tiles start active, so they move and fall straight away.
            AddActiveTile(tile);

            // Listen for tile events.
            tile.OnGrab += GrabbedTile;
            tile.OnDrop += DroppedTile;
            // The dispose handler removes every subscription made here, so each tile is unhooked
            // exactly once.
            tile.OnDispose += OnDispose;

            // Set the tile (grab parent) transform's parent to the manager.
            tile.Transform.parent = Transform;
        }

        /// <summary>
        /// Raises the dispose event.
        /// </summary>
        /// <param name="tile">Tile.</param>
        private void OnDispose(Tile tile)
        {
            // Stop listening for dispose events.
            tile.OnDispose -= OnDispose;

            // Stop listening for tile events.
            tile.OnGrab -= GrabbedTile;
            tile.OnDrop -= DroppedTile;

            // Stop tracking the tile.
            RemoveActiveTile(tile);
            if (Tiles.Contains(tile))
            {
                Tiles.Remove(tile);
            }
        }

        /// <summary>
        /// Grabbeds the tile.
        /// </summary>
        /// <param name="tile">Tile.</param>
        private void GrabbedTile(Tile tile)
        {
            // While grabbed, the tile's depth is managed by this group, so it draws above the
            // other tiles.
            DepthGroup.AddElement(tile.DepthGroupElement);
        }

        /// <summary>
        /// Droppeds the tile.
        /// </summary>
        /// <param name="tile">Tile.</param>
        private void DroppedTile(Tile tile)
        {
            DepthGroup.RemoveElement(tile.DepthGroupElement);
        }

        /// <summary>
        /// Updates the tiles.
        /// </summary>
        private void UpdateTiles()
        {
            foreach (Tile tile in Tiles)
            {
                if (tile != null)
                {
                    tile.UpdateTile();
                }
            }
        }

        /// <summary>
        /// Updates the active tile positions.
        /// </summary>
        private void UpdateActiveTilePositions()
        {
            // Runs backwards because tile.Dispose below can remove the current entry through
            // OnDispose.
            for (int i = ActiveTiles.Count - 1; i >= 0; i--)
            {
                Tile tile = ActiveTiles[i];

                //move between two points
                if (tile.Grabber != null && tile.Grabber.IsGrabbed)
                {
                    //move with user force
                    Mover.MoveTowards(tile.Movable, tile.Grabber.TouchPosition);
                }
                else
                {
                    //fall downwards if water / off screen
                    Mover.Freefall(tile.Movable);
                }


                //hit points for water destory
                float bounds = 15f;
                // Anything more than 15 units from the origin on either axis counts as off the
                // board and is destroyed.
                if (Mathf.Abs(tile.Transform.position.y) > bounds || Mathf.Abs(tile.Transform.position.x) > bounds)
                {
                    //if first hits the water
                    if(tile.Transform.position.y < -bounds)
                       Splash(tile.Transform.position.x);

                    // Disposing removes the tile from ActiveTiles and Tiles through OnDispose.
                    tile.Dispose();
                }
            }

        }

		/// <summary>
		/// Splash the specified x position
		/// </summary>
		/// <param name="x">The x coordinate.</param>
		void Splash(float x)
		{
			//move effect
			SplashEffect.localPosition = new Vector3(x, SplashEffect.localPosition.y, SplashEffect.localPosition.z);
			//activate effect
			ParticleSystem particleSystem = SplashEffect.GetComponent<ParticleSystem>();

			// The effect may have no particle system; the sound still plays.
			if(particleSystem != null)
				particleSystem.Play();
			//audio effect
			AudioManager.Instance.Play(SplashSound);
		}
        #endregion methods
    }
}
