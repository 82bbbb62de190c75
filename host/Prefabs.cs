// The prefabs that the town's scripts instantiate or load: a tile for each ground type, the
// payloads (registered as resources "Payloads/<name>"), the tiered payload collections, the road
// and water smart maps, and each world's starting layout.
using System.Collections.Generic;
using System.Linq;
using SagoCore.Resources;
using Town;
using UnityEngine;
using static Host.Assets;
using static Host.Make;
using GridLayout = Town.GridLayout;

namespace Host
{
    public static class Prefabs
    {
        public static Dictionary<TileBaseType, GameObject> Tiles;
        public static Dictionary<string, ResourceReference> Payloads;
        public static SmartMap RoadMap, WaterMap;
        public static List<ResourceReference> Supers;
        static Dictionary<string, List<TileRarity>> s_Collections;

        /// <summary>Builds every prefab; run inside Engine.Build so that none of them wakes.</summary>
        public static void Build()
        {
            Payloads = new Dictionary<string, ResourceReference>();
            RoadMap = SmartMap(SmartType.Road);
            WaterMap = SmartMap(SmartType.Water);
            PayloadPrefabs.Build();
            KindPrefabs.Build();
            Tiles = new Dictionary<TileBaseType, GameObject>();
            foreach (var type in new[] { TileBaseType.Water, TileBaseType.Ground, TileBaseType.Grass, TileBaseType.Concrete, TileBaseType.Dirt, TileBaseType.Sand, TileBaseType.Road })
                Tiles[type] = Engine.MakePrefab(Tile(type));
            Supers = new List<ResourceReference> { Payloads["Fountain"], Payloads["Statue"] };
            s_Collections = new Dictionary<string, List<TileRarity>>
            {
                ["GrassPayloads"] = Tiers(new[] { "House", "Playground", "FlowerBed", "Carousel" }, new[] { "Castle", "FerrisWheel", "Stadium", "PartyHouse", "Airport" }),
                ["GrassBuildingsOnly"] = Tiers(new[] { "House", "Cottage", "School", "FireStation" }, new[] { "Treehouse", "CandyStore", "Castle" }),
                ["GrassDecorations"] = Tiers(new[] { "Flowers", "Bushes" }, new[] { "Flowers", "Bushes" }),
                ["ConcretePayloads"] = Tiers(new[] { "Shop", "Apartment" }, new[] { "Tower", "RobotFactory", "RocketLaunch", "Construction", "FartFactory", "Fireworks", "MouseHouse", "PopUpShop", "MusicShop", "RadioTower", "Billboard" }),
                ["ConcreteDecorations"] = Tiers(new[] { "Benches", "Lamps" }, new[] { "Benches", "Lamps" }),
                ["DirtBuildings"] = Tiers(new[] { "Farmhouse", "Silo", "Farm", "Orchard" }, new[] { "Windmill", "WindTurbine", "Cave", "Volcano", "Geyser", "VeggiePatch" }),
                ["DirtPlants"] = Tiers(new[] { "Carrots", "Cabbages" }, new[] { "Carrots", "Cabbages" }),
                ["SandPayloads"] = Tiers(new[] { "Sandcastle", "Hut", "Sandbox", "BalloonStand" }, new[] { "Lighthouse", "PalmIsland", "Treasure", "Pagoda" }),
                ["SandDecorations"] = Tiers(new[] { "Shells", "Umbrellas" }, new[] { "Shells", "Umbrellas" }),
                ["SuperTiles"] = Tiers(new[] { "Fountain", "Statue" }, new[] { "Statue", "Fountain" }),
                ["GroundDecorations"] = Tiers(new[] { "Rocks", "Tufts" }, new[] { "Rocks", "Tufts" }),
            };
        }

        /// <summary>A fresh copy of a collection's tiers: common ones, then every third pick a rarer one.</summary>
        public static List<TileRarity> Collection(string name)
        {
            var tiers = new List<TileRarity>();
            foreach (var tier in s_Collections[name]) tiers.Add(new TileRarity { Tiles = new List<ResourceReference>(tier.Tiles), UnlockNextRarityCount = tier.UnlockNextRarityCount });
            return tiers;
        }

        static List<TileRarity> Tiers(string[] common, string[] rare) => new List<TileRarity>
        {
            new TileRarity { Tiles = common.Select(n => Payloads[n]).ToList(), UnlockNextRarityCount = 3 },
            new TileRarity { Tiles = rare.Select(n => Payloads[n]).ToList(), UnlockNextRarityCount = 1 },
        };

