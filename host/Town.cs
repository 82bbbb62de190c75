// The town of build scene 1, built in code from the game's classes with their serialized values:
// the title menu's postcard carousel, the world's managers, grids, dispensers, backgrounds, music
// and characters. The camera starts on the title menu (y = 10) and pans down to the town (y = 0).
using System;
using System.Collections.Generic;
using SagoAudio;
using SagoCore.Resources;
using SagoMini;
using SagoTouch;
using SagoUtils;
using Town;
using Town.Menu;
using UnityEngine;
using UnityEngine.UI;
using static Host.Assets;
using static Host.Make;
using Grid = Town.Grid;
using Carousel = Town.Menu.Carousel;

namespace Host
{
    /// <summary>
    /// `Build` stores the camera in `s_Camera` before any helper runs. The touch areas, menu and
    /// grid manager read it from there, so the helpers work only when called through `Build`.
    /// </summary>
    public static class TownScene
    {
        /// <summary>
        /// This order sets both the order of the postcards in the carousel and the order in which
        /// the backgrounds are built.
        /// </summary>
        public static readonly TileBaseType[] Worlds = { TileBaseType.Grass, TileBaseType.Concrete, TileBaseType.Dirt, TileBaseType.Sand };
        /// <summary>Worlds whose postcards stay locked until the game is paid.</summary>
        public static readonly TileBaseType[] LockedWorlds = { TileBaseType.Dirt, TileBaseType.Sand };
        /// <summary>
        /// Besides the four worlds, this gives one dispenser each to Road and Water.
        /// </summary>
        public static readonly TileBaseType[] DispenserTypes = { TileBaseType.Grass, TileBaseType.Road, TileBaseType.Concrete, TileBaseType.Dirt, TileBaseType.Sand, TileBaseType.Water };
        public const float MenuY = 10f, GridY = -4.5f;
        /// <summary>
        /// Also sets the tile grid's touch height: 4 × 0.95 = 3.8 units.
        /// </summary>
        public const int GridWidth = 40, GridHeight = 4;

        static Camera s_Camera;

        public static void Build(Camera camera)
        {
            s_Camera = camera;
            // The value is discarded; only the access matters, and it comes ahead of the touch
            // areas built below.
            _ = TouchDispatcher.Instance;
            Obj("LockManage", null, typeof(LockManage));
            // The home button sits on its own canvas and is handed to `ProjectHomeButtonHandler`
            // below.
            var home = Make.Button("01_button:home", Obj("HomeUI", null, typeof(Canvas)).transform, "Home");

            // One object carries the scene controller, the home handler, the tile factory and the
            // pan controller, so `GetComponent` on `game` reaches each of them.
            var game = Obj("Game", null, typeof(GameSceneController), typeof(ProjectHomeButtonHandler), typeof(TileFactory), typeof(CameraPanController));
            game.GetComponent<ProjectHomeButtonHandler>().HomeButton = home;
            var factory = game.GetComponent<TileFactory>();
            factory.Camera = camera;
            factory.TileBases = new List<TileBasePair>();
            // Each tile base type gets a list holding a single prefab.
            foreach (var pair in Prefabs.Tiles) factory.TileBases.Add(new TileBasePair { BaseType = pair.Key, BasePrefabs = new List<GameObject> { pair.Value } });

            var pan = game.GetComponent<CameraPanController>();
            // `Set` writes the component's fields by their serialized names.
            Set(pan, "m_Camera", camera.transform);
            // The pan target of 0 matches the town's height. The other pairs are distances and
            // durations of the pan's stages.
            foreach (var (field, value) in new[] { ("m_DelayDuration", 0.2f), ("m_AntDistance", 0.5f), ("m_AntDuration", 0.4f), ("m_PanTargetY", 0f),
                ("m_PanDuration", 1.5f), ("m_RecDistance", 0.4f), ("m_RecDuration", 0.4f), ("m_SettleDistance", 0.1f), ("m_SettleDuration", 0.3f) })
                Set(pan, field, value);
            // Both layers are at z 20, behind the backgrounds at z 15. The sky's ratio is 0.9 and
            // the hills' is 0.3.
            foreach (var (name, ratio, y) in new[] { ("Sky", 0.9f, 8f), ("Hills", 0.3f, 2f) })
            {
                var layer = Visual(name, game.transform, 30f, 6f, new Vector3(0, y, 20));
                Set(layer.AddComponent<CameraPanParallaxLayer>(), "m_ParallaxRatio", ratio);
            }

            // The menu is built before the world. The grids come before the backgrounds, which
            // need the tile grid's container `Movable`.
            BuildMenu(game.transform);
            var world = Obj("World", game.transform).transform;
            var grids = BuildGrids(world);
            BuildTiles(world);
            BuildPayloads(world);
            BuildDispensers(world);
            BuildBackgrounds(world, grids.TileGrid.GridContainer.GetComponent<Movable>());
            BuildMusic(world);
            Characters.Build(world, camera);
        }

