/*
 * Walks the promo flow from the town. With the other package name, a mouse press on the push icon
 * shows a panel and then loads the Promo scene. There Cancel returns to the town, and Continue
 * opens an age gate that takes a four-digit birth year. Most checks count analytics and device
 * lines in the log, or read the active scene and canvas group alphas. J9_AgeRules loads the Promo
 * scene alone and drives the gate component by its methods. PromoUtil's launch count is checked
 * both as a property and in PlayerPrefs.
 */
using System;
using System.Linq;
using GalviBex.PromoPopup;
using TalsaVio.Depth;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>J8 the push icon, J9 the promo pop-up with its age gate, through the navigator.</summary>
    public class PromoTests : GameTest
    {
        const string View = "Promo/Layers/PromoView", Gate = "Promo/Layers/AgeGate";

        /// <summary>
        /// Matches substrings, so short fragments such as "Status=No" count whole analytics lines.
        /// </summary>
        int Count(string text) => Log.Count(l => l.Contains(text));

        void StartHuawei()
        {
            // This overrides the name set in the GameTest constructor and must come before Start.
            AndroidJavaObject.PackageName = "com.kids.town.huawei";
            Start();
        }

        /// <summary>From the town, through the push icon, into the promo once it has popped in.</summary>
        void OpenPromo()
        {
            StartHuawei();
            // The 0.6 s wait comes before the press, and 2 s covers the panel and the scene load.
            Run("wait 0.6\nmouse Push/PushIcon\nwait 2");
            Assert.Equal("Promo", Engine.ActiveSceneName);
        }

        void OpenGate()
        {
            OpenPromo();
            Run($"click {View}/Panel/ContinueButton\nwait 1");
        }

        [Fact]
        public void J8_ThePushIconShowsItsFirstIconAndLeadsToThePromo()
        {
            StartHuawei();
            Run("wait 0.1");
            var icon = Find("Push/PushIcon");
            var app = icon.GetComponent<AppUIManager>();
            Assert.Same(app.texture[0], icon.GetComponent<MeshRenderer>().sharedMaterial.mainTexture);
            Assert.Equal(app.pushUrl[0], PatriarchCtrUIManager.Instance.push_url);
            Assert.Equal("PushAnimation", icon.GetComponent<Animation>().playing);

            // A press 0.1 s after boot, and one with the main menu panel open, both leave the game
            // in the town.
            Run("mouse Push/PushIcon\nwait 0.5");
            Assert.Equal("Town", Engine.ActiveSceneName);
            Run("click Patriarch/MainMenuBtn\nmouse Push/PushIcon\nwait 0.5");
            Assert.Equal("Town", Engine.ActiveSceneName);
            Run("click Patriarch/PartTemp/PartPanel1/BackgroundImg/CloseBtn");

            // The accepted press shows PushPanel, sets the lock and dims the menu button until the
            // Promo scene is in.
            Run("mouse Push/PushIcon");
            Assert.True(Shown("PushPanel"));
            Assert.True(PatriarchCtrUIManager.Instance.IsLock());
            Assert.True(Get<Image>("Patriarch/MainMenuBtn").color.a < 1f);
            Run("wait 2");
            Assert.Equal("Promo", Engine.ActiveSceneName);
            Assert.False(Shown("Patriarch/MainMenuBtn"));
            Assert.False(PatriarchCtrUIManager.Instance.IsLock());
            Assert.Equal(1, Count("[analytics] App Promo Impression {Source=Town, Destination=World}"));
            Assert.Equal(1f, Get<CanvasGroup>(View).alpha);
        }

        [Fact]
        public void J9_CancelTracksNoOnceAndReturnsToTheTown()
        {
            OpenPromo();
            // Two Cancel clicks must track a single No result, and promos stay enabled.
            Run($"click {View}/Panel/CancelButton\nclick {View}/Panel/CancelButton\nwait 1.5");
            Assert.Equal(1, Count("App Promo Result {Source=Town, Destination=World, Status=No}"));
            Assert.Equal("Town", Engine.ActiveSceneName);
            Assert.True(PromoUtil.PromoEnabled);
        }

        [Fact]
        public void J9_APressOutsideThePanelCancelsAndOneInsideDoesNot()
        {
            OpenPromo();
            // A press at 0 0 lands on the panel and does nothing. A press at 6 4.5 is outside it
            // and cancels.
            Run("press 0 0 0.2");
            Assert.Equal(0, Count("Status=No"));
            Run("press 6 4.5 0.2\nwait 1.5");
            Assert.Equal(1, Count("Status=No"));
            Assert.Equal("Town", Engine.ActiveSceneName);
        }

        [Fact]
        public void J9_ContinueTurnsPromosOffAndTheGateTakesAYear()
        {
            OpenGate();
            // Continue tracks Yes, turns promos off, and swaps the view for the gate by alpha.
            Assert.Equal(1, Count("Status=Yes"));
            Assert.False(PromoUtil.PromoEnabled);
            Assert.Equal(1f, Get<CanvasGroup>(Gate).alpha);
            Assert.Equal(0f, Get<CanvasGroup>(View).alpha);
            // Reads the four digit slots in order; a dash marks an empty slot.
            string Year() => string.Concat(Enumerable.Range(0, 4).Select(i => Get<Text>($"{Gate}/Year{i}").text));
            Assert.Equal("----", Year());

            // Backspace removes the last digit, so 2, 0, 3 and a backspace leave "20--".
            Run($"click {Gate}/Key2\nclick {Gate}/Key0\nclick {Gate}/Key3\nclick {Gate}/Backspace");
            Assert.Equal("20--", Year());
            Run($"click {Gate}/Key2\nclick {Gate}/Key0\nwait 0.1");
            Assert.Equal("2020", Year());
            // A complete year makes the gate stop taking input while it moves off x 512.
            Assert.False(Get<CanvasGroup>(Gate).interactable);
            Assert.NotEqual(512f, Find(Gate).transform.position.x);
            // The Key1 click comes while the gate is not interactable. Half a second later the
            // year is cleared and the gate is back at x 512, taking input again.
            Run($"click {Gate}/Key1\nwait 0.5");
            Assert.Equal("----", Year());
            Assert.True(Get<CanvasGroup>(Gate).interactable);
            Assert.Equal(512f, Find(Gate).transform.position.x, 3);

            Run($"click {Gate}/Cancel\nwait 1.5");
            Assert.Equal("Town", Engine.ActiveSceneName);
        }

        [Fact]
        public void J9_APassingYearOpensThePromoLinkAndLeaves()
        {
            OpenGate();
            // A year thirty years back passes, opens the promo URL once and returns to the town.
            foreach (char digit in (DateTime.Now.Year - 30).ToString()) Run($"click {Gate}/Key{digit}");
            Run("wait 1.5");
            Assert.Equal("Town", Engine.ActiveSceneName);
            Assert.Equal(1, Count("[device] open URL"));
        }

        [Fact]
        public void J9_AgeRules()
        {
            Start("Promo");
            var gate = Get<AgeVerificationParentalLockView>(Gate);
            gate.gameObject.SetActive(true);
            Run("wait 0.1");
            int now = DateTime.Now.Year;
            // Sets the bounds, clears, then adds each digit. The "0000" format pads short years,
            // and d - '0' turns each char into its digit. Status is read before the wait, since a
            // completed year is cleared afterwards.
            AgeVerificationStatus Enter(int year, int min = 18, int max = 120)
            {
                gate.MinAge = min;
                gate.MaxAge = max;
                gate.Clear();
                foreach (char d in year.ToString("0000")) gate.Add(d - '0');
                var status = gate.Status;
                Run("wait 0.5");
                return status;
            }

            gate.Clear();
            gate.Add(1); gate.Add(9); gate.Add(8);
            // Three digits give Unknown and a Year of -1.
            Assert.Equal(AgeVerificationStatus.Unknown, gate.Status);
            Assert.Equal(-1, gate.Year);
            // Exactly 18 years before now passes and 17 fails, so the minimum age is inclusive.
            Assert.Equal(AgeVerificationStatus.Pass, Enter(now - 18));
            Assert.Equal(AgeVerificationStatus.Fail, Enter(now - 17));
            // A minimum above the maximum gives Unknown.
            Assert.Equal(AgeVerificationStatus.Unknown, Enter(now - 30, 40, 30));
            // After the Unknown result and the wait, the fourth digit is still held.
            Assert.True(gate.ValueAt(3) >= 0);
        }

        [Fact]
        public void J9_PromoUtilCountsLaunches()
        {
            Start();
            // Each Start adds one to the count, which is stored under this key in the test's own
            // prefs file.
            int first = PromoUtil.PromoCount;
            Start();
            Assert.Equal(first + 1, PromoUtil.PromoCount);
            Assert.Equal(first + 1, PlayerPrefs.GetInt("GalviBex.PromoCount"));
        }

        [Fact]
        public void J9_LayerRegistrationIsOffWhileThePromoLeavesAndOnOnceItIsIn()
        {
            OpenPromo();
            Assert.False(Layer.IsLayerRegistrationDisabled);

            Run($"click {View}/Panel/CancelButton\nwait 0.4");
            // While the promo is leaving, layer registration is off; it was on once the promo was
            // in.
            Assert.True(Layer.IsLayerRegistrationDisabled);
            Run("wait 1");
            Assert.Equal("Town", Engine.ActiveSceneName);
        }
    }
}
