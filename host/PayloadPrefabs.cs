// The payloads that tiles carry, each registered as the resource "Payloads/<name>": buildings and
// homes, decorations that grow in, super payloads, and the road and water pieces of the smart maps.
using System.Collections.Generic;
using Town;
using UnityEngine;
using static Host.Assets;
using static Host.Make;

namespace Host
{
    public static class PayloadPrefabs
    {
        public static void Build()
        {
            foreach (var (name, type, home) in new[] {
                ("House", TileBaseType.Grass, true), ("Cottage", TileBaseType.Grass, true), ("Treehouse", TileBaseType.Grass, false), ("Playground", TileBaseType.Grass, false),
                ("Shop", TileBaseType.Concrete, false), ("Apartment", TileBaseType.Concrete, true), ("Tower", TileBaseType.Concrete, false),
                ("Farmhouse", TileBaseType.Dirt, true), ("Silo", TileBaseType.Dirt, false), ("Windmill", TileBaseType.Dirt, false),
                ("Sandcastle", TileBaseType.Sand, false), ("Hut", TileBaseType.Sand, true), ("Lighthouse", TileBaseType.Sand, false),
                ("Fountain", TileBaseType.Null, false), ("Statue", TileBaseType.Null, false) })
                Add(name, Building(name, type, home));
            foreach (var (name, type) in new[] {
                ("Flowers", TileBaseType.Grass), ("Bushes", TileBaseType.Grass), ("Benches", TileBaseType.Concrete), ("Lamps", TileBaseType.Concrete),
                ("Carrots", TileBaseType.Dirt), ("Cabbages", TileBaseType.Dirt), ("Shells", TileBaseType.Sand), ("Umbrellas", TileBaseType.Sand),
                ("Rocks", TileBaseType.Ground), ("Tufts", TileBaseType.Ground) })
                Add(name, Decorations(name, type));
        }

        internal static void Add(string name, GameObject prefab)
        {
            Characters.AddProps(prefab);
            Prefabs.Payloads[name] = Register("Payloads/" + name, prefab);
        }

        internal static GameObject Payload(string name, TileBaseType type, bool decorative, bool home, Transform parent = null)
        {
            var go = Obj(name, parent, typeof(TilePayload));
            var payload = go.GetComponent<TilePayload>();
            payload.BaseType = type;
            payload.Props = new List<Prop>();
            payload.Decorative = decorative;
            payload.CharacterHome = home;
            return go;
        }

        /// <summary>A building: it plays a sound when placed and when tapped, and bounces.</summary>
        internal static GameObject Building(string name, TileBaseType type, bool home)
        {
            var go = Payload(name, type, false, home);
            var audio = go.AddComponent<AudioActivation>();
            Set(audio, "m_PlacedAudioClip", Clip(name + "Placed"));
            Set(audio, "m_TappedAudioClip", Clip(name + "Tapped"));
            go.AddComponent<BounceActivation>();
            Body(go);
            return go;
        }

        /// <summary>A payload's body: a blank block standing on the tile, that bounces.</summary>
        internal static GameObject Body(GameObject payload, float width = 0.9f, float height = 0.9f)
        {
            var body = Visual("Body", payload.transform, width, height, new Vector3(0, height / 2f, 0));
            body.AddComponent<Bouncer>();
            return body;
        }

        /// <summary>Decorations: a collection of small pieces that grow in one after another.</summary>
        static GameObject Decorations(string name, TileBaseType type)
        {
            var go = Payload(name, type, true, false);
            go.AddComponent<DecorateActivation>();
            var collection = Obj("Collection", go.transform, typeof(DecorationCollection));
            for (int i = 0; i < 3; i++)
                Visual(name + i, collection.transform, 0.25f, 0.3f, new Vector3(-0.3f + 0.3f * i, 0.15f, 0)).AddComponent<Decoration>();
            return go;
        }

        public static SmartConfig Config(bool[] sides)
        {
            SmartConfig.ConfigState S(bool b) => b ? SmartConfig.ConfigState.Yes : SmartConfig.ConfigState.No;
            return new SmartConfig { Top = S(sides[0]), Right = S(sides[1]), Bottom = S(sides[2]), Left = S(sides[3]) };
        }

        /// <summary>A road or water piece that joins the sides given (top, right, bottom, left).</summary>
        public static GameObject Smart(string name, SmartType type, bool[] sides, Transform parent)
        {
            var go = Payload(name, type == SmartType.Road ? TileBaseType.Road : TileBaseType.Water, true, false, parent);
            go.AddComponent<SmartTile>().Type = type;
            var activation = go.AddComponent<SmartTileActivation>();
            activation.Type = type;
            activation.Config = Config(sides);
            Visual("Piece", go.transform, 1f, 1f);
            return go;
        }
    }
}
