using System.Linq;
using CalterelMesh;
using SagoAudio;
using Town;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>J14: every kind of building placed and tapped in the running town.</summary>
    public class BuildingTests : TownTest
    {
        /// <summary>The column where a world's layout shows one of its kinds, in row 3.</summary>
        static int Column(TileBaseType world, string name) => (36 + System.Array.IndexOf(Host.KindPrefabs.ByWorld[world], name)) % 40;

        /// <summary>The x of a kind's column on screen.</summary>
        static float X(TileBaseType world, string name) => Column(world, name) >= 20 ? Column(world, name) - 40 : Column(world, name);

        TilePayload Kind(TileBaseType world, string name) => TileAt(Column(world, name), 3).Payload;

        Transform Part(TileBaseType world, string name, string path) => Kind(world, name).transform.Find(path);

        void Tap(TileBaseType world, string name, float wait = 0.3f) => Run($"tap {X(world, name)} -0.9\nwait {wait}");

        bool Heard(string clip) => Log.Contains("[audio] " + clip);

        /// <summary>Picks the tile up and throws it off the board, where it falls and is disposed.</summary>
        void ThrowAway(TileBaseType world, string name)
        {
            Down(X(world, name), -0.9f);
            Run("wait 0.45");
            MoveTo(X(world, name), 6f, 0.3f);
            Up();
            Run("wait 2.5");
        }

        [Fact]
        public void J14_EveryKindDoesWhatItsCodeSaysWhenPlacedAndTapped()
        {
            // The cave eyes blink on a random cycle; a fixed seed checks them between blinks.
            Random.InitState(1);
            var grass = TileBaseType.Grass;
            StartWorld(grass);
            Log.Clear();
            Tap(grass, "School", 0.5f);
            Assert.True(Heard("Ding"));
            Assert.NotEqual(0f, Part(grass, "School", "Bell/BellContainer").localEulerAngles.z);
            Tap(grass, "FireStation", 0.05f);
            Assert.True(Part(grass, "FireStation", "Siren/Glow").GetComponent<MeshRenderer>().enabled);
            Run("wait 0.5");
            Assert.False(Part(grass, "FireStation", "Siren/Glow").GetComponent<MeshRenderer>().enabled);
            Tap(grass, "Castle", 0.5f);
            Assert.True(Heard("DragonPop") && Heard("DragonFire"));
            Assert.True(Part(grass, "Castle", "Castle/Dragon/FireParticles").GetComponent<ParticleSystem>().isPlaying);
            Assert.True(Part(grass, "FerrisWheel", "FerrisWheel/Lights").GetComponent<MeshAnimator>().IsPlaying);
            Tap(grass, "FerrisWheel");
            Assert.NotEqual(0f, Part(grass, "FerrisWheel", "FerrisWheel/Wheel").localEulerAngles.z);
            var horse = Part(grass, "Carousel", "Carousel/Horse");
            float horseY = horse.localPosition.y;
            Tap(grass, "Carousel");
            Assert.NotEqual(horseY, horse.localPosition.y);
            Tap(grass, "Stadium", 0.5f);
            Assert.Contains(Log, l => l.EndsWith("Bounce"));
            Assert.Single(Part(grass, "Stadium", "Ball").GetComponentsInChildren<MeshRenderer>());
            Assert.True(Part(grass, "Stadium", "Ball").localPosition.y > 0.6f);
            Assert.Contains(Kind(grass, "CandyStore").GetComponentsInChildren<ParticleSystem>(), p => p.emitted > 0);
            var party = Kind(grass, "PartyHouse").transform;
            Tap(grass, "PartyHouse", 0.1f);
            Assert.Contains(party.root.GetComponentsInChildren<PartyBalloonFloat>(), b => b.transform.parent == party.root);
            Assert.NotEqual(0f, party.Find("IdleBalloon1").localEulerAngles.z);
            var idle = party.Find("IdleBalloon1").GetComponent<PartyBalloonIdle>();
            idle.Stop();
            idle.Play();
            float sway = idle.transform.localEulerAngles.z;
            Run("wait 0.2");
            Assert.NotEqual(sway, idle.transform.localEulerAngles.z);
            var planes = Part(grass, "Airport", "Planes");
            Tap(grass, "Airport", 0.5f);
            Assert.Single(planes.GetComponentsInChildren<Town.Plane>());
            Run("wait 1");
            Assert.True(planes.GetComponentInChildren<Town.Plane>().transform.localScale.y > 0.5f);
            Tap(grass, "FlowerBed", 1.5f);
            Assert.True(Heard("Sprout") && Heard("Bloom"));
            Assert.Single(Kind(grass, "FlowerBed").GetComponentsInChildren<Flower>(), f => f.IsGrown);

            var dirt = TileBaseType.Dirt;
            StartWorld(dirt);
            Log.Clear();
            Tap(dirt, "Farm", 1f);
            Assert.Equal(1, Part(dirt, "Farm", "Barn/Doors").GetComponent<MeshAnimator>().CurrentIndex);
            Assert.True(Heard("CowCall"));
            var apples = Kind(dirt, "Orchard").GetComponentsInChildren<Fruit>();
            Assert.All(apples, a => Assert.True(a.IsReadyToFall));
            Tap(dirt, "Orchard", 0.5f);
            Assert.Single(apples, a => !a.IsReadyToFall);
            var veggies = Kind(dirt, "VeggiePatch").GetComponentsInChildren<Veggie>();
            Assert.Single(veggies, v => v.IsGrown);
            var fresh = veggies.Single(v => !v.IsGrown);
            fresh.Grow();
            Run("wait 0.3");
            fresh.gameObject.SetActive(false);
            fresh.gameObject.SetActive(true);
            fresh.Explode(() => { });
            Run("wait 2");
            fresh.IsGrown = false;
            fresh.Grow();
            Run("wait 1.5");
            Assert.Equal(veggies.Single(v => v != fresh).transform.Find("Container/Stem").localScale, fresh.transform.Find("Container/Stem").localScale);
            var blades = Part(dirt, "WindTurbine", "Blades");
            float angle = blades.localEulerAngles.z;
            Tap(dirt, "WindTurbine", 0.1f);
            Assert.NotEqual(angle, blades.localEulerAngles.z);
            Assert.Equal(1f, Part(dirt, "Cave", "EyeLeft/Sclera").localScale.y, 2);
            Assert.Equal(1f, Part(dirt, "Cave", "EyeRight/Sclera").localScale.y, 2);
            Tap(dirt, "Geyser");
            Assert.True(Heard("Gush"));
            Assert.True(Part(dirt, "Geyser", "Spray").GetComponent<ParticleSystem>().isPlaying);
            Run("wait 7");
            Assert.True(Part(dirt, "Volcano", "Smoke").GetComponent<ParticleSystem>().emitted > 0);
            var puff = Part(dirt, "Geyser", "Puff").GetComponent<ParticleSystem>();
            ThrowAway(dirt, "Geyser");
            Assert.True(puff.isPlaying || Heard("BigSplash"));

            var concrete = TileBaseType.Concrete;
            StartWorld(concrete);
            Log.Clear();
            Tap(concrete, "RobotFactory");
            Assert.True(Part(concrete, "RobotFactory", "Head/Face/Awake").gameObject.activeSelf);
            Assert.False(Part(concrete, "RobotFactory", "Head/Face/Sleeping").gameObject.activeSelf);
            var rocketPad = Part(concrete, "RocketLaunch", "Pad");
            Tap(concrete, "RocketLaunch", 0.5f);
            Assert.True(Heard("RocketLaunch"));
            Assert.Contains(rocketPad.root.GetComponentsInChildren<Rocket>(), r => r.transform.parent == rocketPad.root && r.transform.position.y > rocketPad.position.y + 0.5f);
            Tap(concrete, "Construction");
            Assert.Contains(Kind(concrete, "Construction").GetComponentsInChildren<ParticleSystem>(), p => p.emitted > 0);
            var chimney = Part(concrete, "FartFactory", "Chimney1");
            float chimneyY = chimney.localPosition.y;
            Tap(concrete, "FartFactory", 0.2f);
            Assert.True(chimney.localPosition.y > chimneyY);
            var factory = TileAt(Column(concrete, "FartFactory"), 3);
            factory.TurnOffTile();
            factory.TurnOnTile();
            Assert.Equal(chimneyY, chimney.localPosition.y, 3);
            Tap(concrete, "FartFactory", 0.2f);
            Assert.True(chimney.localPosition.y > chimneyY);
            Tap(concrete, "Fireworks", 0.8f);
            Assert.Contains(Log, l => l.StartsWith("[audio] Whoosh"));
            Assert.Contains(Log, l => l.StartsWith("[audio] Bang"));
            var clerk = Part(concrete, "PopUpShop", "PopUp/Clerk");
            float clerkY = clerk.localPosition.y;
            Tap(concrete, "PopUpShop", 0.2f);
            Assert.True(clerk.localPosition.y > clerkY);
            Log.Clear();
            for (int i = 0; i < 4; i++) Tap(concrete, "MusicShop", 0.1f);
            Assert.Equal(new[] { "[audio] Do", "[audio] Re", "[audio] Mi", "[audio] Do" }, Log.Where(l => l.Length < 12).ToArray());
            var radio = AudioManager.Instance.GetComponentsInChildren<AudioSource>().Single(s => s.isPlaying && s.clip.name == "RadioLoop");
            Assert.Equal(0f, radio.volume, 2);
            Tap(concrete, "RadioTower", 0.5f);
            Assert.True(radio.volume > 0.05f);
            var sign = Part(concrete, "Billboard", "Sign").GetComponent<MeshAnimator>();
            Tap(concrete, "Billboard");
            Assert.Equal(1, sign.CurrentIndex);
            var ear = Part(concrete, "MouseHouse", "Ears/LeftEar");
            float wiggle = 0f;
            for (int i = 0; i < 400 && wiggle == 0f; i++) { Run("wait 0.02"); wiggle = ear.localEulerAngles.z; }
            Assert.NotEqual(0f, wiggle);
            var house = TileAt(Column(concrete, "MouseHouse"), 3);
            house.TurnOffTile();
            house.TurnOnTile();
            wiggle = 0f;
            for (int i = 0; i < 400 && wiggle == 0f; i++) { Run("wait 0.02"); wiggle = ear.localEulerAngles.z; }
            Assert.NotEqual(0f, wiggle);
            ThrowAway(concrete, "RadioTower");
            Assert.False(radio.isPlaying);

            var sand = TileBaseType.Sand;
            StartWorld(sand);
            Log.Clear();
            Tap(sand, "PalmIsland", 0.1f);
            Assert.True(Heard("Rustle"));
            Assert.NotEqual(0f, Part(sand, "PalmIsland", "Island/Palm1").localEulerAngles.z);
            var sandFrames = Part(sand, "Sandbox", "Sand").GetComponent<MeshAnimator>();
            Tap(sand, "Sandbox", 0.5f);
            int firstFrame = sandFrames.CurrentIndex;
            Tap(sand, "Sandbox", 0.5f);
            Assert.NotEqual(firstFrame, sandFrames.CurrentIndex);
            Assert.Equal(sandFrames.CurrentIndex == sandFrames.LastIndex, Part(sand, "Sandbox", "Crab").gameObject.activeSelf);
            Tap(sand, "Treasure", 0.5f);
            Assert.True(Heard("ChestOpen"));
            Assert.True(Part(sand, "Treasure", "Chest/Opened").gameObject.activeSelf);
            var roof = Part(sand, "Pagoda", "Layers/Roof3");
            float roofY = roof.localPosition.y;
            Tap(sand, "Pagoda", 0.35f);
            Assert.True(roof.localPosition.y > roofY);
            for (int i = 0; i < 3; i++) Tap(sand, "BalloonStand", 0.6f);
            Assert.Contains(Log, l => l.StartsWith("[audio] Inflate"));
            Assert.Contains(Log, l => l.StartsWith("[audio] Pop"));
        }

        [Fact]
        public void J14_AGiftIsRevealedAsTheGridScrollsAndBurstsIntoASuperPayload()
        {
            StartGrassWorld();
            Assert.False(TileAt(9, 2).gameObject.activeSelf);
            Run("drag -4 -4 -7 -4 1\nwait 1");
            var gift = TileAt(9, 2);
            Assert.True(gift.gameObject.activeSelf);
            Run("drag -6 -4 -14 -4 2\nwait 1");
            Assert.Equal(-7f, Find(Slots).transform.position.x, 1);
            float x = gift.transform.position.x;
            Run($"tap {x} -2.1\nwait 1");
            Assert.Contains("[audio] GiftBurst", Log);
            Assert.Contains(gift.Payload.name, new[] { "Fountain(Clone)", "Statue(Clone)" });
        }

        [Fact]
        public void J14_MusicLoopsFollowTheCountOfActivePayloads()
        {
            StartGrassWorld();
            Run("wait 3");
            var loops = Get<MusicManager>(Managers + "/MusicManager").InstrumentLoops;
            Assert.Equal(13, MusicManager.ActivePayloadCount);
            Assert.All(loops, l => Assert.InRange(l.Volume, 0.7f, 0.8f));
            ThrowAway(TileBaseType.Grass, "Castle");
            Assert.Equal(12, MusicManager.ActivePayloadCount);
            Run("wait 2");
            Assert.True(loops[3].Volume < 0.2f);
            Assert.InRange(loops[2].Volume, 0.7f, 0.8f);
        }

        [Fact]
        public void Barn_ShowsItsAnimalsInNameOrderAndWrapsRound()
        {
            StartWorld(TileBaseType.Dirt);
            Log.Clear();
            for (int i = 0; i < 7; i++) Tap(TileBaseType.Dirt, "Farm", 1f);
            Assert.Equal(new[] { "CowCall", "PigCall", "SheepCall", "CowCall" }, Log.Where(l => l.EndsWith("Call")).Select(l => l.Substring(8)).ToArray());
            Assert.Equal(1, Part(TileBaseType.Dirt, "Farm", "Barn/Doors").GetComponent<MeshAnimator>().CurrentIndex);
        }

        [Fact]
        public void Bell_RingsThreeTimesAndLongerWhileTappedAgain()
        {
            StartGrassWorld();
            Log.Clear();
            Tap(TileBaseType.Grass, "School", 3f);
            Assert.Equal(7, Log.Count(l => l == "[audio] Ding"));
            Log.Clear();
            for (int i = 0; i < 8; i++) Tap(TileBaseType.Grass, "School", 0.3f);
            Run("wait 2");
            Assert.True(Log.Count(l => l == "[audio] Ding") > 7);
        }

        [Fact]
        public void ParticleActivation_WaitsBeforeItPlaysAgainAndOtherwiseOnlySounds()
        {
            StartWorld(TileBaseType.Dirt);
            Log.Clear();
            Tap(TileBaseType.Dirt, "Geyser", 0.3f);
            Tap(TileBaseType.Dirt, "Geyser", 0.8f);
            Assert.Equal(1, Log.Count(l => l == "[audio] Gush"));
            Assert.Equal(1, Log.Count(l => l == "[audio] Gurgle"));
            Tap(TileBaseType.Dirt, "Geyser", 0.1f);
            Assert.Equal(2, Log.Count(l => l == "[audio] Gush"));
        }

        [Fact]
        public void TileTypeCollection_DispensersCarryASuperTileInTheirRarestTier()
        {
            StartGrassWorld();
            foreach (var dispenser in Find(Managers + "/DispenserManager").GetComponentsInChildren<Dispenser>())
                Assert.Contains(dispenser.TileTypeCollection.TileRarities.Last().Tiles, t => t.ResourcePath == "Payloads/Fountain" || t.ResourcePath == "Payloads/Statue");
            var supers = Get<PayloadManager>(Managers + "/PayloadManager");
            Assert.Contains(supers.GetSuper().ResourcePath, new[] { "Payloads/Fountain", "Payloads/Statue" });
        }
    }
}
