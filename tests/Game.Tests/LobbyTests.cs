/*
 * Tests the lobby scene from start to finish. Each test builds its own GameSession, usually
 * through GameSession.Lobby or NewPlayer, so it begins logged in and settled in UIScene. The test
 * then types commands, changes the server's accounts through dynamic calls, and checks three
 * things: the printed screen, static fields of the loaded game and the server's saved data. Each
 * session loads its own copy of the program and is disposed by its using block, so no test sees
 * another's static state or data folder. Game time only moves on "wait" commands, so steps that
 * need a transition, a server reply or a timer are followed by a wait.
 */
using System.Collections.Generic;
using Xunit;
using static Game.Tests.GameSession;

namespace Game.Tests
{
    public class LobbyTests
    {

        /// <summary>
        /// dynamic binds currentSence by name at run time, so a wrong member name only fails when
        /// the test runs, not when it compiles.
        /// </summary>
        static string CurrentScreen(GameSession game)
        {
            dynamic manager = game.GetStatic("UISceneManager", "Instance");
            return manager.currentSence.ToString();
        }


        /// <summary>Logs in as July, a new player of the server's seed who has finished the tutorial and has not
        /// picked a nickname yet.</summary>
        static GameSession NewPlayer(out dynamic account)
        {
            GameSession game = new GameSession();
            // The account object is taken before login so the test can later read its saved name
            // straight off the server; the checks below show it changes in place when the game
            // renames the player.
            account = Server(game).Find("July");
            // Btn_7 logs in as July; the helper then waits for UIScene and one more second, as
            // Lobby does, so the naming screen is ready.
            game.Do("click Btn_7");
            game.WaitForScene("UIScene");
            game.Do("wait 1");
            return game;
        }

        [Fact]
        public void NewPlayerPicksANickname()
        {
            dynamic account;
            using (GameSession game = NewPlayer(out account))
            {
                // type fills the input field; a name with a leading underscore is refused with a
                // hint, and the server still holds the old name.
                game.Do("type NameInput _ab");
                game.Do("click ConfirmBtn");
                Assert.Contains("不得以下划线开着或结尾!", game.Show());
                Assert.NotEqual("_ab", (string)account.Properties["name"]);
                // A valid name is accepted; the one-second wait lets the server's reply come back
                // and update both the account and the top bar.
                game.Do("type NameInput 小明");
                game.Do("click ConfirmBtn");
                game.Do("wait 1");
                Assert.Equal("小明", (string)account.Properties["name"]);
                Assert.Contains("UpBar/Head/PlayerNameText: 小明", game.Show());
                game.AssertNoExceptions();
            }
        }

        [Fact]
        public void ScreensSwitchAndGoBack()
        {
            using (GameSession game = Lobby())
            {
                // Each screen change gets a one-second wait so the transition ends before the
                // screen text or the current screen is read.
                game.Do("click SettingBtn");
                game.Do("wait 1");
                Assert.Contains("UpBar/SceneNameText: 设置", game.Show());
                Assert.Equal("setting", CurrentScreen(game));
                game.Do("click BackBtn");
                game.Do("wait 1");
                // On the main screen the top bar has no scene title line at all, so its absence
                // shows the way back worked.
                Assert.DoesNotContain("SceneNameText", game.Show());
                game.Do("click RankBtn");
                game.Do("wait 1");
                Assert.Contains("UpBar/SceneNameText: 排行榜", game.Show());
                // Escape on an inner screen acts like BackBtn and returns to main.
                game.Do("key Escape");
                game.Do("wait 1");
                Assert.Equal("main", CurrentScreen(game));
                // Escape closes the top overlay first, then asks before quitting, and quits on a second press.
                game.Do("click FriendBtn");
                game.Do("wait 1");
                // The friend panel is read through its static instance; here it is an overlay on
                // the main screen rather than a screen of its own.
                Assert.True((bool)((dynamic)game.GetStatic("FriendPanelControl", "instance")).isOpen);
                game.Do("key Escape");
                // No wait is needed here: the overlay is already closed when the key command
                // returns.
                Assert.False((bool)((dynamic)game.GetStatic("FriendPanelControl", "instance")).isOpen);
                game.Do("key Escape");
                Assert.Contains("ExitHint(Clone)/text: 再按一次退出游戏", game.Show());
                // The first Escape on the bare main screen only shows the hint; QuitRequested
                // stays false until the second press.
                Assert.False((bool)game.GetStatic("StandIn.Engine", "QuitRequested"));
                game.Do("key Escape");
                Assert.True((bool)game.GetStatic("StandIn.Engine", "QuitRequested"));
                game.AssertNoExceptions();
            }
        }

