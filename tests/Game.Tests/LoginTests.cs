/*
 * Tests the login scene from a fresh start: the screen's contents, the announcement panel's
 * tweens, a maintenance notice, each login path (test account, guest, channel), refused and
 * unanswered logins, and quitting. Each test starts a GameSession at LoginScene and acts through
 * clicks and waits. One test sets the web announcement through beforeStart, so the very first
 * screen already reflects it.
 */
using Xunit;
using static Game.Tests.GameSession;

namespace Game.Tests
{
    public class LoginTests
    {

        [Fact]
        public void LoginScreenShowsVersionTestAccountsAndAnnouncement()
        {
            using (GameSession game = new GameSession())
            {
                // Version, test-account buttons and announcement are all on screen straight after
                // Start, with no wait.
                string screen = game.Show();
                Assert.Contains("bundleVersionText: Version: 0.7.15.10", screen);
                Assert.Contains("Btn_1/Text: January", screen);
                Assert.Contains("Btn_9/Text: September", screen);
                Assert.Contains("noticePanel/Title: 公告", screen);
                game.AssertNoExceptions();
            }
        }

        [Fact]
        public void AnnouncementPanelGrowsInAndClosesWithItsTweens()
        {
            using (GameSession game = new GameSession())
            {
                // A localScale.x of 1 means the panel has fully grown in by the time the first
                // checks run.
                dynamic panel = game.CallStatic("UnityEngine.GameObject", "Find", "noticePanel");
                Assert.Equal(1f, (float)panel.transform.localScale.x, 3);
                dynamic mask = game.CallStatic("UnityEngine.GameObject", "Find", "maskBG");
                Assert.True((bool)mask.activeSelf);
                game.Do("click noticePanel/CloseBtn");
                // 0.3 seconds is enough for the closing tweens to reach their end values: scale
                // 0.2, z 3 and a hidden mask.
                game.Do("wait 0.3");
                Assert.Equal(0.2f, (float)panel.transform.localScale.x, 3);
                Assert.Equal(3f, (float)panel.transform.localPosition.z, 3);
                Assert.False((bool)mask.activeSelf);
            }
        }

        [Fact]
        public void MaintenanceNoticeBlocksTheLoginAndItsButtonQuits()
        {
            // beforeStart runs before Player.Start, so this announcement JSON is in place when the
            // login scene first reads it. With serverState 1, the maintenance panel is shown.
            using (GameSession game = new GameSession(beforeStart: g => g.SetStatic("StandIn.Server.Web", "Announcements",
                "{\"Announcements\":{\"serverState\":1,\"noticeState\":0,\"noticeTitle\":\"\",\"noticeContent\":\"\",\"serverTitle\":\"维护\",\"serverContent\":\"稍后再来\"}}")))
            {
                Assert.Contains("serverMaintenance/Title: 维护", game.Show());
                game.Do("click serverMaintenance/QuitBtn");
                Assert.True((bool)game.GetStatic("StandIn.Engine", "QuitRequested"));
            }
        }

        [Fact]
        public void TestAccountLoginGoesThroughTheLoadingSceneToTheLobby()
        {
            using (GameSession game = new GameSession())
            {
                game.Do("click Btn_1");
                game.WaitForScene("UIScene");
                Assert.Contains("login January", game.All);
                Assert.Equal("January", (string)game.GetStatic("GlobalData", "mainPlayerName"));
            }
        }

        [Fact]
        public void FirstGuestLoginGoesToTheTutorialAndAKnownGuestToTheLobby()
        {
            using (GameSession game = new GameSession())
            {
                // Btn_other logs in as a guest; a device that has no account yet is sent to the
                // tutorial.
                game.Do("click Btn_other");
                game.WaitForScene("GameScene");
                Assert.Equal("Guide", game.GetStatic("GlobalData", "gameModeType").ToString());
            }
            using (GameSession game = new GameSession())
            {
                // In a new session the guest account is created first under this device's id, with
                // LoginCount 3 and SpecialData "0,0", so the same button now leads to the lobby.
                string device = (string)game.GetStatic("UnityEngine.SystemInfo", "deviceUniqueIdentifier");
                dynamic account = Server(game).CreateAccount(device, device);
                account.LoginCount = 3;
                account.SpecialData = "0,0";
                game.Do("click Btn_other");
                game.WaitForScene("UIScene");
            }
        }

        [Fact]
        public void ChannelLoginGoesThroughTheSdkStandIn()
        {
            using (GameSession game = new GameSession())
            {
                game.Do("click Btn_qudao");
                game.WaitForScene("GameScene");
                Assert.Contains("KBEngine::login: su", game.All);
                Assert.Equal("Qudao", game.GetStatic("GlobalData", "loadMode").ToString());
            }
        }

        [Fact]
        public void RefusedLoginShowsItsOwnErrorText()
        {
            using (GameSession game = new GameSession())
            {
                // With Frozen set, the server refuses January's login; the state text shows the
                // frozen message and the scene stays LoginScene.
                Server(game).Find("January").Frozen = true;
                game.Do("click Btn_1");
                game.Do("wait 0.5");
                Assert.Contains("UILogin/stateText: 账号被冻结。", game.Show());
                Assert.Equal("LoginScene", game.Scene);
            }
        }

        [Fact]
        public void LoginWithNoAnswerTimesOut()
        {
            using (GameSession game = new GameSession())
            {
                // With the server unreachable, the status still reads logging in after 3 seconds
                // and switches to the timeout text by 6.
                Server(game).Reachable = false;
                game.Do("click Btn_other");
                game.Do("wait 3");
                Assert.Contains("UILogin/stateText: 正在登录中……", game.Show());
                game.Do("wait 3");
                Assert.Contains("UILogin/stateText: 登录超时，请重新登录...", game.Show());
            }
        }

        [Fact]
        public void BackQuitsFromTheLoginScreen()
        {
            using (GameSession game = new GameSession())
            {
                game.Do("key Escape");
                Assert.True((bool)game.GetStatic("StandIn.Engine", "QuitRequested"));
            }
        }
    }
}