        // ---- title menu ------------------------------------------------------------------------

        static void BuildMenu(Transform game)
        {
            var menu = Obj("Menu", game, new Vector3(0, MenuY, 0), typeof(TownMenu), typeof(PostcardController), typeof(PostcardHighlighter), typeof(PostcardParallaxer), typeof(AudioSetElement));
            Set(menu.GetComponent<TownMenu>(), "m_Camera", s_Camera);
            menu.GetComponent<AudioSetElement>().Clip = Clip("MenuMusic", 60f);
            // A single anchor is shared by the highlighter, the parallaxer and the carousel
            // wrapper.
            var anchor = Obj("Anchor", menu.transform).transform;
            Set(menu.GetComponent<PostcardHighlighter>(), "m_Anchor", anchor);
            Set(menu.GetComponent<PostcardHighlighter>(), "m_FalloffDistance", 5f);
            Set(menu.GetComponent<PostcardParallaxer>(), "m_Anchor", anchor);

            var carousel = Obj("Carousel", menu.transform, typeof(Carousel), typeof(CarouselDragger), typeof(CarouselSwiper), typeof(CarouselDetenter),
                typeof(CarouselMoveable), typeof(CarouselWrapper), typeof(CarouselGrabbable), typeof(TouchArea), typeof(AudioSetElementCollection));
            // A 400 × 4 strip centred on the carousel that swallows touches.
            Area(carousel, new Rect(-200f, -2f, 400f, 4f), true);
            Set(carousel.GetComponent<CarouselDragger>(), "m_Stiffness", 0.5f);
            // Detents 5 units apart. With four postcards the cards span 15 units.
            Set(carousel.GetComponent<CarouselDetenter>(), "m_Spacing", 5f);
            Set(carousel.GetComponent<CarouselDetenter>(), "m_Stiffness", 0.05f);
            Set(carousel.GetComponent<CarouselDetenter>(), "m_Damping", 0.25f);
            Set(carousel.GetComponent<CarouselSwiper>(), "m_SwipeDistance", 1f);
            Set(carousel.GetComponent<CarouselSwiper>(), "m_SwipeSpeed", 0.05f);
            Set(carousel.GetComponent<CarouselSwiper>(), "m_SwipeAudio", carousel.GetComponent<AudioSetElementCollection>());
            // The swiper plays from these two swipe clips through the shared collection set just
            // above.
            carousel.GetComponent<AudioSetElementCollection>().Clips = new List<AudioClip> { Clip("Swipe1", 0.3f), Clip("Swipe2", 0.3f) };
            Set(carousel.GetComponent<CarouselWrapper>(), "m_Anchor", anchor);
            foreach (var world in Worlds) Postcard(world, carousel.transform);

            var stamper = Obj("Stamper", menu.transform, typeof(PostcardStamper), typeof(AudioSetElementCollection));
            // The stamp is built at the root and turned into a prefab, which the stamper gets as a
            // transform.
            var stamp = Obj("Stamp", null);
            Visual("Ink", stamp.transform, 1f, 1f);
            Set(stamper.GetComponent<PostcardStamper>(), "m_StampAsset", Engine.MakePrefab(stamp).transform);
            Set(stamper.GetComponent<PostcardStamper>(), "m_StampAudio", stamper.GetComponent<AudioSetElementCollection>());
            stamper.GetComponent<AudioSetElementCollection>().Clips = new List<AudioClip> { Clip("Stamp", 0.5f) };
        }