        [Fact]
        public void TopBarShowsThePlayerAndFollowsTheServer()
        {
            using (GameSession game = Lobby())
            {
                // These values are January's seeded account: level 12, 15800 coins, 260 diamonds
                // and 30 of 60 stamina.
                string bar = game.Show();
                Assert.Contains("UpBar/Head/PlayerNameText: January", bar);
                Assert.Contains("UpBar/Head/PlayerLevelText: 12", bar);
                Assert.Contains("UpBar/currencyBar/CoinValueText: 15800", bar);
                Assert.Contains("UpBar/currencyBar/DiamondValueText: 260", bar);
                Assert.Contains("UpBar/currencyBar/Manual/ManualText: 30/60", bar);
                dynamic server = Server(game);
                dynamic january = server.Find("January");
                // SetProperty changes the account on the server side only; after the one-second
                // wait the client must have redrawn the bar with no click from the player.
                server.SetProperty(january, "gold", 16000);
                server.SetProperty(january, "diamond", 300);
                server.SetProperty(january, "energy", 35);
                game.Do("wait 1");
                bar = game.Show();
                Assert.Contains("UpBar/currencyBar/CoinValueText: 16000", bar);
                Assert.Contains("UpBar/currencyBar/DiamondValueText: 300", bar);
                // The cap of 60 stays fixed while the current stamina follows the server.
                Assert.Contains("UpBar/currencyBar/Manual/ManualText: 35/60", bar);
                game.AssertNoExceptions();
            }
        }

        [Fact]
        public void AnotherPlayersCardOpensFromTheRanksAndSendsAFriendRequest()
        {
            using (GameSession game = Lobby())
            {
                game.Do("click RankBtn");
                game.Do("wait 1");
                // RankBar_1 is the second row of the player ladder, which holds March.
                game.Do("click playerLadder/Scroll/Content/RankBar_1/infoBtn");
                game.Do("wait 1");
                string card = game.Show();
                Assert.Contains("ShowPlayerInfo/InfoPanel/accountNameText: March", card);
                Assert.True((bool)((dynamic)game.GetStatic("ShowPlayerInfoMgr", "instance")).isOpen);
                game.Do("click addFriendBtn");
                game.Do("wait 0.5");
                Assert.Contains("已发送加好友消息！", game.Show());
                // The request is stored on the server in March's pending applications, keyed by
                // the sender's id.
                Assert.Contains(10001L, (IEnumerable<long>)Server(game).Find("March").FriendApplications);
                game.Do("click closeBtn");
                game.Do("wait 0.5");
                Assert.False((bool)((dynamic)game.GetStatic("ShowPlayerInfoMgr", "instance")).isOpen);
                // A second card shows its own player's character (小明's, seeded at Lv.6).
                game.Do("click playerLadder/Scroll/Content/RankBar_5/infoBtn");
                game.Do("wait 1");
                Assert.Contains("ShowPlayerInfo/mainCharacterLevelText: Lv.6", game.Show());
                game.AssertNoExceptions();
            }
        }