        // ---- tiles -------------------------------------------------------------------------------

        /// <summary>A tile: it moves, is dragged, sits in a grid, springs its scale, skews as it moves,
        /// sinks and floats in the water, and carries a payload in its container.</summary>
        static GameObject Tile(TileBaseType type)
        {
            var root = Obj("Tile_" + type, null, typeof(Town.Tile), typeof(Movable), typeof(Griddable), typeof(SagoTouch.TouchArea), typeof(Grabber),
                typeof(Dispensable), typeof(Skewer), typeof(Bouncer), typeof(Shadowable), typeof(TileActivator), typeof(Submerser), typeof(SagoUtils.DepthGroupElement));
            var tile = root.GetComponent<Town.Tile>();
            tile.Type = type;
            tile.IsOcean = type == TileBaseType.Water;
            tile.PlacementSounds = new List<AudioClip> { Clip("Place1", 0.4f), Clip("Place2", 0.4f) };
            tile.RemovalSound = Clip("Remove", 0.4f);
            tile.PayloadGrowSound = Clip("Grow", 0.6f);
            root.GetComponent<Movable>().m_Gravity = 0.6f;
            var area = root.GetComponent<SagoTouch.TouchArea>();
            area.Bounds = new Rect(-0.5f, -0.5f, 1f, 1f);
            Float(root.GetComponent<Submerser>());

            var outer = Obj("Outer", root.transform).transform;
            var inner = Obj("Inner", outer).transform;
            root.GetComponent<Skewer>().OuterContainer = outer;
            root.GetComponent<Skewer>().InnerContainer = inner;
            var body = Obj("Body", inner).transform;
            var content = Obj("Content", body, typeof(SubmersibleTile));
            var shadow = root.GetComponent<Shadowable>();
            shadow.ReplacedMaterial = Material("TileTop");
            shadow.TintMaterial = Material("TileTopTint");
            Visual("Top", content.transform, 1f, 1f).GetComponent<MeshRenderer>().sharedMaterial = shadow.ReplacedMaterial;
            var depresser = Obj("Depresser", body).transform;
            var griddable = root.GetComponent<Griddable>();
            griddable.Depresser = depresser;
            tile.PayloadContainer = Obj("PayloadContainer", depresser, new Vector3(0, 0.3f, -0.1f)).transform;
            Submersible(body, content.GetComponent<SubmersibleTile>(), Shape("Front", body, new Vector3(0, -0.4f, 0)), Shape("SubmersedTop", body, Vector3.zero));
            tile.SuggestionMesh = Inactive(Visual("Suggestion", inner, 0.6f, 0.6f, new Vector3(0, 0.6f, -0.2f))).transform;
            griddable.HasCorners = true;
            griddable.TopLeftCorner = Inactive(Visual("TopLeftCorner", content.transform, 0.2f, 0.2f, new Vector3(-0.5f, 0.5f, -0.05f)));
            griddable.TopRightCorner = Inactive(Visual("TopRightCorner", content.transform, 0.2f, 0.2f, new Vector3(0.5f, 0.5f, -0.05f)));
            griddable.BottomLeftCorner = Inactive(Visual("BottomLeftCorner", content.transform, 0.2f, 0.2f, new Vector3(-0.5f, -0.5f, -0.05f)));
            griddable.BottomRightCorner = Inactive(Visual("BottomRightCorner", content.transform, 0.2f, 0.2f, new Vector3(0.5f, -0.5f, -0.05f)));

            var alone = new[] { false, false, false, false };
            if (type == TileBaseType.Road) PayloadPrefabs.Smart("Road_0000", SmartType.Road, alone, tile.PayloadContainer);
            if (type == TileBaseType.Water) PayloadPrefabs.Smart("Water_0000", SmartType.Water, alone, tile.PayloadContainer);
            return root;
        }

        /// <summary>How a submerser sinks and floats back up.</summary>
        internal static void Float(Submerser submerser)
        {
            foreach (var (field, value) in new[] { ("m_AppearBuoyancy", 0.01f), ("m_AppearDrag", 0.15f), ("m_DropHeight", 0.5f), ("m_FloatBuoyancy", 0.025f), ("m_FloatDamping", 0.1f) })
                Set(submerser, field, value);
            Set(submerser, "m_ContentTintSteps", 7);
        }

