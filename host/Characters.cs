// The town's characters and the props they can wear: each character can be dragged, wears a prop
// in its hands, on its head or as a vehicle, shows an expression and bounces; boats carry them off
// the grid.
using System.Collections.Generic;
using CalterelMesh;
using SagoTouch;
using SagoUtils;
using TalsaVio;
using Town;
using UnityEngine;
using static Host.Assets;
using static Host.Make;

namespace Host
{
    public static class Characters
    {
        /// <summary>
        /// One character is built per entry, in this order, and each name also prefixes that
        /// character's own voice clips, so a new name here adds a character with clips such as
        /// NameHello, NameGiggle and NameHum.
        /// </summary>
        public static readonly string[] Names = { "Robin", "Jinja", "Harvey", "Jack" };

        /// <summary>
        /// Everything hangs under one CharacterManager object: its Mover response, reveal sound and
        /// sparkles, two depth groups, the unique vehicles, and then every character as a child of
        /// the manager, not of the world.
        /// </summary>
        public static void Build(Transform world, Camera camera)
        {
            var manager = Obj("CharacterManager", world, typeof(CharacterManager), typeof(Mover)).GetComponent<CharacterManager>();
            manager.GetComponent<Mover>().Response = 0.3f;
            manager.SparklyRevealSound = Clip("Sparkles", 1f);
            manager.Sparkles = Obj("Sparkles", manager.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            // Builds the character set-up under the world: a manager, four characters, two shared
            // vehicles, and the prop and boat lists handed to callers.
            manager.DroppedGroup = Obj("DroppedGroup", manager.transform, new Vector3(0, 0, -0.5f), typeof(DepthGroup)).GetComponent<DepthGroup>();
            manager.GrabbedGroup = Obj("GrabbedGroup", manager.transform, new Vector3(0, 0, -2f), typeof(DepthGroup)).GetComponent<DepthGroup>();
            var unique = new List<Prop>();
            // The vehicle originals live in an inactive container, so they stay out of play while
            // characters wear copies of them.
            var vehicles = Inactive(Obj("UniqueVehicles", manager.transform)).transform;
            // Clip caches by name, so any later Clip("SirenEngine") returns this same 2 s clip and
            // its own length argument is ignored.
            unique.Add(Prop("FireTruck", vehicles, PropPosition.Vehicle, PropType.Firefighter, Expression.Excited, Clip("SirenEngine", 2f)));
            unique.Add(Prop("PoliceCar", vehicles, PropPosition.Vehicle, PropType.Police, Expression.Happy, Clip("PoliceEngine", 2f)));
            // Every character receives the same List instance, so a vehicle added to unique after
            // this loop shows up for all of them.
            for (int i = 0; i < Names.Length; i++) Character(Names[i], manager.transform, camera, unique);
        }

        static void Character(string name, Transform parent, Camera camera, List<Prop> unique)
        {
            // Each character starts at (0, -3, 0) under the manager and gets every component it
            // carries in this one call.
            var go = Obj(name, parent, new Vector3(0, -3f, 0), typeof(Town.Character), typeof(Grabber), typeof(TouchArea), typeof(Movable),
                typeof(Dispensable), typeof(DepthGroupElement), typeof(BounceScaleBehaviour));
            var area = go.GetComponent<TouchArea>();
            area.Camera = camera;
            // As Rect(x, y, width, height), the touch region spans x from -0.4 to 0.4 and y from 0
            // up to 1.2, above the character's origin.
            area.Bounds = new Rect(-0.4f, 0f, 0.8f, 1.2f);
            var character = go.GetComponent<Town.Character>();
            // Clips named from the character, such as RobinHello, are one per character; Pop,
            // Honk, BoatLoop and CarLoop are shared by all four through Clip's name cache.
            character.VoiceOver = Clip(name + "Hello");
            character.StateChangeSound = Clip("Pop", 0.3f);
            character.VONoises = new List<AudioClip> { Clip(name + "Giggle"), Clip(name + "Hum") };
            character.VehicleNoises = new List<AudioClip> { Clip("Honk", 0.5f) };
            character.BoatLoop = Clip("BoatLoop", 2f);
            character.CarLoop = Clip("CarLoop", 2f);
            // The idle body and both arms are the same 0.6 by 0.8 quad centred at y 0.4, so each
            // spans y 0 to 0.8; the torso, 0.5 tall at y 0.55, spans 0.3 to 0.8.
            character.IdleBody = Visual("IdleBody", go.transform, 0.6f, 0.8f, new Vector3(0, 0.4f, 0));
            character.LeftArm = Visual("LeftArm", go.transform, 0.6f, 0.8f, new Vector3(0, 0.4f, 0));
            character.RightArm = Visual("RightArm", go.transform, 0.6f, 0.8f, new Vector3(0, 0.4f, 0));
            character.Torso = Visual("Torso", go.transform, 0.6f, 0.5f, new Vector3(0, 0.55f, 0));
            // Empty anchors where worn props attach: hands at x -0.35 and 0.35, head at y 0.9, all
            // at z -0.05, while the vehicle anchor sits at z +0.05, on the other side of the body
            // quads at z 0.
            character.LeftProp = Obj("LeftProp", go.transform, new Vector3(-0.35f, 0.4f, -0.05f)).transform;
            character.RightProp = Obj("RightProp", go.transform, new Vector3(0.35f, 0.4f, -0.05f)).transform;
            character.HeadProp = Obj("HeadProp", go.transform, new Vector3(0, 0.9f, -0.05f)).transform;
            character.VehicleProp = Obj("VehicleProp", go.transform, new Vector3(0, 0.1f, 0.05f)).transform;
            character.UniqueVehicles = unique;
            // The face is a multiplexer with one MeshAnimator child per expression, each child
            // named after its expression.
            var faces = Obj("Face", go.transform, new Vector3(0, 0.75f, -0.02f), typeof(MeshAnimatorMultiplexer)).transform;
            foreach (var expression in new[] { Expression.Happy, Expression.Excited, Expression.Surprised, Expression.Silly })
            {
                var face = Obj(expression.ToString(), faces, typeof(MeshAnimator), typeof(MeshFilter), typeof(MeshRenderer));
                var animation = ScriptableObject.CreateInstance<MeshAnimation>();
                animation.name = expression.ToString();
                // Two frames per expression, named for example Happy0 and Happy1; at 4 frames per
                // second each frame lasts 0.25 s.
                animation.Frames = new[] { new MeshAnimationFrame { Mesh = Quad(0.4f, 0.3f, expression + "0") }, new MeshAnimationFrame { Mesh = Quad(0.4f, 0.3f, expression + "1") } };
                animation.FramesPerSecond = 4f;
                face.GetComponent<MeshAnimator>().Animation = animation;
                // Material creates a new instance on each call, so every face has a material of
                // its own.
                face.GetComponent<MeshRenderer>().sharedMaterial = Material("Face");
            }
        }

        /// <summary>A prop that characters wear a copy of; the original stays as it is.</summary>
        public static Prop Prop(string name, Transform parent, PropPosition position, PropType type, Expression expression, AudioClip engine = null)
        {
            // Props are 0.4 by 0.4 quads, and the Prop component sits on the visual itself.
            var prop = Visual(name, parent, 0.4f, 0.4f).AddComponent<Prop>();
            prop.PropPosition = position;
            prop.Type = type;
            prop.Expression = expression;
            // Hand and head props pass no engine, so EngineSound stays null for them.
            prop.EngineSound = engine;
            return prop;
        }

        /// <summary>What characters on each payload may wear: hand and head props and vehicles.</summary>
        static readonly Dictionary<string, (string name, PropPosition position, PropType type, Expression face, string engine)[]> s_Props =
            new Dictionary<string, (string, PropPosition, PropType, Expression, string)[]>
        {
            // Keys are payload object names that AddProps looks up; Construction is the one entry
            // with two props, a head prop and a vehicle.
            ["House"] = new[] { ("Balloon", PropPosition.LeftHand, PropType.None, Expression.Happy, (string)null) },
            ["Cottage"] = new[] { ("WateringCan", PropPosition.RightHand, PropType.None, Expression.Happy, (string)null) },
            ["Treehouse"] = new[] { ("Binoculars", PropPosition.LeftHand, PropType.None, Expression.Surprised, (string)null) },
            ["School"] = new[] { ("Book", PropPosition.LeftHand, PropType.None, Expression.Happy, (string)null) },
            ["FireStation"] = new[] { ("FireHelmet", PropPosition.Head, PropType.Firefighter, Expression.Excited, (string)null) },
            ["Castle"] = new[] { ("Crown", PropPosition.Head, PropType.None, Expression.Happy, (string)null) },
            ["Stadium"] = new[] { ("Ball", PropPosition.RightHand, PropType.None, Expression.Excited, (string)null) },
            ["Airport"] = new[] { ("Plane", PropPosition.Vehicle, PropType.None, Expression.Excited, "PlaneEngine") },
            ["Shop"] = new[] { ("ShoppingBag", PropPosition.RightHand, PropType.None, Expression.Happy, (string)null) },
            ["Tower"] = new[] { ("PoliceCap", PropPosition.Head, PropType.Police, Expression.Surprised, (string)null) },
            ["RocketLaunch"] = new[] { ("RocketShip", PropPosition.Vehicle, PropType.None, Expression.Excited, "RocketEngine") },
            ["Construction"] = new[] { ("HardHat", PropPosition.Head, PropType.None, Expression.Happy, (string)null), ("Digger", PropPosition.Vehicle, PropType.None, Expression.Silly, "DiggerEngine") },
            ["Farm"] = new[] { ("Tractor", PropPosition.Vehicle, PropType.None, Expression.Happy, "TractorEngine") },
            ["Farmhouse"] = new[] { ("StrawHat", PropPosition.Head, PropType.None, Expression.Happy, (string)null) },
            ["Orchard"] = new[] { ("Apple", PropPosition.RightHand, PropType.None, Expression.Silly, (string)null) },
            ["Sandcastle"] = new[] { ("Bucket", PropPosition.LeftHand, PropType.None, Expression.Happy, (string)null) },
            ["Hut"] = new[] { ("Surfboard", PropPosition.RightHand, PropType.None, Expression.Excited, (string)null) },
            ["MusicShop"] = new[] { ("Guitar", PropPosition.LeftHand, PropType.None, Expression.Silly, (string)null) },
            ["PopUpShop"] = new[] { ("IceCream", PropPosition.RightHand, PropType.None, Expression.Happy, (string)null) },
        };

        /// <summary>Gives a payload the props of its kind, kept in a hidden container.</summary>
        public static void AddProps(GameObject payload)
        {
            // The payload must carry a TilePayload; its Props list is appended to, not replaced,
            // so props already in it stay.
            var list = payload.GetComponent<TilePayload>().Props;
            // A payload whose name has no entry returns here with no container and no new props.
            if (!s_Props.TryGetValue(payload.name, out var props)) return;
            var container = Inactive(Obj("Props", payload.transform)).transform;
            // Engine names become 2 s clips, for example the Digger gets DiggerEngine; a null
            // engine name stays a null clip.
            foreach (var (name, position, type, face, engine) in props)
                list.Add(Prop(name, container, position, type, face, engine == null ? null : Clip(engine, 2f)));
        }

        /// <summary>
        /// Each call builds a new hidden Boats container and a new list of two boat props; both use
        /// the BoatLoop clip, the same cached instance the characters hold as BoatLoop.
        /// </summary>
        public static List<Prop> Boats(Transform parent)
        {
            var boats = Inactive(Obj("Boats", parent)).transform;
            return new List<Prop>
            {
                Prop("RowBoat", boats, PropPosition.Vehicle, PropType.Boat, Expression.Happy, Clip("BoatLoop", 2f)),
                Prop("SailBoat", boats, PropPosition.Vehicle, PropType.Boat, Expression.Excited, Clip("BoatLoop", 2f)),
            };
        }
    }
}