        [Fact]
        public void SettingsAreKeptInPlayerPrefsAndLogOutGoesBackToLogin()
        {
            using (GameSession game = Lobby())
            {
                // The music AudioSource is taken before settings open, so its volume can be read
                // after each control changes it.
                dynamic music = ((dynamic)game.GetStatic("UISceneManager", "Instance")).audioSource;
                game.Do("click SettingBtn");
                // Moving the slider to 0.3 changes the volume at once, with no wait.
                game.Do("type MusicSlider 0.3");
                Assert.Equal(0.3f, (float)music.volume, 3);
                // The check button mutes to 0, and a second press brings back the slider's 0.3, so
                // the slider value has to survive while muted.
                game.Do("click MusicCheckBtn");
                Assert.Equal(0f, (float)music.volume, 3);
                game.Do("click MusicCheckBtn");
                game.Do("wait 1");
                Assert.Equal(0.3f, (float)music.volume, 3);
                // Sound off, quality one step left and push messages off; each is checked in
                // PlayerPrefs only after the logout has changed the scene.
                game.Do("click SoundCheckBtn");
                game.Do("click QualityLeftBtn");
                game.Do("click PushMsgBtn");
                game.Do("click LogOutBtn");
                game.WaitForScene("LoginScene");
                // Booleans are stored as the strings "True" or "False", and the empty default
                // means a missing key fails the check instead of passing it.
                Assert.Equal("False", (string)game.CallStatic("UnityEngine.PlayerPrefs", "GetString", "SoundSetting", ""));
                Assert.Equal("True", (string)game.CallStatic("UnityEngine.PlayerPrefs", "GetString", "MusicSetting", ""));
                Assert.Equal(0.3f, (float)game.CallStatic("UnityEngine.PlayerPrefs", "GetFloat", "MusicVolume", 0f), 3);
                Assert.Equal(2, (int)game.CallStatic("UnityEngine.PlayerPrefs", "GetInt", "ImgQuality", 0));
                Assert.Equal("False", (string)game.CallStatic("UnityEngine.PlayerPrefs", "GetString", "PushMsgSetting", ""));
                // The logout request is printed in the run's log.
                Assert.Contains("logout", game.All);
                // The closed connection does not start a reconnect: the player stays out, and can log in as another.
                game.Do("wait 3");
                Assert.Equal("LoginScene", game.Scene);
                // A second login in the same session, as February, must reach the lobby with his
                // own name.
                game.Do("click Btn_2");
                game.WaitForScene("UIScene");
                Assert.Contains("UpBar/Head/PlayerNameText: February", game.Show());
                // A third login after a second logout plays as its own account, not through the last one's entity.
                game.Do("click SettingBtn");
                game.Do("click LogOutBtn");
                game.WaitForScene("LoginScene");
                game.Do("wait 1");
                game.Do("click Btn_3");
                game.WaitForScene("UIScene");
                game.Do("wait 1");
                Assert.Contains("UpBar/Head/PlayerNameText: March", game.Show());
                // No [error] line may appear over the whole run, which covers all three logins.
                Assert.DoesNotContain("[error]", game.All);
                game.AssertNoExceptions();
            }
        }

        [Fact]
        public void SettingsReplayTheTutorial()
        {
            using (GameSession game = Lobby())
            {
                game.Do("click SettingBtn");
                // Replaying the tutorial leaves the lobby for GameScene in Guide mode.
                game.Do("click TutorialBtn");
                game.WaitForScene("GameScene");
                Assert.Equal("Guide", game.GetStatic("GlobalData", "gameModeType").ToString());
            }
        }

        [Fact]
        public void DeletingLocalDataResetsTheSaveOnTheServer()
        {
            using (GameSession game = Lobby())
            {
                dynamic january = Server(game).Find("January");
                // Characters[2] is overwritten on the server with a marker, so a reset can be
                // seen: afterwards it must hold a saved character at level 1.
                january.Characters[2] = "levelled up elsewhere";
                game.Do("click SettingBtn");
                game.Do("click DeleteDataBtn");
                // Half a second is enough for the reset to reach the server.
                game.Do("wait 0.5");
                Assert.Contains("\"level\":1,", (string)january.Characters[2]);
                game.AssertNoExceptions();
            }
        }

        [Fact]
        public void ToastsComeAndGo()
        {
            using (GameSession game = Lobby())
            {
                game.Do("click SettingBtn");
                game.Do("click HelpBtn");
                Assert.Contains("UIHint(Clone): 策划正在思考怎么给你们提供帮助 !", game.Show());
                // After three seconds of game time the hint has gone from the screen.
                game.Do("wait 3");
                Assert.DoesNotContain("策划正在思考", game.Show());
            }
        }