        static void Postcard(TileBaseType world, Transform carousel)
        {
            // At z -0.1 the card sits just in front of the carousel.
            var card = Obj("Postcard_" + world, carousel, new Vector3(0, 0, -0.1f), typeof(Postcard), typeof(PostcardTappable), typeof(TouchArea), typeof(PostcardBouncer));
            Set(card.GetComponent<Postcard>(), "m_TileBaseType", world);
            // A 4 × 3 area matching the card's 4 × 3 layers; unlike the carousel's, it does not
            // swallow touches.
            var area = Area(card, new Rect(-2f, -1.5f, 4f, 3f), false);
            var bouncer = card.GetComponent<PostcardBouncer>();
            Set(bouncer, "m_Tappable", card.GetComponent<PostcardTappable>());
            Set(bouncer, "m_Force", 0.05f);
            Set(bouncer, "m_Stiffness", 0.2f);
            Set(bouncer, "m_Damping", 0.3f);

            var highlight = Obj("Highlight", card.transform, typeof(PostcardHighlight));
            Set(highlight.GetComponent<PostcardHighlight>(), "m_TargetRotation", 3f);
            Set(highlight.GetComponent<PostcardHighlight>(), "m_TargetScale", 1.1f);
            var renderers = new List<MeshRenderer>();
            // The back shifts 0.05 and the picture 0.15 of the parallax, so the picture appears to
            // sit deeper.
            foreach (var (name, ratio) in new[] { ("Back", 0.05f), ("Picture", 0.15f) })
            {
                var layer = Visual(name, highlight.transform, 4f, 3f);
                Set(layer.AddComponent<PostcardParallaxLayer>(), "m_ParallaxRatio", ratio);
                renderers.Add(layer.GetComponent<MeshRenderer>());
            }
            var stencil = Obj("Stencil", highlight.transform, typeof(PostcardStencilBit)).GetComponent<PostcardStencilBit>();
            // The stencil gets both card layers plus a 4 × 3 stamp mask. The stamp container below
            // points back at this stencil.
            Set(stencil, "m_CardRenderers", renderers);
            Set(stencil, "m_StampStencilRenderer", Visual("StampMask", stencil.transform, 4f, 3f).GetComponent<MeshRenderer>());
            Set(Obj("Stamps", highlight.transform, typeof(PostcardStampContainer)).GetComponent<PostcardStampContainer>(), "m_StencilBit", stencil);

            // Worlds outside `LockedWorlds` (Grass, Concrete) end here, with a working touch area
            // and no lock.
            if (Array.IndexOf(LockedWorlds, world) < 0) return;
            // A locked card's own touch area is turned off. Its lock button at z -0.2, with a
            // padlock and a collider, is built in its place.
            area.enabled = false;
            var lockButton = Obj("LockBtn", Obj("Lock", highlight.transform).transform, new Vector3(0, 0, -0.2f), typeof(LockBtn));
            Visual("Padlock", lockButton.transform, 1f, 1f);
            Collider(lockButton, 3f);
        }

        static TouchArea Area(GameObject go, Rect bounds, bool swallows)
        {
            // Reuses a `TouchArea` already added through `Obj`'s component types; otherwise it
            // adds one.
            var area = go.GetComponent<TouchArea>() ?? go.AddComponent<TouchArea>();
            area.Camera = s_Camera;
            area.Bounds = bounds;
            area.SwallowsTouches = swallows;
            return area;
        }

        // ---- world -----------------------------------------------------------------------------

