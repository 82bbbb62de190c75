/*
 * Exercises the town's characters through simulated touches and direct calls. It covers revealing
 * the first character from the menu, tapping it, and dragging it onto places that dress it with
 * hand props or vehicles. It also covers spawning others from dropped grass tiles, and the home
 * button stopping music. Characters are found by game object name, and sound is checked either by
 * playing AudioSource components under AudioManager or by "[audio]" lines in the log. Rider builds
 * a grass world and creates props directly, so PutOnProp can be tested without dragging.
 */
using System.Linq;
using System.Reflection;
using SagoAudio;
using Town;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>J15 the characters, J16 the home button.</summary>
    public class CharacterTests : TownTest
    {
        /// <summary>
        /// Gives null when no object of that name exists, so a character that has not come out
        /// counts as absent.
        /// </summary>
        static Character Out(string name) => GameObject.Find(name)?.GetComponent<Character>();

        /// <summary>
        /// Keeps the order of Names, listing only the characters present in the scene.
        /// </summary>
        static string[] AllOut() => Host.Characters.Names.Where(n => Out(n) != null).ToArray();

        /// <summary>
        /// The null-conditional skips sources with no clip. A clip counts only while its source is
        /// playing.
        /// </summary>
        static bool Playing(string clip) => AudioManager.Instance.GetComponentsInChildren<AudioSource>().Any(s => s.isPlaying && s.clip?.name == clip);

        /// <summary>Takes the character by its middle and drops it with its feet at a point.</summary>
        void DragCharacter(Character character, float x, float y)
        {
            var from = character.transform.position;
            // The touch starts half a unit above the transform position, on the body rather than
            // at the feet.
            Down(from.x, from.y + 0.5f);
            MoveTo(x, y, 1f);
            // The waits while held and after release let the drop take effect before the caller
            // asserts.
            Run("wait 0.5");
            Up();
            Run("wait 0.3");
        }

        [Fact]
        public void J15_CharactersAreRevealedDraggedDressedByBuildingsAndBounceWhenTapped()
        {
            Start();
            Run("wait 0.1");
            // Passing true includes inactive children, so every character must start inactive.
            Assert.All(Get<CharacterManager>(Managers + "/CharacterManager").GetComponentsInChildren<Character>(true), c => Assert.False(c.gameObject.activeSelf));
            // These are the title menu gestures: swipe one card on to Grass, tap the centred card,
            // then wait for the world and the reveal.
            Run("wait 2\ndrag 1 10 -2.5 10 0.6\nwait 2\ntap 0 10\nwait 4.5");
            var jack = Out("Jack");
            Assert.Equal(new[] { "Jack" }, AllOut());
            Assert.Contains("[audio] JackHello", Log);
            Assert.InRange(jack.transform.localScale.x, 0.9f, 1.1f);
            Assert.Equal(0, jack.VehicleProp.childCount);
            Assert.True(jack.LeftArm.activeSelf);

            Log.Clear();
            var p = jack.transform.position;
            // A tap on the resting character plays Pop and one of two voice lines, and leaves its
            // scale away from one while it bounces.
            Run($"tap {p.x} {p.y + 0.5f}\nwait 0.1");
            Assert.Contains("[audio] Pop", Log);
            Assert.Contains(Log, l => l == "[audio] JackGiggle" || l == "[audio] JackHum");
            Assert.NotEqual(Vector3.one, jack.transform.localScale);

            Down(p.x, p.y + 0.5f);
            MoveTo(p.x + 0.5f, p.y + 0.3f, 0.3f);
            // While held, the character is brought to z below -1.9. After the drop it must be back
            // above -1.
            Assert.True(jack.transform.position.z < -1.9f);
            // This drop point gives a balloon in the left hand and swaps the idle body for the arm
            // pose.
            DragCharacter(jack, -2f, -3.8f);
            Assert.Equal("Balloon(Clone)", jack.LeftProp.GetChild(0).name);
            Assert.True(jack.LeftArm.activeSelf && !jack.IdleBody.activeSelf);
            Assert.True(jack.transform.position.z > -1f);

            // The next drop gives the plane, which removes the balloon and starts its engine loop.
            DragCharacter(jack, -1f, -2f);
            Assert.Equal("Plane(Clone)", jack.VehicleProp.GetChild(0).name);
            Assert.True(jack.Torso.activeSelf);
            Assert.Equal(0, jack.LeftProp.childCount);
            Assert.True(Playing("PlaneEngine"));

            // A drop on water gives one of two boats and stops the plane engine. The character is
            // reparented under the water griddable at its position.
            DragCharacter(jack, 3f, -3f);
            Assert.Contains(jack.VehicleProp.GetChild(0).name, new[] { "RowBoat(Clone)", "SailBoat(Clone)" });
            Assert.False(Playing("PlaneEngine"));
            Assert.Same(Grids.WaterGrid.GriddableForPosition(jack.transform.position).transform.parent, jack.transform.parent);
            var q = jack.transform.position;
            Down(q.x, q.y + 0.5f);
            // Holding the character at x 6.5 for a second must leave Slots left of x -1.
            MoveTo(6.5f, -3f, 0.5f);
            Run("wait 1");
            Up();
            Assert.True(Find(Slots).transform.position.x < -1f);

            // Seeding makes the spawn rolls repeat. Up to eight grass tiles are dispensed and
            // dropped until one of three characters comes out. Only the tile whose drop spawned
            // one is checked for CharacterHome.
            Random.InitState(7);
            Character spawned = null;
            for (int i = 0; i < 8 && spawned == null; i++)
            {
                var tile = Dispensed("Grass");
                Down(-2.75f, 3.3f);
                MoveTo(1f, -2.825f, 1.2f);
                Run("wait 0.3");
                Up();
                Run("wait 3");
                spawned = new[] { "Robin", "Jinja", "Harvey" }.Select(Out).FirstOrDefault(c => c != null);
                if (spawned != null) Assert.True(tile.Payload.CharacterHome);
            }
            Assert.NotNull(spawned);
            Assert.Contains($"[audio] {spawned.name}Hello", Log);
            // GetProperty gives null if the non-public property is missing or renamed, so GetValue
            // would then throw.
            var chance = typeof(GameSceneController).GetProperty("CharacterSpawnChance", BindingFlags.Instance | BindingFlags.NonPublic);
            Assert.Equal(65f, (float)chance.GetValue(Get<GameSceneController>("Game")));
        }

        [Fact]
        public void J16_TheHomeButtonStopsTheMenuAndLevelMusicOnce()
        {
            StartGrassWorld();
            var music = Get<MusicManager>(Managers + "/MusicManager");
            Assert.All(music.InstrumentLoops, l => Assert.True(l.Player.IsPlaying));
            // The home button logs the hub app request and stops every instrument loop and the
            // menu music.
            Run("click HomeUI/01_button:home\nwait 1");
            Assert.Contains("[device] open the hub app", Log);
            Assert.All(music.InstrumentLoops, l => Assert.False(l.Player.IsPlaying));
            Assert.False(Playing("MenuMusic"));
            music.StartMusic();
            // After StartMusic, a second press must leave the loops playing.
            Run("click HomeUI/01_button:home\nwait 1");
            Assert.All(music.InstrumentLoops, l => Assert.True(l.Player.IsPlaying));
        }

        /// <summary>A character out on the grid, with props to put on it.</summary>
        Character Rider(out Prop hat, out Prop item, out Prop car, out Prop boat)
        {
            StartGrassWorld();
            // Props are created under UniqueVehicles. Only the car gets its own engine clip, and
            // the boat is taken from Grids.Boats.
            var props = Find("Game/World/CharacterManager/UniqueVehicles").transform;
            hat = Host.Characters.Prop("Helmet", props, PropPosition.Head, PropType.Firefighter, Expression.Excited);
            item = Host.Characters.Prop("Flag", props, PropPosition.RightHand, PropType.None, Expression.Happy);
            car = Host.Characters.Prop("Car", props, PropPosition.Vehicle, PropType.None, Expression.Silly, Host.Assets.Clip("CarEngine", 2f));
            boat = Grids.Boats[0];
            return Out("Jack");
        }

        [Fact]
        public void Props_HandsHeadsAndVehiclesGoInTheirPlacesAndATypedHatPicksTheVehicle()
        {
            var jack = Rider(out var hat, out var item, out var car, out var boat);
            jack.PutOnProp(item);
            Assert.Equal("Flag(Clone)", jack.RightProp.GetChild(0).name);
            Assert.True(jack.RightArm.activeSelf);
            Assert.Equal(0, jack.VehicleProp.childCount);
            // The helmet is typed Firefighter, so a car put on afterwards becomes the fire truck
            // and plays the siren instead of its own clip. The car also clears the right hand.
            jack.PutOnProp(hat);
            Assert.Equal("Helmet(Clone)", jack.HeadProp.GetChild(0).name);
            Assert.True(jack.RightArm.activeSelf);
            jack.PutOnProp(car);
            Run("wait 0.1");
            Assert.Equal("FireTruck(Clone)", jack.VehicleProp.GetChild(0).name);
            Assert.Equal(0, jack.RightProp.childCount);
            Assert.True(Playing("SirenEngine"));
            jack.PutOnProp(boat);
            Run("wait 0.1");
            // The boat may be added beside the vehicle already there, so any child with that name
            // passes.
            Assert.Contains(jack.VehicleProp.Cast<Transform>(), t => t.name == "RowBoat(Clone)");
        }

        [Fact]
        public void Props_NoPropTakesARiderHomeAndLeavesOthersAsTheyAre()
        {
            var jack = Rider(out var hat, out var item, out var car, out var boat);
            jack.PutOnProp(item);
            // Null while only a hand prop is held keeps the flag.
            jack.PutOnProp(null);
            Assert.Equal(1, jack.RightProp.childCount);
            jack.PutOnProp(car);
            Assert.True(Playing("CarEngine"));
            // Putting the same car on twice leaves a single vehicle.
            jack.PutOnProp(car);
            Run("wait 0.1");
            Assert.Equal(1, jack.VehicleProp.childCount);
            // Null while riding removes the vehicle, restores the idle body and stops the engine.
            jack.PutOnProp(null);
            Run("wait 0.1");
            Assert.Equal(0, jack.VehicleProp.childCount);
            Assert.True(jack.IdleBody.activeSelf && !jack.Torso.activeSelf);
            Assert.False(Playing("CarEngine"));
        }

        [Fact]
        public void Spawning_PicksACharacterNotYetOutUntilAllAreOut()
        {
            StartGrassWorld();
            var manager = Get<CharacterManager>(Managers + "/CharacterManager");
            // Three spawns plus Jack, already out after StartGrassWorld, make four.
            for (int i = 0; i < 3; i++) manager.SpawnCharacter(new Vector2(-3 + i, -3));
            Run("wait 1.5");
            Assert.Equal(4, AllOut().Length);
            manager.SpawnCharacter(new Vector2(0, -3), TileBaseType.Grass);
            Log.Clear();
            // After the Grass-typed spawn, one more call on a worker thread must return within 5 s
            // without playing the sparkle sound.
            Assert.True(System.Threading.Tasks.Task.Run(() => manager.SpawnCharacter(new Vector2(2, -3))).Wait(5000), "the spawn never ends");
            Run("wait 1.5");
            Assert.DoesNotContain("[audio] Sparkles", Log);
        }
    }
}
