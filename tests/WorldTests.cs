/*
 * Drives a running town through scripted input and checks several behaviours: choosing a world,
 * pulling out and placing tiles, scrolling and wrapping the grid, choosing payloads, and matching
 * neighbours. TownTest builds on GameTest with helpers. StartWorld runs the title menu up to a
 * chosen world, TileAt reads the tile grid by coordinate, and Dispensed finds the tile sitting at
 * a dispenser. Most tests call StartGrassWorld first. They then mix Run scripts with Down, MoveTo
 * and Up pointer calls, and read back the grid, transforms and the audio Log. Many assertions
 * depend on timing, so the waits between input steps matter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SagoCore.Resources;
using Town;
using UnityEngine;
using Xunit;
using Grid = Town.Grid;

namespace Tests
{
    /// <summary>A running town: choosing a world, and finding its tiles and dispensers.</summary>
    public abstract class TownTest : GameTest
    {
        /// <summary>
        /// Managers is the root path of the world's manager objects. Slots is the container whose x
        /// the scroll tests read as the grid's scroll offset.
        /// </summary>
        protected const string Managers = "Game/World", Slots = "Game/World/GridManager/TileGrid/TileContainer";
        /// <summary>
        /// An expression-bodied property, so the path lookup runs again on every access and follows
        /// the scene the last Start loaded.
        /// </summary>
        protected GridManager Grids => Get<GridManager>(Managers + "/GridManager");

        /// <summary>Chooses a world on the title menu (unlocking the game first for a locked one) and
        /// waits for the pan to end.</summary>
        protected void StartWorld(TileBaseType world)
        {
            Start();
            Run("wait 2");
            // Dirt and Sand need the unlock first: the script opens the pay prompt, confirms,
            // sends PaySucceed to the buy panel and closes it, all before choosing the world.
            if (world == TileBaseType.Dirt || world == TileBaseType.Sand)
            {
                PatriarchCtrUIManager.Instance.ShowSkipPayTop();
                Run("click Patriarch/Secondary/TopToPayPanel/BackgroundImg/YesBtn");
                Find("Patriarch/Secondary/BuyPanel").SendMessage("PaySucceed");
                Run("click Patriarch/Secondary/BuyPanel/BackgroundImg/CloseBtn");
            }
            // Each world is reached by its own gesture: Grass by a drag, Concrete by the same drag
            // plus a tap, Dirt by a tap on the left. Any other world, Sand included, adds no step
            // before the final tap.
            Run(world switch
            {
                TileBaseType.Grass => "drag 1 10 -2.5 10 0.6\nwait 2",
                TileBaseType.Concrete => "drag 1 10 -2.5 10 0.6\nwait 2\ntap 5 10\nwait 2",
                TileBaseType.Dirt => "tap -5 10\nwait 2",
                _ => "",
            });
            // The tap at (0, 10) chooses the world, and the 4.5 s wait covers the camera pan
            // before the test continues.
            Run("tap 0 10\nwait 4.5");
        }

        protected void StartGrassWorld() => StartWorld(TileBaseType.Grass);

        /// <summary>
        /// Returns null when no griddable occupies the cell; the null-conditional keeps
        /// GetComponent from running on a missing one.
        /// </summary>
        protected Tile TileAt(int column, int row) => Grids.TileGrid.GriddableForCoordinate(new GridCoordinate(column, row))?.transform.GetComponent<Tile>();

        /// <summary>The tile that a dispenser holds: its child at its place.</summary>
        protected static Tile Dispensed(string type)
        {
            var dispenser = Find($"{Managers}/DispenserManager/Dispenser_{type}").transform;
            // A dispenser can hold several child tiles. Only one within 0.6 units of the
            // dispenser's own position counts, and the last such child wins. Null means nothing is
            // ready, e.g. while a pulled tile is being dragged and before its replacement arrives.
            return dispenser.GetComponentsInChildren<Tile>().LastOrDefault(t => Vector2.Distance(t.transform.position, dispenser.position) < 0.6f);
        }
    }

    /// <summary>J11 the world's start, J12 building with tiles, J13 the grid.</summary>
    public class WorldTests : TownTest
    {
        [Fact]
        public void J11_ChoosingAWorldLoadsItAndPansTheCameraDownToIt()
        {
            Start();
            // The grass world is chosen without the 4.5 s wait, so the loop below samples the pan
            // from its start.
            Run("wait 2\ndrag 1 10 -2.5 10 0.6\nwait 2\ntap 0 10");
            var camera = Find("MainCamera").transform;
            var sky = Find("Game/Sky").transform;
            float skyStart = sky.position.y, highest = camera.position.y, lowest = camera.position.y;
            var phases = new List<CameraPanController.CameraPanPhase>();
            bool dispensedBeforeAlmostDone = false;
            // Samples 240 steps of 0.016 s (about 3.84 s). It keeps the camera's highest and
            // lowest y and the pan phases in order, and notes any step where a grass tile is
            // dispensed before AlmostDone.
            for (int i = 0; i < 240; i++)
            {
                Run("wait 0.016");
                highest = Math.Max(highest, camera.position.y);
                lowest = Math.Min(lowest, camera.position.y);
                var phase = Get<CameraPanController>("Game").Phase;
                // A phase is appended only when it differs from the last entry, so the list
                // records transitions, not frames.
                if (phases.Count == 0 || phases[^1] != phase) phases.Add(phase);
                if (phase < CameraPanController.CameraPanPhase.AlmostDone && Dispensed("Grass") != null) dispensedBeforeAlmostDone = true;
            }
            // The camera rises to about 10.5, dips to about -0.4 and ends at 0.
            Assert.Equal(10.5f, highest, 1);
            Assert.Equal(-0.4f, lowest, 1);
            Assert.Equal(0f, camera.position.y, 2);
            Assert.Equal(new[] { CameraPanController.CameraPanPhase.Anticipation, CameraPanController.CameraPanPhase.Pan,
                CameraPanController.CameraPanPhase.Recovery, CameraPanController.CameraPanPhase.Settle }, phases);
            // The sky ends 0.9 × 10 = 9 units below its starting y.
            Assert.Equal(skyStart - 0.9f * 10f, sky.position.y, 2);
            Assert.False(dispensedBeforeAlmostDone);

            Assert.Equal(TileBaseType.Grass, Grids.WorldBase);
            Assert.Equal("Tile_House(Clone)", TileAt(38, 0).name);
            Assert.True(Shown($"{Managers}/BackgroundManager/Background_Grass"));
            Assert.False(Shown($"{Managers}/BackgroundManager/Background_Sand"));
            var jack = GameObject.Find("Jack");
            Assert.Equal(0f, jack.transform.position.x, 0);
            Assert.Null(GameObject.Find("Robin"));
            Assert.Contains("[audio] LoopDrums", Log);
            Assert.False(Shown("Game/Menu"));
            // Two more seconds let all six dispensers fill.
            Run("wait 2");
            foreach (var type in new[] { "Grass", "Road", "Concrete", "Dirt", "Sand", "Water" }) Assert.NotNull(Dispensed(type));

            var cloud = Find($"{Managers}/BackgroundManager/Background_Grass/Cloud0").transform;
            float x = cloud.position.x;
            Run("wait 1");
            // Cloud0 drifts right: its x grows over one second.
            Assert.True(cloud.position.x > x);
        }

        /// <summary>
        /// Pointer y of grid rows 1 and 3. They differ by 1.9, so rows are 0.95 units apart.
        /// </summary>
        const float Row1 = -2.825f, Row3 = -0.925f;
        /// <summary>
        /// Payload names a grass tile beside a road may grow, compared after "(Clone)" is stripped.
        /// </summary>
        static readonly string[] GrassBuildings = { "House", "Cottage", "School", "FireStation", "Treehouse", "CandyStore", "Castle" };

        [Fact]
        public void J12_ADispensedTileIsPulledOutPlacedAndGrowsAPayload()
        {
            StartGrassWorld();
            var tile = Dispensed("Grass");
            // A waiting tile sits at 0.8 scale in its dispenser.
            Assert.Equal(0.8f, tile.transform.localScale.x, 1);
            // A 0.4-unit drag over 0.2 s does not pull the tile out: after release it is still the
            // dispensed tile, back at y 3.3.
            Down(-2.75f, 3.3f);
            MoveTo(-2.75f, 2.9f, 0.2f);
            Up();
            Run("wait 1");
            Assert.Same(tile, Dispensed("Grass"));
            Assert.Equal(3.3f, tile.transform.position.y, 1);

            // A long drag down to row 3 does pull it out. The tile then occupies (1, 3), and the
            // dispenser no longer reports it.
            Down(-2.75f, 3.3f);
            MoveTo(1f, Row3, 1f);
            Run("wait 0.3");
            Assert.NotSame(tile, Dispensed("Grass"));
            Assert.Equal(new GridCoordinate(1, 3), tile.Griddable.CurrentCoordinates.Single());
            // Hovering over (1, 3) tints the water cell there: its Top renderer's _Amount becomes
            // positive.
            var water = Grids.WaterGrid.GriddableForCoordinate(new GridCoordinate(1, 3)).transform;
            var block = new MaterialPropertyBlock();
            water.Find("Outer/Inner/Body/Content/Top").GetComponent<MeshRenderer>().GetPropertyBlock(block);
            Assert.True(block.GetFloat("_Amount") > 0f);
            MoveTo(1f, Row1, 1f);
            Run("wait 0.3");
            // Cleared just before Up, so the Place sound found below comes from this drop.
            Log.Clear();
            Up();
            Assert.Same(tile, TileAt(1, 1));
            Assert.Contains(Log, l => l == "[audio] Place1" || l == "[audio] Place2");
            // Half a second after placing, Grow has not played and the payload body is still flat.
            Run("wait 0.5");
            Assert.DoesNotContain("[audio] Grow", Log);
            var body = tile.Payload.transform.Find("Body");
            Assert.Equal(0f, body.localScale.y, 2);
            // After another second, a new grass tile is dispensed and the payload is one of
            // GrassBuildings. Grow has played, and both the body and the tile reach full height.
            Run("wait 1");
            Assert.NotNull(Dispensed("Grass"));
            Assert.Contains(tile.Payload.name.Replace("(Clone)", ""), GrassBuildings);
            Assert.Contains("[audio] Grow", Log);
            Assert.Equal(1f, body.localScale.y, 1);
            Assert.Equal(1f, tile.transform.localScale.y, 1);
            // Placing the grass tile turned its neighbours (0, 1), (2, 1) and (1, 2) into grass
            // tiles.
            foreach (var (column, row) in new[] { (0, 1), (2, 1), (1, 2) })
                Assert.Equal(TileBaseType.Grass, TileAt(column, row).Type);
            Run("wait 3");
            // The neighbour at (0, 1) carries a decorative payload whose decorations settle
            // between 0.9 and 1.1 scale.
            Assert.True(TileAt(0, 1).Payload.Decorative);
            Assert.All(TileAt(0, 1).Payload.GetComponentsInChildren<Decoration>(), d => Assert.InRange(d.transform.localScale.y, 0.9f, 1.1f));
            var decoration = TileAt(0, 1).Payload.GetComponentInChildren<Decoration>();
            // ScaleUp is started twice on the same runner, two frames apart. After four seconds
            // the decoration is expected at exactly 1 despite the overlap.
            decoration.ScaleUp(TileAt(0, 1).CoroutineRunner);
            Engine.Frame();
            Engine.Frame();
            decoration.ScaleUp(TileAt(0, 1).CoroutineRunner);
            Run("wait 4");
            Assert.Equal(1f, decoration.transform.localScale.y);
        }

        [Fact]
        public void J12_ARoadRaisesNoGroundAndAFastOrFarDropIsNotPlaced()
        {
            StartGrassWorld();
            var road = Dispensed("Road");
            var content = road.GetComponentInChildren<SubmersibleTile>();
            // Hides and shows the content between two tints; the Top renderer keeps the last
            // tint's 0.5.
            content.SetVisible(false);
            content.SetTint(Color.white, 1f);
            content.SetVisible(true);
            content.SetTint(Color.white, 0.5f);
            var tint = new MaterialPropertyBlock();
            content.transform.Find("Top").GetComponent<MeshRenderer>().GetPropertyBlock(tint);
            Assert.Equal(0.5f, tint.GetFloat("_Amount"));
            // The road is dragged from its dispenser to (3, 1) and placed. Unlike grass, it
            // creates no tiles at (4, 1) or (3, 2), and the right scroll bound stays at 4.
            Down(-1.65f, 3.3f);
            MoveTo(3f, Row1, 1.5f);
            Run("wait 0.3");
            Up();
            Run("wait 1.5");
            Assert.Same(road, TileAt(3, 1));
            Assert.Null(TileAt(4, 1));
            Assert.Null(TileAt(3, 2));
            Assert.Equal(4f, Grids.ScrollBoundsRight.position.x, 1);

            // Grass dropped at x 5.5, past the right bound, is still placed, and the bound moves
            // beyond 4.5.
            var grass = Dispensed("Grass");
            Down(-2.75f, 3.3f);
            MoveTo(5.5f, Row1, 1.5f);
            Up();
            Run("wait 0.5");
            Assert.True(grass.Griddable.InGrid);
            Assert.True(Grids.ScrollBoundsRight.position.x > 4.5f);

            // Sand reaches row 1 by a 0.05 s move. That fast last step leaves it out of the grid,
            // and three seconds later it is destroyed with a BigSplash.
            var sand = Dispensed("Sand");
            Down(1.65f, 3.3f);
            MoveTo(2f, 0f, 0.5f);
            MoveTo(3f, Row1, 0.05f);
            Up();
            Assert.False(sand.Griddable.InGrid);
            Run("wait 3");
            // Uses UnityEngine.Object's overloaded ==, which is true once the object is destroyed.
            Assert.True(sand == null);
            Assert.Contains("[audio] BigSplash", Log);
        }

        [Fact]
        public void J13_DraggingTheGridScrollsItInsideItsClampsAndSlotsWrap()
        {
            StartGrassWorld();
            var container = Find(Slots).transform;
            // The water cell at (5, 3) starts active and is deactivated after scrolling away.
            var water = Grids.WaterGrid.GriddableForCoordinate(new GridCoordinate(5, 3)).transform.gameObject;
            Assert.True(water.activeSelf);
            // A 3-unit drag right moves the container to x 3. The next 11-unit drag is clamped at
            // x 4.
            Run("drag -4 -4 -1 -4 1\nwait 1");
            Assert.Equal(3f, container.position.x, 1);
            Run("drag -1 -4 10 -4 1.5\nwait 1");
            Assert.Equal(4f, container.position.x, 1);
            Assert.Equal(3f, Find($"{Slots}/Slot_1_39").transform.position.x, 1);
            Assert.False(water.activeSelf);
            // Two 11-unit drags left bring the container to -7, with column 38's tile at -9.
            Run("drag 5 -4 -6 -4 1.5\ndrag 5 -4 -6 -4 1.5\nwait 1");
            // Scrolling left shows the gift at column 9, which widens the grid by 3 toward it.
            Assert.Equal(-7f, container.position.x, 1);
            Assert.True(water.activeSelf);
            Assert.Equal(-9f, TileAt(38, 0).transform.position.x, 1);
            // A 92.5 to 107.5 window moves Slot_1_27 to x 100, inside it.
            Grids.TileGrid.WrapSlots(92.5f, 107.5f);
            Assert.Equal(100f, Find($"{Slots}/Slot_1_27").transform.position.x, 1);
        }

        [Fact]
        public void J13_BuildingAtTheEdgeWidensTheScrollRangeUntilTheGridWraps()
        {
            StartGrassWorld();
            var container = Find(Slots).transform;
            // Starts with the container's x before building. Each pass adds where the leftward
            // drags stop.
            var reached = new List<float> { 0f };
            for (int i = 0; i < 4; i++)
            {
                // Each pass drags a grass tile from the dispenser to about (6, row 1), then makes
                // three 13-unit left drags to reach the new clamp.
                Run("drag -2.75 3.3 6 -2.8 1.5\nwait 1\ndrag 6 -4 -7 -4 1\ndrag 6 -4 -7 -4 1\ndrag 6 -4 -7 -4 1\nwait 1.5");
                reached.Add(container.position.x);
            }
            // Each of the first three passes extends the range by 5 to 12 units. The fourth jumps
            // by over 30, where the grid wraps.
            for (int i = 1; i < 4; i++) Assert.InRange(reached[i - 1] - reached[i], 5f, 12f);
            Assert.True(reached[3] - reached[4] > 30f);
        }

        [Fact]
        public void J13_APlacedTileIsPickedUpByAHoldOrASwipeUpAndTappedByATap()
        {
            StartGrassWorld();
            var cottage = TileAt(2, 0);
            // The road at (1, 0) shows its top-right corner while the cottage at (2, 0) is placed;
            // removing the cottage hides it.
            var road = (Griddable)TileAt(1, 0).Griddable;
            Assert.True(road.TopRightCorner.activeSelf);
            Log.Clear();
            // A quick tap plays CottageTapped and leaves the cottage in place.
            Run("tap 2 -4");
            Assert.Contains("[audio] CottageTapped", Log);
            Assert.Same(cottage, TileAt(2, 0));

            // A hold is not yet a pick-up at 0.2 s. By 0.5 s the cottage is out of the grid,
            // Remove has played and the road's corner is hidden.
            Down(2f, -4f);
            Run("wait 0.2");
            Assert.Same(cottage, TileAt(2, 0));
            Run("wait 0.3");
            Assert.False(cottage.Griddable.InGrid);
            Assert.Null(TileAt(2, 0));
            Assert.Contains("[audio] Remove", Log);
            Assert.False(road.TopRightCorner.activeSelf);
            // Releasing at the same spot puts it back at (2, 0).
            MoveTo(2f, -4f, 0.5f);
            Up();
            Run("wait 0.5");
            Assert.Same(cottage, TileAt(2, 0));

            // A one-unit swipe up in 0.15 s takes it out of the grid without waiting for the hold.
            Down(2f, -4f);
            MoveTo(2f, -3f, 0.15f);
            Assert.False(cottage.Griddable.InGrid);
            Up();
        }

        [Fact]
        public void J13_ATapOnWaterSplashesAndRoadsAndWaterJoinTheirNeighbours()
        {
            StartGrassWorld();
            // The starting roads at columns 0–1 and the water at columns 4–5 carry payload names
            // that differ per neighbour.
            Assert.Equal("Road_0100(Clone)", TileAt(0, 0).Payload.name);
            Assert.Equal("Road_0001(Clone)", TileAt(1, 0).Payload.name);
            Assert.Equal("Water_0100(Clone)", TileAt(4, 0).Payload.name);
            Assert.Equal("Water_0001(Clone)", TileAt(5, 0).Payload.name);
            Run("tap 3 -4");
            Assert.Contains("[audio] LittleSplash", Log);

            // A road placed at (1, 1), above the road at (1, 0), changes both payload names.
            Down(-1.65f, 3.3f);
            MoveTo(1f, Row1, 1.5f);
            Run("wait 0.3");
            Up();
            Run("wait 0.5");
            Assert.Equal(TileBaseType.Road, TileAt(1, 1).Type);
            Assert.Equal("Road_0010(Clone)", TileAt(1, 1).Payload.name);
            Assert.Equal("Road_1001(Clone)", TileAt(1, 0).Payload.name);
        }

        [Fact]
        public void PayloadManager_GrassBesideARoadGetsABuildingAndDirtBesideABuildingAPlant()
        {
            StartGrassWorld();
            var payloads = Get<PayloadManager>(Managers + "/PayloadManager");
            // Eight calls per tile because the pick varies between calls. Every pick beside a road
            // is a grass building.
            var byRoad = Enumerable.Range(0, 8).Select(_ => payloads.GetPayload(TileAt(2, 0), Grids.TileGrid).ResourcePath).ToList();
            Assert.All(byRoad, n => Assert.Contains(n.Replace("Payloads/", ""), GrassBuildings));
            // The house tile at (38, 0) gets Playground, FlowerBed or Carousel at least once in
            // eight picks.
            var inland = Enumerable.Range(0, 8).Select(_ => payloads.GetPayload(TileAt(38, 0), Grids.TileGrid).ResourcePath).ToList();
            Assert.Contains(inland, n => new[] { "Payloads/Playground", "Payloads/FlowerBed", "Payloads/Carousel" }.Contains(n));
            // The road at (0, 0) gets no payload.
            Assert.Null(payloads.GetPayload(TileAt(0, 0), Grids.TileGrid));

            // Drags a dirt tile to row 1, waits for growth and checks it landed at column (int)x;
            // the cast truncates, e.g. 3f gives column 3.
            Tile DropDirt(float x)
            {
                var tile = Dispensed("Dirt");
                Down(0.55f, 3.3f);
                MoveTo(x, Row1, 1.5f);
                Run("wait 0.3");
                Up();
                Run("wait 2");
                Assert.Same(tile, TileAt((int)x, 1));
                return tile;
            }
            // The first dirt tile gets a farm building. The second, beside it at (4, 1), gets a
            // crop.
            Assert.Contains(DropDirt(3f).Payload.name, new[] { "Farmhouse(Clone)", "Silo(Clone)", "Farm(Clone)", "Orchard(Clone)" });
            Assert.Contains(DropDirt(4f).Payload.name, new[] { "Carrots(Clone)", "Cabbages(Clone)" });
        }

        [Fact]
        public void TileTypeCollection_GivesARarerTileAfterEveryThirdCommonOne()
        {
            StartGrassWorld();
            var collection = Get<PayloadManager>(Managers + "/PayloadManager").ConcretePayloads;
            // Of eight consecutive picks, the first three come from Shop or Apartment, each
            // differing from the one before. The fourth comes from the second rarity tier.
            var picks = Enumerable.Range(0, 8).Select(_ => collection.Next().ResourcePath).ToList();
            Assert.All(picks.Take(3), p => Assert.Contains(p, new[] { "Payloads/Shop", "Payloads/Apartment" }));
            Assert.Contains(picks[3], collection.TileRarities[1].Tiles.Select(t => t.ResourcePath));
            for (int i = 1; i < 3; i++) Assert.NotEqual(picks[i - 1], picks[i]);

            // A one-tile tier has a SupplyCount of 0 after one GetTile.
            var single = new TileRarity { Tiles = new List<ResourceReference> { collection.TileRarities[0].Tiles[0] } };
            single.GetTile();
            Assert.Equal(0, single.SupplyCount);
            var empty = new TileRarity { Tiles = new List<ResourceReference>() };
            // An empty tier must return null. The two-second task wait turns an endless loop into
            // a failed assertion instead of a hung test.
            Assert.True(System.Threading.Tasks.Task.Run(() => Assert.Null(empty.GetTile())).Wait(2000), "an empty tier never ends");
        }

        [Fact]
        public void Grid_AddRemoveNeighboursAndPermanentCells()
        {
            StartGrassWorld();
            var grid = Grids.TileGrid;
            var house = TileAt(38, 0);
            // Neighbours wrap horizontally: column 39 borders column 38, and column 0 borders
            // column 39.
            Assert.Contains(TileAt(39, 1).Griddable, grid.GetNeighbours(house.Griddable));
            Assert.Contains(TileAt(0, 0).Griddable, grid.GetNeighbours(new GridCoordinate(39, 0)));
            // Column -2 resolves to the house at 38, i.e. -2 wraps modulo 40.
            Assert.Same(house.Griddable, grid.GriddableForCoordinate(new GridCoordinate(-2, 0)));
            // Row -1 gives null, so rows do not wrap.
            Assert.Null(grid.GriddableForCoordinate(new GridCoordinate(0, -1)));

            var cottage = TileAt(2, 0);
            // Remove clears the cell and marks the tile out of the grid. Add then refuses a
            // freshly dispensed sand tile.
            grid.Remove(cottage.Griddable);
            Assert.Null(TileAt(2, 0));
            Assert.False(cottage.Griddable.InGrid);
            Assert.False(grid.Add(Dispensed("Sand").Griddable));

            ((Griddable)house.Griddable).Permanent = true;
            var sand = Dispensed("Sand");
            // With the house marked Permanent just above, Add refuses sand aimed at (38, 0), and
            // the house stays.
            sand.Griddable.CurrentCoordinates.Add(new GridCoordinate(38, 0));
            Assert.False(grid.Add(sand.Griddable));
            Assert.Same(house, TileAt(38, 0));
        }

        [Fact]
        public void SmartConfig_SidesMatchUnlessOptionalAndCornersNeverCount()
        {
            // Sets only the Top side and the TopLeft corner. A literal 0 converts to any enum,
            // giving the state whose value is 0.
            SmartConfig Config(SmartConfig.ConfigState top, SmartConfig.ConfigState corner) => new SmartConfig { Top = top, TopLeft = corner };
            // Differing corners still compare equal. Differing sides do not, unless one of them is
            // Optional.
            Assert.True(SmartConfig.Equals(Config(SmartConfig.ConfigState.Yes, SmartConfig.ConfigState.Yes), Config(SmartConfig.ConfigState.Yes, SmartConfig.ConfigState.No)));
            Assert.False(SmartConfig.Equals(Config(SmartConfig.ConfigState.Yes, 0), Config(SmartConfig.ConfigState.No, 0)));
            Assert.True(SmartConfig.Equals(Config(SmartConfig.ConfigState.Optional, 0), Config(SmartConfig.ConfigState.No, 0)));
        }
    }
}