        static GridManager BuildGrids(Transform world)
        {
            var manager = Obj("GridManager", world, typeof(GridManager)).GetComponent<GridManager>();
            manager.WorldBase = TileBaseType.Grass;
            manager.Width = GridWidth;
            manager.Height = GridHeight;
            manager.Camera = s_Camera;
            // Wrap bounds at x ±7.5, fixed under the manager.
            manager.WrapBoundsLeft = Obj("WrapBoundsLeft", manager.transform, new Vector3(-7.5f, 0, 0)).transform;
            manager.WrapBoundsRight = Obj("WrapBoundsRight", manager.transform, new Vector3(7.5f, 0, 0)).transform;
            manager.Boats = Characters.Boats(manager.transform);
            // 0.2 below the grid line and at z -0.5, with three 2-unit waves at x -5, 0 and 5.
            var waves = Obj("Waves", manager.transform, new Vector3(0, GridY - 0.2f, -0.5f), typeof(WaveController), typeof(WaveManager));
            waves.GetComponent<WaveManager>().WaveParent = waves.transform;
            for (int i = 0; i < 3; i++)
            {
                var wave = Visual("Wave" + i, waves.transform, 2f, 0.2f, new Vector3(-5f + 5f * i, 0, 0));
                wave.AddComponent<Wave>().Renderer = wave.GetComponent<MeshRenderer>();
            }

            var tileGrid = Obj("TileGrid", manager.transform, new Vector3(0, GridY, 0), typeof(Grid), typeof(Mover), typeof(Grabber), typeof(TouchArea)).GetComponent<Grid>();
            // 400 wide and from y 0 up to 3.8 above the grid line. It swallows touches.
            Area(tileGrid.gameObject, new Rect(-200f, 0f, 400f, GridHeight * 0.95f), true);
            tileGrid.GetComponent<Mover>().Response = 0.2f;
            // `TileContainer` is the `Movable` passed to the backgrounds. The scroll bounds at x
            // ±4 are its children, so they move with it.
            tileGrid.GridContainer = Obj("TileContainer", tileGrid.transform, Vector3.zero, typeof(Movable)).transform;
            manager.ScrollBoundsLeft = Obj("ScrollBoundsLeft", tileGrid.GridContainer, new Vector3(-4f, 0, 0)).transform;
            manager.ScrollBoundsRight = Obj("ScrollBoundsRight", tileGrid.GridContainer, new Vector3(4f, 0, 0)).transform;
            // The tile grid fills with `Null` and gets the layouts; the water grid fills with
            // `Water` and has none.
            tileGrid.FillType = TileBaseType.Null;
            tileGrid.Layouts = Prefabs.Layouts();
            tileGrid.LittleSplashSound = Clip("LittleSplash", 0.5f);
            // Built at the root and made a prefab for the tile grid's tap effect.
            var splash = Obj("TapSplash", null, typeof(ParticleSystem));
            tileGrid.TapEffect = Engine.MakePrefab(splash);

            var waterGrid = Obj("WaterGrid", manager.transform, new Vector3(0, GridY, 0), typeof(Grid), typeof(Mover)).GetComponent<Grid>();
            // Parented under the tile container at z 0.5, behind the tiles, so water scrolls with
            // the tiles. The water grid has no touch area.
            waterGrid.GridContainer = Obj("WaterContainer", tileGrid.GridContainer, new Vector3(0, 0, 0.5f), typeof(Movable)).transform;
            waterGrid.FillType = TileBaseType.Water;
            waterGrid.Layouts = new List<WorldLayout>();

            // The ground grid gets only a `Grid`: no container, mover or layouts.
            manager.GroundGrid = Obj("GroundGrid", manager.transform, typeof(Grid)).GetComponent<Grid>();
            manager.TileGrid = tileGrid;
            manager.WaterGrid = waterGrid;
            manager.RoadMap = Prefabs.RoadMap;
            manager.WaterMap = Prefabs.WaterMap;
            return manager;
        }

        static void BuildTiles(Transform world)
        {
            // At z -1, in front of the grids. The splash sits one unit below the grid line.
            var tiles = Obj("TileManager", world, new Vector3(0, 0, -1f), typeof(TileManager), typeof(Mover), typeof(DepthGroup)).GetComponent<TileManager>();
            tiles.GetComponent<Mover>().Response = 0.3f;
            tiles.SplashEffect = Obj("Splash", tiles.transform, new Vector3(0, GridY - 1f, 0), typeof(ParticleSystem)).transform;
            tiles.SplashSound = Clip("BigSplash", 1f);
        }

