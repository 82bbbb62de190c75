/*
 * Runs the town scene. Start finds the manager components, wires their events together and plays
 * the title music. When the title menu reports a chosen world, a coroutine pans the camera and
 * starts the music, a character and the dispenser at set pan phases, and another coroutine then
 * ticks every manager each frame. Most handlers move tile event hooks as a tile changes state:
 * loose tiles get grab and drop hooks that feed hovering and placement, and tiles in the grid or
 * the dispenser lose them. Character spawns share one shrinking spawn chance.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

using SagoCore.Resources;
using SagoCore.Gestures;
using SagoCore.Scenes;

using Town.Menu;

using SagoMini;
using TalsaVio;

namespace Town
{
	public class GameSceneController : SagoNavigation.SceneController
	{
		[SerializeField] public SceneReference TitleSceneReference;
		
		private CameraPanController	m_CameraPanController;
		private GridManager			m_GridManager;
		private ProjectHomeButtonHandler	m_ProjectHomeButtonHandler;
		private PayloadManager		m_PayloadManager;
		private TileManager 		m_TileManager;

		private DispenserManager 	m_DispenserManager;
		private BackgroundManager 	m_BackgroundManager;
		private MusicManager 		m_MusicManager;
		private TownMenu 			m_TownMenu;
		private CharacterManager 	m_CharacterManager;
		private TileFactory 		m_TileFactory;

		private CoroutineRunner 	m_TileCoroutineRunner;

	

		/// <summary>
		/// Each cached accessor looks up its component on first use and keeps it. The lookup
		/// repeats only while the cache is still null, so a missing component comes back as null on
		/// every call.
		/// </summary>
		private ProjectHomeButtonHandler ProjectHomeButtonHandler
		{
			get
			{
				m_ProjectHomeButtonHandler = m_ProjectHomeButtonHandler ?? GetComponent<ProjectHomeButtonHandler>();
				return m_ProjectHomeButtonHandler;
			}
		}

		private CameraPanController CameraPanController
		{
			get
			{
				m_CameraPanController = m_CameraPanController ?? GetComponent<CameraPanController>();
				return m_CameraPanController;
			}
		}

		private TileManager TileManager
		{
			get
			{
				m_TileManager = m_TileManager ?? GetComponentInChildren<TileManager>();
				return m_TileManager;
			}
		}

		private TownMenu TownMenu
		{
			get
			{
				m_TownMenu = m_TownMenu ?? GetComponentInChildren<TownMenu>();
				return m_TownMenu;
			}
		}

		private PayloadManager PayloadManager
		{
			get
			{
				m_PayloadManager = m_PayloadManager ?? GetComponentInChildren<PayloadManager>();
				return m_PayloadManager;
			}
		}

		private DispenserManager DispenserManager
		{
			get
			{
				m_DispenserManager = m_DispenserManager ?? GetComponentInChildren<DispenserManager>();
				return m_DispenserManager;
			}
		}

		private GridManager GridManager
		{
			get
			{
				m_GridManager = m_GridManager ?? GetComponentInChildren<GridManager>();
				return m_GridManager;
			}
		}

		private CharacterManager CharacterManager
		{
			get
			{ 
				m_CharacterManager = m_CharacterManager ?? GetComponentInChildren<CharacterManager>();
				return m_CharacterManager;
			}
		}

		private MusicManager MusicManager
		{
			get
			{
				m_MusicManager = m_MusicManager ?? GetComponentInChildren<MusicManager>();
				return m_MusicManager;
			}
		}

		private BackgroundManager BackgroundManager
		{
			get
			{
				m_BackgroundManager = m_BackgroundManager ?? GetComponentInChildren<BackgroundManager>();
				return m_BackgroundManager;
			}
		}

		private TileFactory		 TileFactory
		{
			get
			{
				m_TileFactory = m_TileFactory ?? GetComponent<TileFactory>();
				return m_TileFactory;
			}
		}

		/// <summary>
		/// On first access this creates a child object holding a CoroutineRunner. InitializeTile
		/// hands that same runner to every tile, so tile coroutines run under this controller.
		/// </summary>
		private CoroutineRunner TileCoroutineRunner
		{
			get
			{
				
				if(m_TileCoroutineRunner == null)
				{
					GameObject runnerObject = new GameObject();
					CoroutineRunner runner = runnerObject.AddComponent<CoroutineRunner>();
					runner.Transform.parent = this.gameObject.GetComponent<Transform>();
					m_TileCoroutineRunner = runner;
				}

				return m_TileCoroutineRunner;
			}
		}

		/// <summary>
		/// A percentage compared with a roll from 0 to 99. It starts at 100, drops by 20 for the
		/// first character and by 15 for each home spawn: 80, 65, 50, 35, 20, 5, then below zero,
		/// where no roll passes.
		/// </summary>
		private float CharacterSpawnChance {set;get;}

		void Start() 
		{
			ProjectHomeButtonHandler.OnWillNavigateToProject += HomeAction;
			TownMenu.OnSelect += SelectAndPan;

			CharacterSpawnChance = 100;
 
			// Initialize what we can early (nothing to do with the world)
			TileFactory.OnCreate += InitializeTile;
			// These run after the OnCreate hook above, so any tile a manager creates while setting
			// up also gets the shared runner and tile handlers.
			InitializeCharacterManager();
			InitializeTileManager();
			InitializeGridManager();

			CharacterManager.OnCharacterMove += MovedCharacter;

			TownMenu.PlayMusic();

			// TalsaVio patriarch UI: the parents' button shows on the title menu; leaving for the
			// promo hides it, and it shows again when the town starts anew.
			PatriarchCtrUIManager.Instance.SetPatrBtnShow (true);
		}

		/// <summary>
		/// Loops forever, once per frame. It is started only from SelectAndPan, so no manager
		/// updates while the title menu is up.
		/// </summary>
		IEnumerator UpdateAsync() 
		{
			while(true)
			{
				CharacterManager.UpdateCharacterManager();
				TileManager.UpdateTileManager();
				DispenserManager.UpdateDispenserManager();
				GridManager.UpdateGridManager();
				BackgroundManager.UpdateBackgroundManager();
				MusicManager.UpdateMusic();
	
				yield return null;
			}
		}

		void HomeAction() 
		{
			// Unhooking first makes this handler run at most once.
			ProjectHomeButtonHandler.OnWillNavigateToProject -= HomeAction;

			TownMenu.StopMusic();
			MusicManager.StopMusic();
		}

		void SelectAndPan(TileBaseType type) 
		{
			StartCoroutine(UpdateAsync());
			StartCoroutine(SelectAndPanAsync(type));
		}

		IEnumerator SelectAndPanAsync(TileBaseType type)
		{

			TownMenu.StopMusic();
			
			// ChangeWorld loads the chosen layout and ends the grid's setup mode. From then on,
			// placed tiles can widen the scroll bounds.
			GridManager.ChangeWorld(type);
		 	BackgroundManager.ChangeBackground(type);

			// 1. Start the Camera Pan
			YieldInstruction cameraPan = CameraPanController.Pan();

			// 2. Wait till the Pan is far enough along and then start spawning everything
	
			while(CameraPanController.Phase < CameraPanController.CameraPanPhase.SpawnHalfwayOffscreen) 
			{
				// Phases are compared in enum order, so the loop exits at the halfway phase or any
				// later one, checking once per frame.
				yield return null;
			}
	
			// Music
		 	MusicManager.StartMusic();

		 	// Character
		 	SpawnCharacter();

	 		// 3. Pan almost done, can start the Dispenser

	 		while(CameraPanController.Phase < CameraPanController.CameraPanPhase.AlmostDone) 
			{
				yield return null;
			}

			// The dispenser's events are hooked and it is set up only once the pan is almost done.
			InitializeDispenserManager();

		 	// 4. Wait for it to finish
			yield return cameraPan;

			// 5. Hide the Title Menu
			TownMenu.gameObject.SetActive(false);
		}

		private void SpawnCharacter()
		{
		 	// The character appears at the camera's horizontal position at a fixed height of -3,
		 	// with the chosen world base. Later home spawns then roll against 80.
		 	Vector2 characterPosition = CameraPanController.CameraPosition;
			characterPosition.y = -3;
			CharacterManager.SpawnCharacter(characterPosition, GridManager.WorldBase);

			CharacterSpawnChance -= 20;
		}

		// MARK: TileManager

		void InitializeTileManager()
		{
			TileManager.Initialize(TileFactory);
		}

		void InitializeCharacterManager()
		{
			CharacterManager.OnCharacterDrop += DroppedCharacter;
			CharacterManager.Initialize();
		}

		void InitializeDispenserManager()
		{
			DispenserManager.OnDispensedTile += PutInDispenser;
			DispenserManager.OnRemovedTile += RemoveFromDispenser;
			DispenserManager.Initialize(TileFactory);
		}

		void InitializeGridManager()
		{
			// Removal runs two handlers. WasRemovedFromGrid restores the grab and drop hooks.
			// TrackTile starts hovering right away, because a handler added during the grab that
			// caused the removal is not called in that same raise.
			GridManager.OnLoadedTileFromLayout += PreloadTile;
			GridManager.OnTileAdded += ActivateTile;
			GridManager.OnTileRemoved += WasRemovedFromGrid;
			GridManager.OnTileRemoved += TrackTile;
			GridManager.OnTileAdded += WasAddedToGrid;
			GridManager.Initialize(TileFactory);
		}

		void InitializeTile(Tile tile)
		{
			// Every new tile starts loose, with grab and drop hooks. The dispose hook removes all
			// three.
			tile.CoroutineRunner = TileCoroutineRunner;
			tile.OnGrab += TrackTile;
			tile.OnDrop += OnDroppedTile;
			tile.OnDispose += OnDisposed;
		}

		void MovedCharacter(Character character)
		{
			GridManager.ScrollByHover(character.Transform, 1.5f);
		}

		void DroppedCharacter(Character character)
		{
			// The character goes onto the prop under it: a tile payload's prop, a random boat over
			// open water, or null. It is then reparented to the water cell's parent.
			Prop prop = GridManager.GetPropForCharacter(character);
			character.PutOnProp(prop);

			IGriddable griddable = GridManager.WaterGrid.GriddableForPosition(character.Movable.Position);
			if (griddable != null) 
			{
				character.transform.parent = griddable.transform.parent;
			}
		}

		void PutInDispenser(Tile tile)
		{
			// A dispensed tile leaves the active set, loses its hooks and shrinks to 0.8 with skew
			// response 0.5. RemoveFromDispenser undoes each step, then refills the slot and starts
			// hovering the tile.
			TileManager.RemoveActiveTile(tile);

			tile.OnGrab -= TrackTile;
			tile.OnDrop -= OnDroppedTile;

			tile.Skewer.Response = 0.5f;
			tile.Bouncer.SetTarget(Vector2.one * 0.8f);
		}

		void RemoveFromDispenser(Tile tile)
		{
			tile.Bouncer.SetTarget(Vector2.one);
			tile.Skewer.Response = 0.2f;

			tile.OnGrab += TrackTile;
			tile.OnDrop += OnDroppedTile;
			DispenserManager.Redispense(tile);

			TileManager.AddActiveTile(tile);
			GridManager.AddHoveringGriddable(tile.Griddable);
		}

		void WasAddedToGrid(Tile tile, Grid grid, bool decoration)
		{
			TileManager.RemoveActiveTile(tile);

			tile.OnGrab -= TrackTile;
			tile.OnDrop -= OnDroppedTile;
		}

		void PreloadTile(Tile tile, Grid grid, ResourceReference payloadReference)
		{
			// Layout tiles get their payload right away, with the flag set to false. A gift
			// payload is hooked so that activating it swaps in a super payload and revealing it
			// widens the grid toward it.
			TilePayload payload = TileFactory.CreatePayloadImmediate(payloadReference);
			tile.AddPayloadAndActivate(payload, false);

			GiftActivation gift = payload.GetComponent<GiftActivation>();
			if (gift != null) 
			{
				gift.OnActivate += CreateSuperPayload;
				gift.OnRevealGift += GridManager.ScrollForGift;
			}
		}

		void ActivateTile(Tile tile, Grid grid, bool decoration)
		{
			// Preloaded layout tiles already got their payload in PreloadTile.
			if (tile.IsPreloading)
			{
				return;
			}

			// The flag is the grid's inverted addNeighbours, so fill and ground tiles always get a
			// fresh decoration payload. Placed tiles get a payload only when they have none.
			if (tile.Payload == null || decoration) 
			{

				ResourceReference payloadReference;

				if (decoration) 
				{
					payloadReference = PayloadManager.GetDecoration(tile);
				}
				else 
				{
					payloadReference = PayloadManager.GetPayload(tile, grid);
				}


				
				TileFactory.CreatePayload(payloadReference, (payload) => {
					// The payload arrives later. If the tile was destroyed by then, Unity's null
					// check fails and the payload is destroyed instead. A home payload rolls for a
					// character; at a chance of 65, rolls 0 to 65 spawn one and lower the chance
					// to 50.
					if(tile != null)
					{
						tile.AddPayloadAndActivate(payload, !decoration);

						if (tile.Payload.CharacterHome && UnityEngine.Random.Range(0, 100) <= CharacterSpawnChance)
						{
							CharacterSpawnChance -= 15;
							CharacterManager.SpawnCharacter( tile.Transform.position);
						}
					}
					else
					{
						Destroy(payload.gameObject);
					}
				});
			}
		}

		void CreateSuperPayload(Tile tile)
		{
			// The old payload is destroyed first, so the tile has no payload until the callback
			// adds the super one.
			Destroy(tile.Payload.gameObject);
			ResourceReference payloadReference = PayloadManager.GetSuper();
			TileFactory.CreatePayload(payloadReference, (payload) => 
				{
					tile.AddPayloadAndActivate(payload, false);
				});
		}

		void WasRemovedFromGrid(Tile tile)
		{
			TileManager.AddActiveTile(tile);

			tile.OnGrab += TrackTile;
			tile.OnDrop += OnDroppedTile;
		}

		// MARK: Tile Event Handling

		void TrackTile(Tile tile) 
		{
			GridManager.AddHoveringGriddable(tile.Griddable);
		}

		void OnDroppedTile(Tile tile)
		{
			GridManager.RemoveHoveringGriddable(tile.Griddable);
			// AddToGrid may refuse the tile, for example when it moves fast. The sound and drop
			// play only when the tile actually lands in the grid.
			GridManager.AddToGrid(GridManager.TileGrid, tile);

			if (tile.Griddable.InGrid)
			{
				tile.PlayPlacedSound();
				tile.Drop();
			}
		}

		void OnDisposed(Tile tile) 
		{
			tile.OnGrab -= TrackTile;
			tile.OnDrop -= OnDroppedTile;
			tile.OnDispose -= OnDisposed;
		}
	}
}