        [Fact]
        public void FriendRequestBarIsAnsweredOnTheServer()
        {
            using (GameSession game = Lobby())
            {
                // lily asks January to be her friend while he is in the lobby.
                dynamic january = Server(game).Find("January");
                // FriendRequestFrom returns true once the request is sent; the bar then shows the
                // sender's nickname in colour.
                Assert.True((bool)game.CallStatic("StandIn.Server.GameServer", "FriendRequestFrom", "lily", "January"));
                game.Do("wait 0.5");
                Assert.Contains("ReqHint(Clone)/msgText: <color=#FF6347>莉莉</color> 请求添加好友", game.Show());
                game.Do("click ReqHint(Clone)/acceptBtn");
                game.Do("wait 1");
                Assert.DoesNotContain("莉莉</color> 请求添加好友", game.Show());
                // The acceptance is checked on the server through January's friend link, then in
                // the friends list on screen.
                Assert.NotNull(january.FriendLinkTo(20002L));
                Assert.Contains("FriendBar(Clone)/nameText: 莉莉", game.Show());
                game.AssertNoExceptions();
            }
        }

        [Fact]
        public void GameInviteBarCanBeRefused()
        {
            using (GameSession game = Lobby())
            {
                // CallClient calls a client method by name as a server message would.
                // onFriendInvite receives the arguments as given: a dictionary with the inviter's
                // name and dbid, then 0.
                game.CallStatic("StandIn.Server.GameServer", "CallClient", "January", "onFriendInvite",
                    new object[] { new Dictionary<string, object> { { "name", "小明" }, { "dbid", 20001L } }, 0 });
                game.Do("wait 0.5");
                Assert.Contains("ReqHint(Clone)/msgText: <color=#FF6347>小明</color> 邀请您一起游戏", game.Show());
                game.Do("click ReqHint(Clone)/refuseBtn");
                game.Do("wait 1");
                Assert.DoesNotContain("邀请您一起游戏", game.Show());
                game.AssertNoExceptions();
            }
        }

        [Fact]
        public void RedDotsFollowUnreadMailAndANewMailIsAnnounced()
        {
            using (GameSession game = Lobby())
            {
                // A red dot counts as shown when its localScale.x is 1; right after login, both
                // the mail and the friend dots are up for January's account.
                dynamic dot = game.CallStatic("UnityEngine.GameObject", "Find", "UIRoot/mainScreen/Scene/MenuBtns/MailBtn/NewHint");
                Assert.Equal(1f, (float)dot.transform.localScale.x, 3);
                dynamic friendDot = game.CallStatic("UnityEngine.GameObject", "Find", "UIRoot/mainScreen/Scene/MenuBtns/FriendBtn/NewHint");
                Assert.Equal(1f, (float)friendDot.transform.localScale.x, 3);
                dynamic server = Server(game);
                // A mail added while the player is in the lobby is announced with a hint within
                // half a second.
                server.AddMail(server.Find("January"), 0, "系统", "补偿", "维护补偿", "", 7);
                game.Do("wait 0.5");
                Assert.Contains("您有新的邮件!", game.Show());
                game.AssertNoExceptions();
            }
        }

        [Fact]
        public void SystemNoticeRollsAcrossTheTop()
        {
            using (GameSession game = Lobby())
            {
                game.CallStatic("StandIn.Server.GameServer", "Announce", "服务器将于今晚十点维护");
                game.Do("wait 0.5");
                Assert.Contains("RollingBar(Clone)/text: 服务器将于今晚十点维护", game.Show());
                // After 30 seconds the notice has rolled off and is gone from the screen.
                game.Do("wait 30");
                Assert.DoesNotContain("服务器将于今晚十点维护", game.Show());
                game.AssertNoExceptions();
            }
        }

        [Fact]
        public void KickedPlayerGoesBackToLogin()
        {
            using (GameSession game = Lobby())
            {
                // The reason is passed as a ushort because MethodInfo.Invoke does not convert an
                // int to the parameter's type. Kick returns true for an account that is online.
                Assert.True((bool)game.CallStatic("StandIn.Server.GameServer", "Kick", "January", (ushort)5));
                game.WaitForScene("LoginScene", 2f);
                // The close that follows the kick starts no reconnect: the player stays out.
                game.Do("wait 5");
                Assert.Equal("LoginScene", game.Scene);
                // A reconnect attempt would print relogin; its absence from all output shows that
                // none started.
                Assert.DoesNotContain("relogin", game.All);
                game.Do("click Btn_2");
                game.WaitForScene("UIScene");
                Assert.Contains("UpBar/Head/PlayerNameText: February", game.Show());
            }
        }