        static void BuildPayloads(Transform world)
        {
            var payloads = Obj("PayloadManager", world, typeof(PayloadManager)).GetComponent<PayloadManager>();
            // Every public field of type `TileTypeCollection` gets a child named after the field,
            // filled from `Prefabs.Collection` of that name.
            foreach (var field in typeof(PayloadManager).GetFields())
            {
                if (field.FieldType != typeof(TileTypeCollection)) continue;
                var collection = Obj(field.Name, payloads.transform, typeof(TileTypeCollection)).GetComponent<TileTypeCollection>();
                collection.TileRarities = Prefabs.Collection(field.Name);
                field.SetValue(payloads, collection);
            }
        }

        static void BuildDispensers(Transform world)
        {
            // The manager sits at the upper left, in front at z -1.
            var manager = Obj("DispenserManager", world, new Vector3(-5.75f, 3.3f, -1f), typeof(DispenserManager), typeof(Mover)).GetComponent<DispenserManager>();
            manager.SuperTiles = new List<ResourceReference>(Prefabs.Supers);
            foreach (var type in DispenserTypes)
            {
                // One dispenser per `DispenserTypes` entry, each spawning 1.5 units above itself.
                var dispenser = Obj("Dispenser_" + type, manager.transform, typeof(Dispenser), typeof(Mover), typeof(TileTypeCollection)).GetComponent<Dispenser>();
                dispenser.BaseType = type;
                dispenser.DispensableSpawnPoint = Obj("SpawnPoint", dispenser.transform, new Vector3(0, 1.5f, 0)).transform;
                dispenser.DispenseDelay = 1f;
                dispenser.PullDistance = 1f;
                dispenser.Mover.Response = 0.1f;
                dispenser.Mover.SpringDamping = 0.3f;
                // Each dispenser gets one rarity entry with an empty tile list.
                dispenser.GetComponent<TileTypeCollection>().TileRarities = new List<TileRarity> { new TileRarity { Tiles = new List<ResourceReference>() } };
            }
        }

        static void BuildBackgrounds(Transform world, Movable gridMovable)
        {
            // At z 15, behind the grids and in front of the parallax layers at z 20.
            var backgrounds = Obj("BackgroundManager", world, new Vector3(0, 0, 15f), typeof(BackgroundManager)).GetComponent<BackgroundManager>();
            backgrounds.LeftBound = Obj("LeftBound", backgrounds.transform, new Vector3(-12f, 0, 0)).transform;
            backgrounds.RightBound = Obj("RightBound", backgrounds.transform, new Vector3(12f, 0, 0)).transform;
            backgrounds.GridMovable = gridMovable;
            foreach (var world2 in Worlds)
            {
                // One inactive background per world, tagged with its type through
                // `BackgroundSwitcher`.
                var bg = Inactive(Obj("Background_" + world2, backgrounds.transform, typeof(BackgroundSwitcher)));
                bg.GetComponent<BackgroundSwitcher>().BackgroundType = world2;
                Visual("Backdrop", bg.transform, 30f, 12f);
                for (int i = 0; i < 2; i++)
                {
                    Visual("Cloud" + i, bg.transform, 2f, 1f, new Vector3(-6f + 8f * i, 3.5f, 0)).AddComponent<Cloud>();
                    // Clouds at x -6 and 2. Mountains at x -8 and 2, with layers 0.3 and 0.5.
                    Visual("Mountain" + i, bg.transform, 6f, 3f, new Vector3(-8f + 10f * i, 0.5f, 0)).AddComponent<Mountain>().Layer = 0.3f + 0.2f * i;
                }
            }
        }

        static void BuildMusic(Transform world)
        {
            var music = Obj("MusicManager", world, typeof(MusicManager)).GetComponent<MusicManager>();
            music.VolumeFadeResponse = 0.05f;
            music.MaxVolume = 0.8f;
            music.InstrumentLoops = new List<LevelLoop>();
            // Each 8-second loop starts at its count: drums at 0, bass 4, piano 8, strings 13.
            foreach (var (name, count) in new[] { ("Drums", 0), ("Bass", 4), ("Piano", 8), ("Strings", 13) })
                music.InstrumentLoops.Add(new LevelLoop { Loop = Clip("Loop" + name, 8f), StartAtCount = count });
        }
    }
}
