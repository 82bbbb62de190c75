// A payload prefab for each kind of tile activation, with the children, meshes, animators,
// particle systems, clips and props that its code looks up (blank placeholder art), registered as
// "Payloads/<name>".
using System.Collections.Generic;
using CalterelMesh;
using SagoTouch;
using Town;
using UnityEngine;
using static Host.Assets;
using static Host.Make;
using Carousel = Town.Carousel;
using Plane = Town.Plane;

namespace Host
{
    /// <summary>
    /// Builds one payload prefab per kind name in ByWorld plus the Gift, each carrying the
    /// activation component for that kind and the child objects handed to its scripts.
    /// </summary>
    public static class KindPrefabs
    {
        /// <summary>Each world's kinds, in the order its layout shows them.</summary>
        public static readonly Dictionary<TileBaseType, string[]> ByWorld = new Dictionary<TileBaseType, string[]>
        {
            [TileBaseType.Grass] = new[] { "School", "FireStation", "Castle", "FerrisWheel", "Carousel", "Stadium", "CandyStore", "PartyHouse", "Airport", "FlowerBed" },
            [TileBaseType.Concrete] = new[] { "RobotFactory", "RocketLaunch", "Construction", "FartFactory", "Fireworks", "MouseHouse", "PopUpShop", "MusicShop", "RadioTower", "Billboard" },
            [TileBaseType.Dirt] = new[] { "Geyser", "Orchard", "VeggiePatch", "WindTurbine", "Cave", "Volcano", "Farm" },
            [TileBaseType.Sand] = new[] { "PalmIsland", "Sandbox", "Treasure", "Pagoda", "BalloonStand" },
        };

        /// <summary>
        /// Kind is called with the world each name is listed under, so the world given to Payload
        /// comes from ByWorld; the Gift is added last with no world.
        /// </summary>
        public static void Build()
        {
            // With ten grass, ten concrete, seven dirt and five sand kinds this adds 32 prefabs,
            // 33 with the Gift.
            foreach (var world in ByWorld)
                foreach (var name in world.Value)
                    PayloadPrefabs.Add(name, Kind(name, world.Key));
            PayloadPrefabs.Add("Gift", Gift());
        }

        /// <summary>
        /// Clip names are numbered from 1, so Clips("Pop", 2) yields Pop1 and Pop2, each 0.5 s;
        /// Clip caches by name, so repeat calls return the same clips.
        /// </summary>
        static AudioClip[] Clips(string name, int count)
        {
            var clips = new AudioClip[count];
            for (int i = 0; i < count; i++) clips[i] = Clip(name + (i + 1), 0.5f);
            return clips;
        }

        /// <summary>
        /// Frames are 0.5 by 0.5 quads numbered from 0, for example Lights0, Lights1, Lights2; at
        /// the default 8 fps three frames play in 0.375 s.
        /// </summary>
        static MeshAnimation Animation(string name, int frames, float fps = 8f)
        {
            var animation = ScriptableObject.CreateInstance<MeshAnimation>();
            animation.name = name;
            animation.FramesPerSecond = fps;
            animation.Frames = new MeshAnimationFrame[frames];
            for (int i = 0; i < frames; i++) animation.Frames[i] = new MeshAnimationFrame { Mesh = Quad(0.5f, 0.5f, name + i) };
            return animation;
        }

        /// <summary>
        /// The animation is named after the object, so each animator's frame meshes carry the name
        /// of the visual they animate; looping is off unless asked for.
        /// </summary>
        static MeshAnimator Animator(GameObject go, int frames, bool loop = false, float fps = 8f)
        {
            var animator = go.AddComponent<MeshAnimator>();
            animator.Animation = Animation(go.name, frames, fps);
            animator.Loop = loop;
            return animator;
        }

