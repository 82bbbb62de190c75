/*
 * Drives the redemption panel end to end. Each test points HttpHandler at a loopback port through
 * an environment variable, boots the game, and opens the panel through the main menu. It then
 * types a code and reads the tip text the panel shows. The posted request is checked in the
 * captured log. The answer arrives later, so tests poll the tip with AwaitAnswer before asserting
 * on it. One test starts RedeemServer on the chosen port; the others leave the port with no
 * listener.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>J5: the CD-key panel, through HttpHandler, against the redemption server stand-in.</summary>
    public class CDKeyTests : GameTest
    {
        /// <summary>
        /// All child paths below are built from Bg, the object that holds the input, the buttons
        /// and the tip.
        /// </summary>
        const string Panel = "Patriarch/Secondary/CDKeyPanel", Bg = Panel + "/BackgroundImg";

        static int FreePort()
        {
            // Binding to port 0 lets the system pick an unused loopback port. Stopping the
            // listener releases it, so a later bind can take it.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        void OpenPanel(int port)
        {
            // This is set before Start is called, so the booted game sees this test's port.
            Environment.SetEnvironmentVariable(HttpHandler.ServerSetting, $"http://127.0.0.1:{port}");
            Start();
            Run("click Patriarch/MainMenuBtn\nclick Patriarch/PartTemp/PartPanel1/BackgroundImg/CDKeyBtn");
        }

        static string Tip => Get<Text>(Bg + "/TipTex").text;

        /// <summary>Runs frames in real time until the answer is shown.</summary>
        static void AwaitAnswer()
        {
            // Polls at most 500 times. Each pass sleeps 10 ms of wall time so the response can
            // arrive, then advances 0.02 s of game time so it can be shown. That gives about 5 s
            // before the caller's assertion sees an empty tip.
            for (int i = 0; i < 500 && Tip == ""; i++)
            {
                Thread.Sleep(10);
                Run("wait 0.02");
            }
        }

        [Fact]
        public void J5_ACodeIsPostedAndTheServersRefusalShown()
        {
            int port = FreePort();
            using var server = RedeemServer.Program.Start(port);
            OpenPanel(port);
            Run($"type {Bg}/CDKeyInput ABC1234\nclick {Bg}/YesBtn");
            // The exact JSON body, key order included, must appear in the log by the time the
            // click returns.
            Assert.Contains("{\"gameId\":\"14\",\"clientId\":\"1\",\"code\":\"ABC1234\"}", Log);
            AwaitAnswer();
            Assert.Equal("兑换码 ABC1234 无效或已被使用", Tip);
            Assert.False(PatriarchCtrUIManager.Instance.GetLockState());

            // Clearing the log first means any new mention of the code comes from the second
            // click, which must send nothing.
            Log.Clear();
            Run($"click {Bg}/YesBtn");
            Assert.DoesNotContain(Log, l => l.Contains("ABC1234"));
            // Editing the input clears the previous answer, so AwaitAnswer waits for the new one
            // instead of returning at once.
            Run($"type {Bg}/CDKeyInput ABC1235");
            Assert.Equal("", Tip);
            Run($"click {Bg}/YesBtn");
            AwaitAnswer();
            Assert.Equal("兑换码 ABC1235 无效或已被使用", Tip);
        }

        [Fact]
        public void J5_AnUnreachableServerShowsTheFailure()
        {
            // Nothing listens on this port, so the connection fails and the panel shows its
            // failure text.
            OpenPanel(FreePort());
            Run($"type {Bg}/CDKeyInput ABC1234\nclick {Bg}/YesBtn");
            AwaitAnswer();
            Assert.Equal("兑换失败", Tip);
        }

        [Fact]
        public void J5_TheCodeIsCheckedBeforeItIsSent()
        {
            OpenPanel(FreePort());
            // These checks happen before any request: an empty input and codes of six and eight
            // characters each get a message at once. The seven-character codes in the other tests
            // get past this check.
            Run($"click {Bg}/YesBtn");
            Assert.Equal("请输入兑换码！", Tip);
            Run($"type {Bg}/CDKeyInput 123456\nclick {Bg}/YesBtn");
            Assert.Equal("兑换码格式有误", Tip);
            Run($"type {Bg}/CDKeyInput 12345678\nclick {Bg}/YesBtn");
            Assert.Equal("兑换码格式有误", Tip);
            Run($"click {Bg}/CloseBtn");
            Assert.False(Shown(Panel));
            // Closing the panel also empties the input.
            Assert.Equal("", Get<InputField>(Bg + "/CDKeyInput").text);
        }

        [Fact]
        public void J5_OnceUnlockedYesOnlyClosesThePanel()
        {
            OpenPanel(FreePort());
            // With the lock lifted, Yes closes the panel and posts nothing.
            PatriarchCtrUIManager.Instance.SetToUnLock();
            Run($"type {Bg}/CDKeyInput ABC1234\nclick {Bg}/YesBtn");
            Assert.False(Shown(Panel));
            Assert.DoesNotContain(Log, l => l.Contains("ABC1234"));
        }
    }
}