        /// <summary>The part of a body that sinks: its content, the front and top shown under water, and a stencil.</summary>
        internal static void Submersible(Transform body, MonoBehaviour content, SubmersedShape front, SubmersedShape top)
        {
            var stencil = Obj("Stencil", body, typeof(SubmersedStencil)).GetComponent<SubmersedStencil>();
            var submersible = Obj("Submersible", body, typeof(Submersible)).GetComponent<Submersible>();
            Set(submersible, "m_Transform", body);
            Set(submersible, "m_Content", content);
            Set(submersible, "m_SubmersedFront", front);
            Set(submersible, "m_SubmersedTop", top);
            Set(submersible, "m_SubmersedStencil", stencil);
            Set(submersible, "m_MinElevation", -1f);
            Set(submersible, "m_Thickness", 0.25f);
        }

        internal static SubmersedShape Shape(string name, Transform parent, Vector3 position, float width = 1f, float height = 0.3f)
        {
            var shape = Visual(name, parent, width, height, position).AddComponent<SubmersedShape>();
            Set(shape, "m_WaterColor", new Color(0.298f, 0.682f, 0.902f));
            Set(shape, "m_SubmersedColor", new Color(0.278f, 0.639f, 0.843f));
            Set(shape, "m_MinScale", 0.8f);
            return shape;
        }

        // ---- smart maps and layouts ----------------------------------------------------------------

        /// <summary>A map with an entry for each of the sixteen ways the four sides can join.</summary>
        static SmartMap SmartMap(SmartType type)
        {
            var map = ScriptableObject.CreateInstance<SmartMap>();
            map.name = type + "Map";
            map.Entries = new List<SmartEntry>();
            for (int bits = 0; bits < 16; bits++)
            {
                var sides = new[] { (bits & 8) != 0, (bits & 4) != 0, (bits & 2) != 0, (bits & 1) != 0 };
                string name = $"{type}_{(sides[0] ? 1 : 0)}{(sides[1] ? 1 : 0)}{(sides[2] ? 1 : 0)}{(sides[3] ? 1 : 0)}";
                Payloads[name] = Register("Payloads/" + name, PayloadPrefabs.Smart(name, type, sides, null));
                map.Entries.Add(new SmartEntry { Config = PayloadPrefabs.Config(sides), ResourceReference = Payloads[name] });
            }
            return map;
        }

        /// <summary>Each world starts with a few tiles, some carrying payloads, and a pond.</summary>
        public static List<WorldLayout> Layouts()
        {
            var layouts = new List<WorldLayout>();
            var starts = new Dictionary<TileBaseType, (string payload, int column, int row, TileBaseType type)[]>
            {
                [TileBaseType.Grass] = new[] { ("House", 38, 0, TileBaseType.Grass), ("Flowers", 39, 1, TileBaseType.Grass), ("Airport", 39, 2, TileBaseType.Grass), (null, 0, 0, TileBaseType.Road), (null, 1, 0, TileBaseType.Road), ("Cottage", 2, 0, TileBaseType.Grass) },
                [TileBaseType.Concrete] = new[] { ("Shop", 39, 0, TileBaseType.Concrete), (null, 0, 0, TileBaseType.Road), ("Apartment", 1, 1, TileBaseType.Concrete) },
                [TileBaseType.Dirt] = new[] { ("Farmhouse", 39, 0, TileBaseType.Dirt), ("Carrots", 0, 0, TileBaseType.Dirt), ("Cabbages", 1, 1, TileBaseType.Dirt) },
                [TileBaseType.Sand] = new[] { ("Sandcastle", 39, 0, TileBaseType.Sand), ("Shells", 0, 1, TileBaseType.Sand), ("Hut", 2, 0, TileBaseType.Sand) },
            };
            foreach (var start in starts)
            {
                var layout = ScriptableObject.CreateInstance<GridLayout>();
                layout.name = start.Key + "Layout";
                layout.Entries = new List<GridEntry>();
                foreach (var (payload, column, row, type) in start.Value)
                    layout.Add(new GridEntry(type, payload == null ? null : Payloads[payload], new GridCoordinate(column, row)));
                foreach (var column in new[] { 4, 5 })
                    layout.Add(new GridEntry(TileBaseType.Water, null, new GridCoordinate(column, 0)));
                var kinds = KindPrefabs.ByWorld[start.Key];
                for (int i = 0; i < kinds.Length; i++)
                    layout.Add(new GridEntry(start.Key, Payloads[kinds[i]], new GridCoordinate((36 + i) % TownScene.GridWidth, 3)));
                layout.Add(new GridEntry(start.Key, Payloads["Gift"], new GridCoordinate(9, 2)));
                layouts.Add(new WorldLayout { Type = start.Key, Layout = layout });
            }
            return layouts;
        }
    }
}