        /// <summary>
        /// Only duration and a constant start lifetime are set; with the defaults a system runs 0.5
        /// s and its particles live 0.5 s.
        /// </summary>
        static ParticleSystem Particles(string name, Transform parent, float duration = 0.5f, float lifetime = 0.5f, Vector3 position = default)
        {
            var ps = Obj(name, parent, position, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            var main = ps.main;
            main.duration = duration;
            main.startLifetime = new ParticleSystem.MinMaxCurve(lifetime);
            return ps;
        }

        /// <summary>A building of one kind: its activation, what the activation drives, and a body.</summary>
        static GameObject Kind(string name, TileBaseType world)
        {
            // Payload gives the bare prefab for this name and world; each case below adds to it,
            // and a name with no case gets only the body and bounce added after the switch.
            var go = PayloadPrefabs.Payload(name, world, false, false);
            var t = go.transform;
            switch (name)
            {
                case "School":
                    go.AddComponent<SchoolActivation>();
                    var bell = Obj("Bell", t, new Vector3(0, 0.9f, -0.1f));
                    // The Bell gets its Ding clip under the name m_Bell; the BellContainer visual
                    // and a Target 0.3 above the bell are both children of the bell.
                    Set(bell.AddComponent<Bell>(), "m_Bell", Clip("Ding", 0.3f));
                    Visual("BellContainer", bell.transform, 0.3f, 0.3f);
                    Obj("Target", bell.transform, new Vector3(0, 0.3f, 0));
                    break;
                case "FireStation":
                    go.AddComponent<SirenActivation>();
                    var siren = Visual("Siren", t, 0.3f, 0.2f, new Vector3(0, 1f, -0.1f));
                    siren.AddComponent<Siren>();
                    Animator(siren, 2);
                    // The glow starts hidden, with its renderer disabled here.
                    Visual("Glow", siren.transform, 0.5f, 0.5f).GetComponent<MeshRenderer>().enabled = false;
                    break;
                case "Castle":
                    go.AddComponent<CastleActivation>();
                    var castle = Obj("Castle", t).AddComponent<Castle>();
                    castle.PopupSound = Clip("DragonPop");
                    castle.FireSound = Clip("DragonFire");
                    var dragon = Visual("Dragon", castle.transform, 0.5f, 0.5f, new Vector3(0, -0.2f, 0.1f));
                    // The dragon starts at a tenth of its size, 0.05 by 0.05 units, 0.2 below the
                    // castle origin and behind it at z 0.1.
                    dragon.transform.localScale = Vector3.one * 0.1f;
                    Particles("FireParticles", dragon.transform, 0.6f);
                    Particles("SmokeParticles", dragon.transform, 0.4f);
                    Obj("Target", castle.transform, new Vector3(0, 0.35f, 0));
                    // Only the walls get a MeshCollider2D, on their own 0.9 by 0.9 quad.
                    Visual("Walls", castle.transform, 0.9f, 0.9f, new Vector3(0, 0.45f, 0)).AddComponent<MeshCollider2D>();
                    break;
                case "FerrisWheel":
                    go.AddComponent<FerrisWheelActivation>();
                    var ferris = Obj("FerrisWheel", t, new Vector3(0, 0.6f, 0)).AddComponent<FerrisWheel>();
                    var wheel = Visual("Wheel", ferris.transform, 0.8f, 0.8f);
                    // Four baskets at 90 degree steps on radius 0.4: basket 0 at (0.4, 0), basket
                    // 1 at (0, 0.4), basket 2 at (-0.4, 0), basket 3 at (0, -0.4).
                    for (int i = 0; i < 4; i++)
                        Visual("Basket" + i, wheel.transform, 0.15f, 0.15f, Quaternion.Euler(0, 0, 90 * i) * new Vector3(0.4f, 0, 0)).AddComponent<Basket>();
                    // The lights cycle three frames in a loop.
                    Animator(Visual("Lights", ferris.transform, 0.8f, 0.8f), 3, true);
                    break;
                case "Carousel":
                    go.AddComponent<CarouselActivation>();
                    var carousel = Obj("Carousel", t).AddComponent<Carousel>();
                    Visual("Horse", carousel.transform, 0.3f, 0.3f, new Vector3(0, 0.4f, -0.1f));
                    Animator(Visual("Lights", carousel.transform, 0.9f, 0.2f, new Vector3(0, 0.8f, 0)), 2, true);
                    break;
                case "Stadium":
                    go.AddComponent<StadiumActivation>();
                    var stadium = Obj("Ball", t, new Vector3(0, 0.5f, -0.1f)).AddComponent<StadiumBall>();
                    stadium.Balls = new List<SportsBall>();
                    // Three balls in this order, each with its own bounce clip such as
                    // SoccerBounce.
                    foreach (var ball in new[] { "Soccer", "Basketball", "Tennis" })
                        stadium.Balls.Add(new SportsBall { Transform = Visual(ball, stadium.transform, 0.2f, 0.2f).transform, Sound = Clip(ball + "Bounce", 0.4f) });
                    break;
                case "CandyStore":
                    go.AddComponent<CandyStoreActivation>();
                    var stacks = Obj("Stacks", t, new Vector3(0, 0.9f, 0)).AddComponent<SmokeStacksController>();
                    for (int i = 0; i < 2; i++)
                    {
                        // Two stacks at x -0.2 and 0.2, each with its own Smoke particle child.
                        var stack = Visual("Stack" + (i + 1), stacks.transform, 0.1f, 0.3f, new Vector3(-0.2f + 0.4f * i, 0, 0));
                        stack.AddComponent<SmokeStack>();
                        Particles("Smoke", stack.transform);
                    }
                    break;
                case "PartyHouse":
                    // The party activation gets a pool size of 5.
                    Set(go.AddComponent<PartyActivation>(), "m_PoolSize", 5);
                    // Two idle balloons at x -0.3 and 0.3, 1 unit up.
                    for (int i = 0; i < 2; i++) Visual("IdleBalloon" + (i + 1), t, 0.2f, 0.3f, new Vector3(-0.3f + 0.6f * i, 1f, 0)).AddComponent<PartyBalloonIdle>();
                    var floater = Obj("FloatingBalloon", t, new Vector3(0, 1f, -0.2f), typeof(TouchArea), typeof(TouchAreaObserver));
                    // The floating balloon's touch region spans x -0.2 to 0.2 and y -0.3 to 0.3
                    // around its own origin.
                    floater.GetComponent<TouchArea>().Bounds = new Rect(-0.2f, -0.3f, 0.4f, 0.6f);
                    var floating = floater.AddComponent<PartyBalloonFloat>();
                    floating.PopSounds = new List<AudioClip>(Clips("BalloonPop", 2));
                    // Two balloon meshes of the same 0.3 by 0.4 size as the Rubber visual.
                    Set(floating, "m_BalloonMeshes", new[] { Quad(0.3f, 0.4f, "RedRubber"), Quad(0.3f, 0.4f, "BlueRubber") });
                    Animator(Visual("StemAnimator", floater.transform, 0.05f, 0.4f, new Vector3(0, -0.3f, 0)), 3);
                    // The pop plays three frames at 12 fps, 0.25 s, once.
                    Animator(Visual("PopAnimator", floater.transform, 0.4f, 0.4f), 3, false, 12f);
                    Visual("Rubber", floater.transform, 0.3f, 0.4f);
                    break;
                case "Airport":
                    go.AddComponent<PlaneActivation>();
                    var pool = Obj("Planes", t, new Vector3(0, 0.7f, -0.1f)).AddComponent<PlanePool>();
                    // One plane per flight orientation, each with a wheel child and a trail whose
                    // renderer starts disabled.
                    foreach (var (plane, orientation) in new[] { ("PlaneRight", Plane.FlightOrientation.Right), ("PlaneLeft", Plane.FlightOrientation.Left) })
                    {
                        var p = Visual(plane, pool.transform, 0.5f, 0.2f);
                        Set(p.AddComponent<Plane>(), "m_FlightOrientation", orientation);
                        Visual("Wheel_Mesh", p.transform, 0.05f, 0.05f, new Vector3(0, -0.1f, 0));
                        Obj("Trail", p.transform, typeof(TrailRenderer)).GetComponent<TrailRenderer>().enabled = false;
                    }
                    break;
                case "FlowerBed":
                    // FlowerBoing is cached by name, so the activation and every flower hold the
                    // same clip instance.
                    Set(go.AddComponent<FlowerActivation>(), "FlowerBounceSound", Clip("FlowerBoing", 0.3f));
                    for (int i = 0; i < 3; i++)
                    {
                        // Three flowers at x -0.3, 0 and 0.3, each centred 0.25 up so its 0.5 tall
                        // quad spans y 0 to 0.5.
                        var flower = Visual("Flower" + (i + 1), t, 0.2f, 0.5f, new Vector3(-0.3f + 0.3f * i, 0.25f, 0));
                        flower.AddComponent<Bouncer>().StartHidden = false;
                        // Each flower's own animator plays four frames once; its Bloom child has a
                        // separate three-frame animator.
                        Animator(flower, 4);
                        var f = flower.AddComponent<Flower>();
                        f.SproutSounds = new List<AudioClip> { Clip("Sprout") };
                        f.StemSound = Clip("Stem");
                        f.FlowerSound = Clip("Bloom");
                        f.BounceSound = Clip("FlowerBoing", 0.3f);
                        // Each flower gets a grow time of 1 s.
                        Set(f, "m_GrowTime", 1f);
                        Animator(Visual("Bloom", flower.transform, 0.3f, 0.3f, new Vector3(0, 0.3f, -0.05f)), 3);
                    }
                    // The bee holds two wing visuals, up and down.
                    var bee = Obj("Bee", t, new Vector3(0, 1f, -0.2f)).AddComponent<Bee>();
                    bee.BeeFrame1 = Visual("BeeWingsUp", bee.transform, 0.1f, 0.1f);
                    bee.BeeFrame2 = Visual("BeeWingsDown", bee.transform, 0.1f, 0.1f);
                    break;
                case "RobotFactory":
                    go.AddComponent<RobotFactoryActivation>();
                    // The body is added here explicitly; the check after the switch looks for a
                    // child named Body before adding one of its own.
                    PayloadPrefabs.Body(go);
                    var head = Obj("Head", t, new Vector3(0, 1f, -0.1f)).AddComponent<RobotFactoryHeadController>();
                    var antenna = Obj("Antenna", head.transform, new Vector3(0, 0.3f, 0)).AddComponent<RobotHeadAntenna>();
                    Set(antenna, "m_Wire", Visual("Wire", antenna.transform, 0.05f, 0.2f).transform);
                    var ears = Obj("Ears", head.transform).AddComponent<RobotHeadEars>();
                    Set(ears, "m_LeftEar", Visual("LeftEar", ears.transform, 0.1f, 0.1f).transform);
                    Set(ears, "m_RightEar", Visual("RightEar", ears.transform, 0.1f, 0.1f).transform);
                    var face = Obj("Face", head.transform).AddComponent<RobotHeadFace>();
                    Set(face, "m_Sleeping", Visual("Sleeping", face.transform, 0.3f, 0.2f));
                    // The face starts with the Sleeping visual shown and the Awake visual
                    // inactive.
                    Set(face, "m_Awake", Inactive(Visual("Awake", face.transform, 0.3f, 0.2f)));
                    var robotEye = Obj("Eye", head.transform, new Vector3(0, 0.05f, -0.05f));
                    robotEye.AddComponent<EyeTouchObserver>();
                    var eye = robotEye.AddComponent<RobotHeadEye>();
                    Set(eye, "m_ScleraStencil", Visual("Sclera", robotEye.transform, 0.15f, 0.15f).transform);
                    // The pupil is 0.01 nearer on z than the sclera and a third of its width.
                    Set(eye, "m_Pupil", Visual("Pupil", robotEye.transform, 0.05f, 0.05f, new Vector3(0, 0, -0.01f)).transform);
                    break;
                case "RocketLaunch":
                    var pad = Obj("Pad", t, new Vector3(0, 0.3f, -0.1f)).transform;
                    // The launch pad is an empty at (0, 0.3, -0.1), the same place as the rocket,
                    // handed to the activation as its spawn position.
                    go.AddComponent<RocketActivation>().SpawnPosition = pad;
                    var rocket = Visual("Rocket", t, 0.2f, 0.5f, new Vector3(0, 0.3f, -0.1f));
                    var r = rocket.AddComponent<Rocket>();
                    r.LaunchSound = Clip("RocketLaunch", 2f);
                    Set(r, "m_LaunchPuff", Particles("Puff", rocket.transform));
                    // Exhaust runs 2 s with 1 s particles, 0.3 below the rocket's centre, at its
                    // base; the puff keeps the 0.5 s defaults.
                    Particles("Exhaust", rocket.transform, 2f, 1f, new Vector3(0, -0.3f, 0));
                    break;
                case "Construction":
                    go.AddComponent<ConstructionActivation>();
                    var hammer = Visual("Jackhammer", t, 0.3f, 0.5f, new Vector3(0, 0.4f, -0.1f));
                    hammer.AddComponent<Jackhammer>();
                    Visual("Tile_Mesh", hammer.transform, 0.6f, 0.2f, new Vector3(0, -0.3f, 0));
                    Particles("Dirt1", hammer.transform);
                    Particles("Dirt2", hammer.transform);
                    break;
                case "FartFactory":
                    // The chimneys are made first so their transforms can be handed to the
                    // activation as the objects to jump.
                    var chimneys = new[] { Visual("Chimney1", t, 0.2f, 0.4f, new Vector3(-0.2f, 0.9f, 0)).transform, Visual("Chimney2", t, 0.2f, 0.4f, new Vector3(0.2f, 0.9f, 0)).transform };
                    Set(go.AddComponent<FartFactoryActivation>(), "m_TransformsToJump", chimneys);
                    PayloadPrefabs.Body(go);
                    break;
                case "Fireworks":
                    go.AddComponent<FireworkActivation>();
                    for (int i = 0; i < 3; i++)
                    {
                        var rocketGo = Visual("Firework" + (i + 1), t, 0.1f, 0.3f, new Vector3(-0.3f + 0.3f * i, 0.5f, 0));
                        var firework = rocketGo.AddComponent<Firework>();
                        firework.LaunchSounds = new List<AudioClip>(Clips("Whoosh", 2));
                        firework.ExplodeSounds = new List<AudioClip>(Clips("Bang", 2));
                        // The first firework faces left and the other two face right.
                        Set(firework, "m_Orientation", i == 0 ? Firework.FireworkOrientation.Left : Firework.FireworkOrientation.Right);
                        // Each firework owns its fuse and explosion systems; the explosion's
                        // particles live 0.8 s.
                        Set(firework, "m_FuseParticleSystem", Particles("Fuse", rocketGo.transform));
                        Set(firework, "m_ExplosionParticleSystem", Particles("Explosion", rocketGo.transform, 0.5f, 0.8f));
                    }
                    break;
                case "MouseHouse":
                    go.AddComponent<MouseEarsActivation>();
                    PayloadPrefabs.Body(go);
                    var mouseEars = Obj("Ears", t, new Vector3(0, 1f, 0)).AddComponent<MouseEars>();
                    Set(mouseEars, "m_LeftEar", Visual("LeftEar", mouseEars.transform, 0.3f, 0.3f, new Vector3(-0.3f, 0, 0)).transform);
                    Set(mouseEars, "m_RightEar", Visual("RightEar", mouseEars.transform, 0.3f, 0.3f, new Vector3(0.3f, 0, 0)).transform);
                    break;
                case "PopUpShop":
                    go.AddComponent<PopUpCharacterActivation>();
                    PayloadPrefabs.Body(go);
                    var popUp = Obj("PopUp", t).AddComponent<PopUpCharacter>();
                    Set(popUp, "m_Character", Visual("Clerk", popUp.transform, 0.3f, 0.4f, new Vector3(0, 0.4f, 0.05f)).transform);
                    Set(popUp, "m_Target", Obj("Target", popUp.transform, new Vector3(0, 1f, 0.05f)).transform);
                    break;
                case "MusicShop":
                    var notes = go.AddComponent<AudioArrayActivation>();
                    Set(notes, "m_TappedAudioClips", new[] { Clip("Do"), Clip("Re"), Clip("Mi") });
                    // Incremental cycling over Do, Re and Mi, given in that order.
                    Set(notes, "m_CycleType", AudioArrayActivation.CycleType.Incremental);
                    PayloadPrefabs.Body(go);
                    break;
                case "RadioTower":
                    var radio = go.AddComponent<LoopedAudioActivation>();
                    radio.LoopSound = Clip("RadioLoop", 4f);
                    radio.VolumeImpulse = 0.5f;
                    radio.VolumeResponse = 0.1f;
                    radio.VolumeDamping = 0.95f;
                    radio.PitchRange = 0.2f;
                    PayloadPrefabs.Body(go, 0.3f, 1.2f);
                    break;
                case "Billboard":
                    // The activation is handed the sign's four-frame, non-looping animator.
                    Set(go.AddComponent<IncrementAnimatorFrameActivation>(), "m_Animator", Animator(Visual("Sign", t, 0.8f, 0.5f, new Vector3(0, 0.7f, 0)), 4));
                    break;
                case "Farm":
                    go.AddComponent<FarmActivation>();
                    var barn = Obj("Barn", t).AddComponent<Barn>();
                    Animator(Visual("Doors", barn.transform, 0.5f, 0.5f, new Vector3(0, 0.3f, -0.05f)), 2);
                    // Substring(7) drops the seven characters of Animal plus the digit, so
                    // Animal3Sheep gives SheepCall, Animal1Cow CowCall and Animal2Pig PigCall.
                    foreach (var animal in new[] { "Animal3Sheep", "Animal1Cow", "Animal2Pig" })
                    {
                        // All three animals share the spot (0, 0.2, -0.1) inside the barn, in
                        // front of the two-frame doors.
                        var a = Obj(animal, barn.transform, new Vector3(0, 0.2f, -0.1f)).AddComponent<BarnAnimal>();
                        Set(a, "m_AnimalSound", Clip(animal.Substring(7) + "Call"));
                        Visual("Mesh", a.transform, 0.3f, 0.3f);
                    }
                    break;
                case "Orchard":
                    go.AddComponent<FruitActivation>();
                    // One floor object at y 0.1 is shared by every apple as its m_Floor.
                    var floor = Obj("Floor", t, new Vector3(0, 0.1f, 0)).transform;
                    Visual("Tree", t, 0.8f, 1f, new Vector3(0, 0.5f, 0.05f));
                    for (int i = 0; i < 3; i++)
                    {
                        // Apples hang at x -0.25, 0 and 0.25, 0.8 up, each with a 0.1 mesh child
                        // and a pop clip that all three share through the cache.
                        var fruit = Obj("Apple" + (i + 1), t, new Vector3(-0.25f + 0.25f * i, 0.8f, 0)).AddComponent<Fruit>();
                        Set(fruit, "m_Floor", floor);
                        fruit.ShowSounds = new List<AudioClip> { Clip("FruitPop", 0.3f) };
                        Visual("Mesh", fruit.transform, 0.1f, 0.1f);
                    }
                    break;
                case "VeggiePatch":
                    // The tapped bounce strength is 0.05.
                    Set(go.AddComponent<VeggieActivation>(), "m_TappedBounceStrength", 0.05f);
                    for (int i = 0; i < 2; i++)
                    {
                        // Two pumpkins at x -0.25 and 0.25; veggie and stem are grouped in a
                        // Container under each pumpkin, with the Splatter particles beside it.
                        var veggieGo = Obj("Pumpkin" + (i + 1), t, new Vector3(-0.25f + 0.5f * i, 0.1f, 0));
                        veggieGo.AddComponent<Bouncer>().StartHidden = false;
                        var veggie = veggieGo.AddComponent<Veggie>();
                        veggie.SproutSounds = new List<AudioClip> { Clip("Sprout") };
                        veggie.StemSound = Clip("Stem");
                        veggie.GrowSound = Clip("VeggieGrow");
                        veggie.SplatSound = Clip("Splat");
                        Set(veggie, "m_GrowTime", 1f);
                        var container = Obj("Container", veggieGo.transform).transform;
                        Visual("Veggie", container, 0.3f, 0.3f);
                        Animator(Visual("Stem", container, 0.1f, 0.3f, new Vector3(0, 0.15f, 0)), 3);
                        Particles("Splatter", veggieGo.transform, 0.4f, 0.3f);
                    }
                    break;
                case "WindTurbine":
                    go.AddComponent<WindTurbineActivation>();
                    Visual("Mast", t, 0.1f, 1f, new Vector3(0, 0.5f, 0.05f));
                    Visual("Blades", t, 0.8f, 0.1f, new Vector3(0, 1f, 0)).AddComponent<WindTurbine>();
                    break;
                case "Cave":
                    go.AddComponent<CaveActivation>();
                    PayloadPrefabs.Body(go);
                    // Holds the eye built in the previous pass; the first eye built has none.
                    CaveEye slave = null;
                    // Right is built first with no slave, then Left gets the right eye as its
                    // m_SlaveEye, so only the left eye holds a link.
                    foreach (var side in new[] { "Right", "Left" })
                    {
                        var eyeGo = Obj("Eye" + side, t, new Vector3(side == "Left" ? -0.15f : 0.15f, 0.5f, -0.1f));
                        // Both eye observers get priority 1000.
                        Set(eyeGo.AddComponent<EyeTouchObserver>(), "m_Priority", 1000);
                        var caveEye = eyeGo.AddComponent<CaveEye>();
                        Set(caveEye, "m_ScleraStencil", Visual("Sclera", eyeGo.transform, 0.1f, 0.1f).transform);
                        Set(caveEye, "m_Pupil", Visual("Pupil", eyeGo.transform, 0.04f, 0.04f, new Vector3(0, 0, -0.01f)).transform);
                        if (slave != null) Set(caveEye, "m_SlaveEye", slave);
                        slave = caveEye;
                    }
                    break;
                case "Volcano":
                    go.AddComponent<VolcanoSmokeActivation>();
                    PayloadPrefabs.Body(go);
                    // Volcano smoke runs 2 s with 2 s particles, 1 unit up, and the smoke object
                    // also gets VolcanoSmoke and ParticlePlaybackSpeed.
                    var smoke = Particles("Smoke", t, 2f, 2f, new Vector3(0, 1f, 0));
                    smoke.gameObject.AddComponent<VolcanoSmoke>();
                    smoke.gameObject.AddComponent<ParticlePlaybackSpeed>();
                    break;
                case "Geyser":
                    var geyser = go.AddComponent<ParticleActivation>();
                    geyser.ParticlePlaySounds = new List<AudioClip> { Clip("Gush", 1f) };
                    geyser.TappedSounds = new List<AudioClip> { Clip("Gurgle", 0.3f) };
                    // Placed systems get an empty array rather than none.
                    Set(geyser, "m_PlacedParticleSystems", new ParticleSystem[0]);
                    Set(geyser, "m_TappedParticleSystems", new[] { Particles("Spray", t, 1f, 1f, new Vector3(0, 0.5f, 0)) });
                    Set(geyser, "m_DeactivateParticleSystems", new[] { Particles("Puff", t) });
                    Set(geyser, "m_TapWaitTime", 1f);
                    break;
                case "PalmIsland":
                    go.AddComponent<PalmIslandActivation>();
                    var island = Obj("Island", t).AddComponent<PalmIsland>();
                    // Two palms at x -0.2 and 0.2, both 0.8 tall, sharing one rustle clip list.
                    Set(island, "m_PalmTransforms", new[] { Visual("Palm1", island.transform, 0.2f, 0.8f, new Vector3(-0.2f, 0.4f, 0)).transform, Visual("Palm2", island.transform, 0.2f, 0.8f, new Vector3(0.2f, 0.4f, 0)).transform });
                    island.PalmSounds = new List<AudioClip> { Clip("Rustle", 0.6f) };
                    break;
                case "Sandbox":
                    var sandbox = go.AddComponent<SandboxActivation>();
                    sandbox.Sounds = new List<AudioClip> { Clip("Dig") };
                    Set(sandbox, "m_Animator", Animator(Visual("Sand", t, 0.8f, 0.3f, new Vector3(0, 0.15f, 0)), 4));
                    Set(sandbox, "m_IncrementDelay", 0.2f);
                    var crab = Visual("Crab", t, 0.2f, 0.15f, new Vector3(0.2f, 0.3f, -0.1f)).AddComponent<Crab>();
                    // The crab's normal mesh is the quad its own visual already shows; blink and
                    // pinch are extra quads of the same 0.2 by 0.15 size.
                    Set(crab, "m_Normal", crab.GetComponent<MeshFilter>().sharedMesh);
                    Set(crab, "m_Blink", Quad(0.2f, 0.15f, "CrabBlink"));
                    Set(crab, "m_Pinch", Quad(0.2f, 0.15f, "CrabPinch"));
                    break;
                case "Treasure":
                    go.AddComponent<RainbowTreasureActivation>();
                    var chest = Obj("Chest", t, new Vector3(0, 0.2f, 0)).AddComponent<TreasureChest>();
                    chest.OpenSound = Clip("ChestOpen");
                    chest.CloseSound = Clip("ChestClose");
                    // Opened and Closed are both built active; neither is set inactive here.
                    Set(chest, "m_Opened", Visual("Opened", chest.transform, 0.4f, 0.3f));
                    Set(chest, "m_Closed", Visual("Closed", chest.transform, 0.4f, 0.3f));
                    var rainbow = Obj("Rainbow", chest.transform, new Vector3(0, 0.3f, 0.05f)).transform;
                    var containers = new Transform[2];
                    var bands = new Transform[2];
                    // Two bands, 0.6 and 0.4 wide, each in its own container with a
                    // RainbowColorSetter; the rainbow, containers and bands are then handed to the
                    // chest.
                    for (int i = 0; i < 2; i++)
                    {
                        containers[i] = Obj("BandContainer" + (i + 1), rainbow).transform;
                        bands[i] = Visual("Band" + (i + 1), containers[i], 0.6f - 0.2f * i, 0.1f).transform;
                        bands[i].gameObject.AddComponent<RainbowColorSetter>();
                    }
                    Set(chest, "m_Rainbow", rainbow);
                    Set(chest, "m_RainbowBandContainers", containers);
                    Set(chest, "m_RainbowBands", bands);
                    Particles("Sparkles", chest.transform, 1f, 1f);
                    break;
                case "Pagoda":
                    go.AddComponent<LayeredHopActivation>();
                    var hop = Obj("Layers", t).AddComponent<LayersToHop>();
                    var layers = new Transform[3];
                    // The roofs narrow as they rise: widths 0.8, 0.6 and 0.4 at y 0.2, 0.45 and
                    // 0.7.
                    for (int i = 0; i < 3; i++) layers[i] = Visual("Roof" + (i + 1), hop.transform, 0.8f - 0.2f * i, 0.2f, new Vector3(0, 0.2f + 0.25f * i, 0)).transform;
                    Set(hop, "m_Layers", layers);
                    // A squash of 0.9 by 1.1.
                    Set(hop, "m_Squash", new Vector2(0.9f, 1.1f));
                    Set(hop, "m_Particles", Particles("Dust", hop.transform));
                    break;
                case "BalloonStand":
                    go.AddComponent<BalloonActivation>();
                    var balloon = Obj("Balloon", t, new Vector3(0, 0.6f, 0)).AddComponent<Balloon>();
                    // Clip names Inflate1, Inflate2, InflateMore1, InflateMore2, Pop1 and Pop2.
                    balloon.InflateSounds1 = new List<AudioClip>(Clips("Inflate", 2));
                    balloon.InflateSounds2 = new List<AudioClip>(Clips("InflateMore", 2));
                    balloon.PopSounds = new List<AudioClip>(Clips("Pop", 2));
                    var inflatable = Visual("Inflatable", balloon.transform, 0.3f, 0.4f);
                    // The pop animator is a child of the inflatable, three frames at 12 fps played
                    // once.
                    Animator(Visual("Pop", inflatable.transform, 0.4f, 0.4f), 3, false, 12f);
                    Visual("Tail", balloon.transform, 0.05f, 0.3f, new Vector3(0, -0.35f, 0));
                    break;
            }
            // A body is added only when no direct child named Body exists yet, and pushed 0.1 back
            // on z; Orchard and WindTurbine get none and keep only their Tree or Mast visuals.
            if (t.Find("Body") == null && name != "Orchard" && name != "WindTurbine") PayloadPrefabs.Body(go).transform.localPosition += new Vector3(0, 0, 0.1f);
            // Each kind from this method gets a BounceActivation after its own parts, including
            // kinds whose case added another activation; the Gift does not.
            go.AddComponent<BounceActivation>();
            return go;
        }

        /// <summary>A gift: tapped, it swells and bursts, and the tile takes a super payload.</summary>
        static GameObject Gift()
        {
            // The gift is built for TileBaseType.Null, so it belongs to no world.
            var go = PayloadPrefabs.Payload("Gift", TileBaseType.Null, false, false);
            var gift = go.AddComponent<GiftActivation>();
            gift.ExplosionSound = Clip("GiftBurst");
            // Confetti runs 1 s with 1 s particles, slightly in front at z -0.1.
            gift.ExplosionEffect = Particles("Confetti", go.transform, 1f, 1f, new Vector3(0, 0.4f, -0.1f));
            // The 0.6 box centred at y 0.3 spans y 0 to 0.6, and its bouncer is visible from the
            // start.
            Visual("Box", go.transform, 0.6f, 0.6f, new Vector3(0, 0.3f, 0)).AddComponent<Bouncer>().StartHidden = false;
            return go;
        }
    }
}