        [Fact]
        public void ForcedUpdateOpensTheChannelsUpdate()
        {
            using (GameSession game = Lobby())
            {
                // onUpdateVersion takes no arguments. The update request goes out through
                // AndroidJavaObject, whose recorded Calls must then include queryUpdate.
                game.CallStatic("StandIn.Server.GameServer", "CallClient", "January", "onUpdateVersion", new object[0]);
                game.Do("wait 0.5");
                dynamic calls = game.GetStatic("UnityEngine.AndroidJavaObject", "Calls");
                Assert.True((bool)calls.Contains("queryUpdate"));
                game.AssertNoExceptions();
            }
        }

        [Fact]
        public void LostConnectionShowsOfflineAndReconnectsToTheLobby()
        {
            using (GameSession game = Lobby())
            {
                // initX is read before the disconnect so that the reloaded lobby can be compared
                // with it afterwards.
                float rollingStart = (float)game.GetStatic("RollingMgr", "initX");
                game.CallStatic("StandIn.Server.GameServer", "Disconnect", "January");
                // A tenth of a second is enough for the offline panel to appear.
                game.Do("wait 0.1");
                Assert.Contains("Offline(Clone)/Panel/Text: 网络连接中断，正在重新连接……", game.Show());
                // Within six seconds the game logs in again as January and is back in UIScene,
                // without the offline panel.
                game.Do("wait 6");
                Assert.Contains("relogin January", game.All);
                Assert.Equal("UIScene", game.Scene);
                string screen = game.Show();
                Assert.DoesNotContain("Offline(Clone)", screen);
                Assert.Contains("UpBar/Head/PlayerNameText: January", screen);
                // The reloaded lobby starts the rolling notice where the first one did.
                Assert.Equal(rollingStart, (float)game.GetStatic("RollingMgr", "initX"));
                game.AssertNoExceptions();
            }
        }

        [Fact]
        public void WithNoNetworkTheGameGivesUpAfterThirtySeconds()
        {
            using (GameSession game = Lobby())
            {
                // With Down set, the reconnect attempts after the disconnect get no answer.
                game.SetStatic("StandIn.Server.Web", "Down", true);
                game.CallStatic("StandIn.Server.GameServer", "Disconnect", "January");
                game.Do("wait 29");
                Assert.Equal("UIScene", game.Scene);
                Assert.DoesNotContain("relogin", game.Since());
                // The 30-second limit falls within the next two seconds of game time and takes the
                // player back to login.
                game.WaitForScene("LoginScene", 2f);
                // FindObjectOfType is given the KBEMgr type loaded in this session's context,
                // which is the one the running game's objects use.
                dynamic kbe = game.CallStatic("UnityEngine.Object", "FindObjectOfType", game.Type("KBEMgr"));
                Assert.True((bool)kbe.SecondLoginFlag);
            }
        }

        [Theory]
        [InlineData("小明!", "中文，英文字母和数字及下划线!")]
        [InlineData("a", "只能在2-14个字符之间!")]
        [InlineData("9lives", "不得以数字开头!")]
        public void BadNicknamesAreRefusedWithTheirHint(string name, string hint)
        {
            dynamic account;
            using (GameSession game = NewPlayer(out account))
            {
                // Each bad name gets its own hint: a disallowed character, a length outside 2 to
                // 14, or a leading digit. The saved name stays July in every case.
                game.Do("type NameInput " + name);
                game.Do("click ConfirmBtn");
                Assert.Contains("UIHint(Clone): " + hint, game.Show());
                Assert.Equal("July", (string)account.Properties["name"]);
            }
        }

        [Fact]
        public void AnEmptyNicknameTakesTheSuggestedOne()
        {
            dynamic account;
            using (GameSession game = NewPlayer(out account))
            {
                // RandomNameBtn fills the field's placeholder, not its text, so confirming with an
                // empty field takes the suggestion.
                game.Do("click RandomNameBtn");
                string suggestion = (string)((dynamic)game.GetStatic("GetPlayerName", "instance")).textInput.emptyDisplayLabel.text;
                // The suggestion must really have been produced by the button before it is
                // compared with the saved name.
                Assert.NotEqual("", suggestion);
                game.Do("click ConfirmBtn");
                game.Do("wait 1");
                Assert.Equal(suggestion, (string)account.Properties["name"]);
                Assert.Contains("UpBar/Head/PlayerNameText: " + suggestion, game.Show());
            }
        }
    }
}
