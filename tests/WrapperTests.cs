/*
 * Checks the wrapper UI that PatriarchCtrUIManager drives over the game: the logo scene, the main
 * button and its part panels, the purchase flow and its saved result, the sound toggle, and
 * objects whose visibility depends on the package name or a home button. Each test starts the game
 * with Start and drives it with Run scripts or SendMessage. It then reads back visibility,
 * sprites, the lock state, PlayerPrefs and the Log. A second Start within a test checks what
 * survives a restart, such as the paid value and the sound setting.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The publisher's wrapper: logo, parents' area, purchase, sound, channel switches.</summary>
    public class WrapperTests : GameTest
    {
        /// <summary>
        /// Part1 is the panel shown before payment. Once paid, it is destroyed and Part2 shows
        /// instead.
        /// </summary>
        const string Part1 = "Patriarch/PartTemp/PartPanel1", Part2 = "Patriarch/PartTemp/PartPanel2";
        const string Buy = "Patriarch/Secondary/BuyPanel";

        [Fact]
        public void J1_LogoFadesInAndOutThenLoadsTheTown()
        {
            // Begins in the logo scene instead of the town.
            Start("Logo");
            var logo = Get<Image>("Logo/LogoImg");
            // At 0.3 s the logo is partly transparent and at 1.3 s opaque. By 3.3 s the town is
            // active, the logo is gone and the manager still exists.
            Run("wait 0.3");
            float fadingIn = logo.color.a;
            Run("wait 1");
            Assert.True(fadingIn > 0f && fadingIn < 1f);
            Assert.Equal(1f, logo.color.a, 2);
            Run("wait 2");
            Assert.Equal("Town", Engine.ActiveSceneName);
            Assert.Null(Find("Logo"));
            // Uses UnityEngine.Object's implicit bool, which is true while the object exists.
            Assert.True(PatriarchCtrUIManager.Instance);
        }

        [Fact]
        public void J2_PanelsOpenFromThePartPanelAndCloseWithTheSpriteAndLockFollowing()
        {
            Start();
            var manager = PatriarchCtrUIManager.Instance;
            var mainButton = Get<Image>("Patriarch/MainMenuBtn");
            // Opening Part1 switches the main button to its ON sprite and sets the lock.
            Run("click Patriarch/MainMenuBtn");
            Assert.True(Shown(Part1));
            Assert.Same(manager.mainBtnSpON, mainButton.sprite);
            Assert.True(manager.IsLock());
            // Each button opens its secondary panel and hides Part1; closing the panel brings
            // Part1 back.
            foreach (var (button, panel) in new[] { ("CallBtn", "CallPanel"), ("EvaluateBtn", "EvaluatePanel"), ("CDKeyBtn", "CDKeyPanel"), ("SoundBtn", "SoundPanel"), ("BuyBtn", "BuyPanel") })
            {
                Run($"click {Part1}/BackgroundImg/{button}");
                Assert.False(Shown(Part1));
                Assert.True(Shown($"Patriarch/Secondary/{panel}"));
                Run($"click Patriarch/Secondary/{panel}/BackgroundImg/CloseBtn");
                Assert.False(Shown($"Patriarch/Secondary/{panel}"));
                Assert.True(Shown(Part1));
            }
            // Clicking Part1 itself closes it, restores the OFF sprite, and clears both the lock
            // and isClickPatr.
            Run($"click {Part1}");
            Assert.False(Shown(Part1));
            Assert.Same(manager.mainBtnSpOFF, mainButton.sprite);
            Assert.False(manager.IsLock());
            Assert.False(manager.isClickPatr);

            // An active PushPanel alone holds the lock, so IsLock follows that object's active
            // state.
            var deal = Find("PushPanel");
            deal.SetActive(true);
            Assert.True(manager.IsLock());
            deal.SetActive(false);
            Assert.False(manager.IsLock());
        }

        [Fact]
        public void J2_MainButtonFadesOutAndBackIn()
        {
            Start();
            Run("wait 0.5");
            Assert.True(Shown("Patriarch/MainMenuBtn"));
            // While hidden, the main button ignores clicks. After fading back in, its image and
            // text reach full alpha and clicks open Part1 again.
            PatriarchCtrUIManager.Instance.SetPatrBtnShow(false);
            Run("wait 0.5");
            Assert.False(Shown("Patriarch/MainMenuBtn"));
            Run("click Patriarch/MainMenuBtn");
            Assert.False(Shown(Part1));
            PatriarchCtrUIManager.Instance.SetPatrBtnShow(true);
            Run("wait 0.5");
            Assert.True(Get<Image>("Patriarch/MainMenuBtn").color.a >= 1f);
            Assert.True(Get<Text>("Patriarch/MainMenuBtn/Text").color.a >= 1f);
            Run("click Patriarch/MainMenuBtn");
            Assert.True(Shown(Part1));
        }

        [Fact]
        public void J3_BuyAsksTheStoreAndGetsTheButtonsBackUnpaid()
        {
            Start();
            // No store answers StarPay here, so the call is logged as unanswered.
            Run($"click Patriarch/MainMenuBtn\nclick {Part1}/BackgroundImg/BuyBtn\nclick {Buy}/BackgroundImg/BuyBtn");
            Assert.Contains("[device] activity.StarPay() has no answer", Log);
            Run($"click {Buy}/BackgroundImg/CloseBtn\nclick {Buy}");
            Assert.True(Shown(Buy));
            // Two seconds without an answer re-enable the buy button.
            Run("wait 2");
            Assert.True(Get<Button>($"{Buy}/BackgroundImg/BuyBtn").enabled);
            // Calling the unlock methods without payment keeps GetLockState false, shows the Dirt
            // postcard's lock button and saves nothing under PaySaveTag.
            Run("call Patriarch SetToUnLock\ncall Patriarch Unlock\ncall LockManage UnLocking\nwait 0.1");
            Assert.True(Shown("Game/Menu/Carousel/Postcard_Dirt/Highlight/Lock/LockBtn"));
            Assert.False(PatriarchCtrUIManager.Instance.GetLockState());
            Assert.Equal("", PlayerPrefs.GetString(Save.PaySaveTag));
            Run($"click {Buy}/BackgroundImg/CloseBtn");
            Assert.False(Shown(Buy));
            Assert.True(Shown(Part1));
        }

        [Fact]
        public void J3_APaidAnswerUnlocksAndTheUnlockSurvivesARestart()
        {
            Start();
            Run($"click Patriarch/MainMenuBtn\nclick {Part1}/BackgroundImg/BuyBtn\nclick {Buy}/BackgroundImg/BuyBtn");
            // PaySucceed sets GetLockState, saves PayValue_Already under PaySaveTag, shows the buy
            // button's Image child and makes the button non-interactable.
            Find(Buy).SendMessage("PaySucceed");
            Run("wait 0.1");
            Assert.True(PatriarchCtrUIManager.Instance.GetLockState());
            Assert.Equal(Save.PayValue_Already, PlayerPrefs.GetString(Save.PaySaveTag));
            Assert.True(Shown($"{Buy}/BackgroundImg/BuyBtn/Image"));
            Assert.False(Get<Button>($"{Buy}/BackgroundImg/BuyBtn").interactable);
            Assert.Null(Find(Part1));
            Run($"click {Buy}/BackgroundImg/CloseBtn");
            Assert.True(Shown(Part2));

            // After a restart the saved value is read back: the state stays unlocked, and the main
            // button opens Part2.
            Start();
            Assert.True(PatriarchCtrUIManager.Instance.GetLockState());
            Run("wait 0.1\nclick Patriarch/MainMenuBtn");
            Assert.Null(Find(Part1));
            Assert.True(Shown(Part2));
        }

        [Fact]
        public void J3_ClosingTheBuyPanelOpenedFromALockGoesBackToTheGame()
        {
            Start();
            PatriarchCtrUIManager.Instance.ShowSkipPayTop();
            Run("click Patriarch/Secondary/TopToPayPanel/BackgroundImg/YesBtn");
            Assert.True(Shown(Buy));
            // A buy panel reached from the pay prompt closes straight back to the game, with no
            // Part1 and no lock.
            Run($"click {Buy}");
            Assert.False(Shown(Buy));
            Assert.False(Shown(Part1));
            Assert.False(PatriarchCtrUIManager.Instance.IsLock());
        }

        [Fact]
        public void J4_SoundTogglePausesAudioAndIsRestoredOnTheNextStart()
        {
            Start();
            Run($"click Patriarch/MainMenuBtn\nclick {Part1}/BackgroundImg/SoundBtn");
            Assert.True(Shown("Patriarch/Secondary/SoundPanel"));
            // The toggle pauses AudioListener and saves Sound as 1.
            Run("click Patriarch/Secondary/SoundPanel/BackgroundImg/Toggle");
            Assert.True(AudioListener.pause);
            Assert.Equal(1, PlayerPrefs.GetInt("Sound"));

            // Audio starts unpaused, but by the time the sound panel opens the saved setting has
            // paused it and the toggle reads off. Toggling again unpauses and saves 0.
            Start();
            Assert.False(AudioListener.pause);
            Run($"click Patriarch/MainMenuBtn\nclick {Part1}/BackgroundImg/SoundBtn");
            Assert.False(Get<Toggle>("Patriarch/Secondary/SoundPanel/BackgroundImg/Toggle").isOn);
            Assert.True(AudioListener.pause);
            Run("click Patriarch/Secondary/SoundPanel/BackgroundImg/Toggle");
            Assert.False(AudioListener.pause);
            Assert.Equal(0, PlayerPrefs.GetInt("Sound"));
        }

        [Fact]
        public void J7_PushShowsOnlyOnTheHuaweiBuildAndItsMirrorFollows()
        {
            Start();
            Assert.False(Shown("Push"));
            Assert.False(Shown("PushBadge"));

            // Setting AndroidJavaObject.PackageName before the next Start changes the name the
            // manager reads. That makes Push and PushBadge show, and PushBadge hides once Push is
            // deactivated.
            AndroidJavaObject.PackageName = "com.kids.town.huawei";
            Start();
            Assert.Equal("com.kids.town.huawei", PatriarchCtrUIManager.Instance.PackageName);
            Assert.True(Shown("Push"));
            Assert.True(Shown("PushBadge"));
            Find("Push").SetActive(false);
            Assert.False(Shown("PushBadge"));
        }

        [Fact]
        public void J7_PageShowsOnlyWhileNoHomeButtonExists()
        {
            Start();
            Run("wait 0.1");
            Assert.False(Shown("Patriarch/YYHT/Page"));
            // Object.Destroy takes effect at the end of the frame, so the wait lets HomeUI vanish.
            // Page then shows, and hides again once a GameObject named 01_button:home exists.
            Object.Destroy(Find("HomeUI"));
            Run("wait 0.1");
            Assert.True(Shown("Patriarch/YYHT/Page"));
            var home = new GameObject("01_button:home");
            Run("wait 0.1");
            Assert.False(Shown("Patriarch/YYHT/Page"));
        }
    }
}
