/*
 * Tests the title menu's postcard carousel and the locked-world purchase flow through touch script
 * commands. Gestures run along y 10, and a tap at x 0 hits the centred card. Centred names the
 * single postcard whose Position x is within 0.05 of zero. m_Selected records each OnSelect event,
 * so tests can check that a world is chosen exactly once or not at all. J6 goes through the pay
 * panels and sends PaySucceed to unlock the worlds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SagoAudio;
using SagoTouch;
using Town;
using Town.Menu;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>J10 the postcard carousel of the title menu, J6 the locked worlds.</summary>
    public class TitleMenuTests : GameTest
    {
        const string Cards = "Game/Menu/Carousel";
        readonly List<TileBaseType> m_Selected = new List<TileBaseType>();

        void StartMenu()
        {
            Start();
            // Subscribing before the 2 s wait means no selection is missed while the menu presents
            // itself.
            Get<TownMenu>("Game/Menu").OnSelect += m_Selected.Add;
            Run("wait 2");
        }

        static float X(string card) => Find($"{Cards}/Postcard_{card}").transform.position.x;

        static string Centred() =>
            Find(Cards).GetComponentsInChildren<Postcard>().Single(p => Math.Abs(p.Position.x) < 0.05f).TileBaseType.ToString();

        [Fact]
        public void J10_TheCarouselPresentsScrollsHighlightsAndSelectsOnce()
        {
            Start();
            Get<TownMenu>("Game/Menu").OnSelect += m_Selected.Add;
            Run("wait 0.5");
            var music = Get<AudioSetElement>("Game/Menu").Player;
            // At 0.5 s the menu music is fading in; by 2 s it is at full volume.
            Assert.True(music.Volume > 0f && music.Volume < 1f);
            Run("wait 1.5");
            Assert.Equal(1f, music.Volume);
            Assert.Equal("Sand", Centred());
            var centre = Find($"{Cards}/Postcard_Sand/Highlight").transform;
            var side = Find($"{Cards}/Postcard_Grass/Highlight").transform;
            // The centred highlight is scaled 1.1 and tilted 3 degrees, while a side card stays at
            // scale 1.
            Assert.Equal(1.1f, centre.localScale.x, 3);
            Assert.Equal(3f, centre.localEulerAngles.z, 1);
            Assert.Equal(1f, side.localScale.x, 3);
            Assert.Equal(0.25f, Find($"{Cards}/Postcard_Grass/Highlight/Back").transform.localPosition.x, 2);
            Assert.Equal(0.75f, Find($"{Cards}/Postcard_Grass/Highlight/Picture").transform.localPosition.x, 2);

            // A leftward swipe moves one card on to Grass. A tap on the card at x 5 brings the
            // next one to the centre.
            Run("drag 1 10 -2.5 10 0.6\nwait 2");
            Assert.Equal("Grass", Centred());
            Run("tap 5 10\nwait 2");
            Assert.Equal("Concrete", Centred());

            // A tap on the centred card plays Stamp, adds one stamp renderer and selects it once.
            Run("tap 0 10\nwait 0.1");
            Assert.Contains("[audio] Stamp", Log);
            Assert.Single(Find($"{Cards}/Postcard_Concrete/Highlight/Stamps").GetComponentsInChildren<MeshRenderer>());
            Assert.Equal(new[] { TileBaseType.Concrete }, m_Selected);
            // After a selection, further taps and drags neither select again nor move the
            // carousel.
            Run("tap 0 10\ndrag 1 10 -3 10 0.6\nwait 1");
            Assert.Equal(new[] { TileBaseType.Concrete }, m_Selected);
            Assert.Equal(0f, X("Concrete"), 2);
        }

        [Fact]
        public void J10_AReleaseSwipesOneCardOnlyWhenFarOrFastEnough()
        {
            StartMenu();
            // Distances are start minus end. A drag of 0.5 over 1 s is too short and slow, so
            // nothing moves. A drag of 0.7 in 0.05 s is fast enough to move one card, and 4 over
            // 1.5 s is far enough. A drag of 7.5 still moves just one card.
            Run("drag 0.5 10 0 10 1\nwait 2");
            Assert.Equal("Sand", Centred());
            Run("drag 0.5 10 -0.2 10 0.05\nwait 2");
            Assert.Equal("Grass", Centred());
            Run("drag -1 10 3 10 1.5\nwait 2");
            Assert.Equal("Sand", Centred());
            Run("drag 3 10 -4.5 10 1.5\nwait 2");
            Assert.Equal("Grass", Centred());
        }

        [Fact]
        public void J10_TappingACardTakesTheShortWayRound()
        {
            StartMenu();
            var carousel = Find(Cards).transform;
            float travelled = 0f, last = carousel.position.x;
            Run("tap 5 10");
            // Sums the absolute carousel movement over 120 steps of 0.016 s. The 4.5 to 7 range
            // bounds the path taken to reach Grass.
            for (int i = 0; i < 120; i++)
            {
                Run("wait 0.016");
                travelled += Math.Abs(carousel.position.x - last);
                last = carousel.position.x;
            }
            Assert.Equal("Grass", Centred());
            Assert.InRange(travelled, 4.5f, 7f);
            // Tapping the right card and then the left one comes back to Grass.
            Run("tap 5 10\nwait 2\ntap -5 10\nwait 2");
            Assert.Equal("Grass", Centred());
        }

        [Fact]
        public void TouchAreas_AHeldTouchIsNoTapAndCardsLetTheCarouselHaveTheirTouches()
        {
            StartMenu();
            // A 0.5 s press on the centred card is not a tap: nothing is selected or stamped.
            Run("drag 0.5 10 -2 10 0.6\nwait 2\npress 0 10 0.5\nwait 0.5");
            Assert.Empty(m_Selected);
            Assert.Empty(Find($"{Cards}/Postcard_Grass/Highlight/Stamps").GetComponentsInChildren<MeshRenderer>());
            Run("tap 0 10");
            Assert.Equal(new[] { TileBaseType.Grass }, m_Selected);
        }

        [Fact]
        public void J6_ALockedWorldAsksToPayAndOpensOnceUnlocked()
        {
            StartMenu();
            const string top = "Patriarch/Secondary/TopToPayPanel";
            // A held press does not ask to pay; a tap on the locked centred card shows the pay
            // panel instead of selecting it.
            Run("press 0 10 0.4");
            Assert.False(Shown(top));
            Run("tap 0 10");
            Assert.True(Shown(top));
            Assert.Empty(m_Selected);
            Run($"click {top}/BackgroundImg/NoBtn\ntap 0 10\nclick {top}/BackgroundImg/CloseBtn");
            Assert.False(Shown(top));
            // With the main menu panel open, a tap shows no pay panel. After it closes, Yes moves
            // on to BuyPanel.
            Run("click Patriarch/MainMenuBtn\ntap 0 10");
            Assert.False(Shown(top));
            Run("click Patriarch/PartTemp/PartPanel1/BackgroundImg/CloseBtn\ntap 0 10");
            Run($"click {top}/BackgroundImg/YesBtn");
            Assert.False(Shown(top));
            Assert.True(Shown("Patriarch/Secondary/BuyPanel"));

            // SendMessage calls PaySucceed on BuyPanel's components, standing for a completed
            // purchase.
            Find("Patriarch/Secondary/BuyPanel").SendMessage("PaySucceed");
            Run("click Patriarch/Secondary/BuyPanel/BackgroundImg/CloseBtn\nwait 0.1");
            // After paying, the lock buttons are hidden, Dirt's touch area is enabled, and a tap
            // selects the centred Sand card.
            Assert.False(Shown($"{Cards}/Postcard_Sand/Highlight/Lock/LockBtn"));
            Assert.False(Shown($"{Cards}/Postcard_Dirt/Highlight/Lock/LockBtn"));
            Assert.True(Get<TouchArea>($"{Cards}/Postcard_Dirt").enabled);
            Run("tap 0 10");
            Assert.Equal(new[] { TileBaseType.Sand }, m_Selected);
        }
    }
}
