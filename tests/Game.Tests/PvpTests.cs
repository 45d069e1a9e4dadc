/*
 * Drives PVP play end to end through a GameSession: each test logs in from the lobby with a login
 * button, types host commands (click, wait, show, server ...), and checks the printed screen text,
 * the server's room record and the game's singletons read through dynamic. The Pvp helpers poll in
 * small steps of game time, so a wait advances the program's clock, not the test's. The scenarios
 * follow the game's order: lobby, room or arena, ToRace, Started, then Results. Each session is
 * disposed at the end of its test, so no state carries into the next.
 */
using System;
using System.Collections.Generic;
using Xunit;
using static Game.Tests.GameSession;

namespace Game.Tests
{
    /// <summary>Driving the PVP rooms: the lobby, the room's server record, waiting for a scene or a state.</summary>
    static class Pvp
    {

        /// <summary>Lets game time pass until done holds (checked every 0.1 s), or fails.</summary>
        public static void Until(GameSession game, Func<bool> done, float seconds, string what)
        {
            // done is checked before each step, so a condition that already holds costs no wait;
            // with seconds 10 the loop makes about 100 waits of 0.1 s before giving up.
            for (float t = 0; t < seconds && !done(); t += 0.1f) game.Do("wait 0.1");
            // done is checked once more so that the state after the last wait counts; what names
            // the awaited thing in the failure message.
            Assert.True(done(), what);
        }


        /// <summary>The server's room of that account (null when none).</summary>
        public static dynamic RoomOf(GameSession game, long dbid) { return Server(game).FindRoom(dbid); }

        /// <summary>
        /// The RoomControl singleton's state enum is compared by name, so tests use strings such as
        /// "completeMatch", "countDown" and "empty".
        /// </summary>
        public static string RoomState(GameSession game) { return ((dynamic)game.GetStatic("RoomControl", "instance")).RoomState.ToString(); }

        /// <summary>An arena card of the open option panel, in the panel's order (recommended, then open by entry type, then closed).</summary>
        public static void EnterCard(GameSession game, int index)
        {
            ((dynamic)game.GetStatic("PVPOptionMgr", "instance")).optionList[index].enterBtn.SimulateClick();
            // Clicking through optionList picks a card by its position in the panel, which "click
            // enterBtn" cannot do; the short wait lets the click take effect before the caller
            // reads anything.
            game.Do("wait 0.1");
        }

        /// <summary>The invitation of that seeded account reaches the logged-in player, who accepts it on its request bar.</summary>
        public static void AcceptInvitation(GameSession game, string from, string to)
        {
            // The test requires InviteFrom to return true; the 0.2 s wait lets the request bar
            // appear before its accept button is clicked by its clone path, and the 0.5 s wait
            // lets the room screen open.
            Assert.True((bool)game.CallStatic("StandIn.Server.GameServer", "InviteFrom", from, to));
            game.Do("wait 0.2");
            game.Do("click ReqHint(Clone)/acceptBtn");
            game.Do("wait 0.5");
        }

        /// <summary>Follows the match into the race: the scenes loaded after the lobby, the last being GameScene.</summary>
        public static List<string> ToRace(GameSession game, float seconds = 20f)
        {
            // Steps of 0.02 s are short enough to catch a loading scene that stays only briefly.
            List<string> scenes = new List<string>();
            for (float t = 0; t < seconds && game.Scene != "GameScene"; t += 0.02f)
            {
                game.Do("wait 0.02");
                // UIScene is skipped and repeats are collapsed, so UIScene, PVPLoadingScene
                // several times, then GameScene gives ["PVPLoadingScene", "GameScene"]; if
                // GameScene is already loaded, the list comes back empty.
                if (game.Scene != "UIScene" && (scenes.Count == 0 || scenes[scenes.Count - 1] != game.Scene)) scenes.Add(game.Scene);
            }
            Assert.Equal("GameScene", game.Scene);
            return scenes;
        }

        /// <summary>Waits out the race's 3-2-1 until the racers run.</summary>
        public static void Started(GameSession game)
        {
            // Started waits first for the countdown sign to show, then for the main racer's state
            // to be RunState, then one more second so that the racers have moved.
            dynamic manager = game.GetStatic("GameManager", "intance");
            Until(game, () => (bool)manager.sign.activeSelf, 10f, "the countdown");
            Until(game, () => Race.State(game) == "RunState", 5f, "the start");
            game.Do("wait 1");
        }

        public static dynamic EndStat(GameSession game) { return game.GetStatic("PVPEndStat", "instance"); }

        /// <summary>Runs the race until the results show (the main player may not finish: then they come 10 s after the first).</summary>
        public static string Results(GameSession game)
        {
            // Up to 200 s of game time is allowed because the results may come only 10 s after the
            // first racer finishes; 4 more seconds pass before the screen is read.
            Until(game, () => (bool)EndStat(game).isShow, 200f, "the results");
            game.Do("wait 4");
            return game.Show();
        }

        /// <summary>
        /// Matches CharacterAttribute.playerName exactly and returns the first such racer; throws
        /// ArgumentException when no racer has that name.
        /// </summary>
        public static dynamic RacerNamed(GameSession game, string name)
        {
            foreach (dynamic t in Race.Racers(game))
                if ((string)t.GetComponent(game.Type("CharacterAttribute")).playerName == name) return t;
            throw new ArgumentException("no racer " + name);
        }
    }

    /// <summary>
    /// The tests fall into two groups: whole jobs played from the login, and the rules they rest on
    /// (fees, cancelling, refusing, ladder results).
    /// </summary>
    public class PvpTests
    {
        // ---- the jobs, from the start ----------------------------------------------------------------------

        [Fact]
        public void FriendRoomInvitesKicksStartsAndCancelsMatchingThenAnInvitationIsAccepted()
        {
            // Btn_1 logs in as January, whose server room is looked up by dbid 10001.
            using (GameSession game = Lobby("Btn_1"))
            {
                game.Do("click NormalModeBtn");
                game.Do("wait 1");
                string room = game.Show();
                Assert.Contains("SceneNameText: 好友战", room);
                Assert.Contains("Player_0/playerNameText: January", room);

                // 小明 is an online friend who accepts an invitation after 2 s (accounts.json). A second press of
                // invite-all picks nobody again.
                game.Do("click inviteFriendBtn");
                // Two presses of invite-all select everyone and then nobody, so the send that
                // follows reports that no friend was invited.
                game.Do("click inviteAllBtn");
                game.Do("click inviteAllBtn");
                game.Do("click inviteSendBtn");
                Assert.Contains("尚未邀请任何好友！", game.Show());
                game.Do("click inviteAllBtn");
                game.Do("click inviteSendBtn");
                // Three seconds covers the 2 s the friend takes to accept.
                game.Do("wait 3");
                Assert.Contains("Player_1/playerNameText: 小明", game.Show());
                game.Do("click kickFriendBtn");
                Assert.DoesNotContain("Player_1/playerNameText", game.Show());
                // After the kick the server's room must also be back to one member, not just the
                // screen.
                Assert.Equal(1, (int)Pvp.RoomOf(game, 10001).Members.Count);

                game.Do("click matchPlayerBtn");
                room = game.Show();
                Assert.Contains("SceneNameText: 正在匹配玩家……", room);
                Assert.Contains("countDownText: 预计匹配时间：10秒", room);
                // Matching shows on the screen and in the server's room state; cancelling must
                // return both to the lobby.
                Assert.Equal("Matching", Pvp.RoomOf(game, 10001).State.ToString());
                game.Do("click cancelMatchBtn");
                game.Do("wait 2");
                Assert.Contains("SceneNameText: 好友战", game.Show());
                Assert.Equal("Lobby", Pvp.RoomOf(game, 10001).State.ToString());

                game.Do("click BackBtn");
                // Leaving with BackBtn removes the server's room for this account before the
                // invitation is accepted.
                Assert.Null(Pvp.RoomOf(game, 10001));
                Pvp.AcceptInvitation(game, "dawei", "January");
                room = game.Show();
                Assert.Contains("Player_0/playerNameText: 大伟", room);
                Assert.Contains("Player_1/playerNameText: January", room);
                // After accepting, the inviter (dbid 20004) is master, and the master's match
                // button is inactive for January.
                Assert.Equal(20004L, (long)Pvp.RoomOf(game, 10001).MasterDbid);
                // Only the master starts the match.
                Assert.Contains("no active object", game.Do("click matchPlayerBtn"));
                game.AssertNoExceptions();
            }
        }

        [Fact]
        public void AnInvitedPlayerIsPutOutThenTheNextRoomIsDisbanded()
        {
            using (GameSession game = Lobby("Btn_1"))
            {
                // UISceneManager's currentSence tells which screen is open: "main" after being put
                // out, "pvpRoom" inside a room.
                dynamic screens = game.GetStatic("UISceneManager", "Instance");
                Pvp.AcceptInvitation(game, "xiaoming", "January");
                Assert.Contains("Player_1/playerNameText: January", game.Show());
                // The server command makes the room's master put January out; the client must then
                // show the hint and drop the room.
                game.Do("server putout xiaoming January");
                game.Do("wait 1");
                Assert.Contains("MsgHint(Clone)/MsgText: 您被房主踢出房间", game.Show());
                Assert.Null(Pvp.RoomOf(game, 10001));
                Assert.Equal("main", (string)screens.currentSence.ToString());

                Pvp.AcceptInvitation(game, "xiaoming", "January");
                Assert.Equal("pvpRoom", (string)screens.currentSence.ToString());
                // When the master leaves, the room is disbanded for the remaining member.
                game.Do("server leave xiaoming");
                game.Do("wait 1");
                Assert.Contains("MsgHint(Clone)/MsgText: 房间已被解散", game.Show());
                Assert.Null(Pvp.RoomOf(game, 10001));
                game.AssertNoExceptions();
            }
        }

        [Fact]
        public void ArenaModeTakesItsFeeMatchesLoadsThroughPVPLoadingAndStartsWithTheMastersRobots()
        {
            // Btn_6 logs in as June, dbid 10006; the casual arena's 2 energy is taken on entry, so
            // 30 shows as 28/60.
            using (GameSession game = Lobby("Btn_6"))
            {
                game.Do("click LadderModeBtn");
                game.Do("wait 2");
                game.Do("click enterBtn");
                string room = game.Show();
                Assert.Contains("ManualText: 28/60", room);
                Assert.Contains("gameNameText: 休闲赛", room);
                Assert.Contains("SceneNameText: 正在匹配玩家……", room);

                // The match completes before any scene changes; the room then lists June first and
                // a fourth player.
                Pvp.Until(game, () => Pvp.RoomState(game) == "completeMatch", 10f, "the match");
                room = game.Show();
                Assert.Contains("Player_0/playerNameText: June", room);
                Assert.Contains("Player_3/playerNameText", room);
                Assert.Equal(new[] { "PVPLoadingScene", "GameScene" }, Pvp.ToRace(game));

                // The master places its robots 0.1 s apart.
                Pvp.Until(game, () => Race.Racers(game).Count == 4, 2f, "four racers");
                List<dynamic> racers = Race.Racers(game);
                int robots = 0;
                foreach (dynamic t in racers)
                    if ((long)t.GetComponent(game.Type("CharacterAttribute")).dbid < 0)
                    {
                        robots++;
                        Assert.NotNull(t.GetComponent(game.Type("AIInteractiveType")));
                    }
                Assert.Equal(3, robots);
                float[] start = new float[4];
                // Starting x positions are recorded before the countdown so that each racer can be
                // shown to have moved more than 2 units after the start.
                for (int i = 0; i < 4; i++) start[i] = (float)racers[i].position.x;
                Pvp.Started(game);
                Assert.Equal("Racing", Pvp.RoomOf(game, 10006).State.ToString());
                for (int i = 0; i < 4; i++) Assert.True((float)racers[i].position.x > start[i] + 2f);
            }
        }

        [Fact]
        public void OnlineRaceRelaysJumpsSkillsAndPetsThenTheResultsOfferFriendsAndGoBack()
        {
            using (GameSession game = Lobby("Btn_6"))
            {
                // 小明 owns the room and starts matching 6 s after someone joins; June, the only client, drives the robots.
                Pvp.AcceptInvitation(game, "xiaoming", "June");
                Pvp.ToRace(game);
                Pvp.Started(game);

                dynamic friend = Pvp.RacerNamed(game, "小明");
                float ground = (float)friend.position.y;
                // A race event relayed from the friend's account must lift that racer by more than
                // 0.3 within 0.2 s.
                Assert.True((bool)game.CallStatic("StandIn.Server.GameServer", "RaceEventFrom", "xiaoming", 1, "1"));
                game.Do("wait 0.2");
                Assert.True((float)friend.position.y > ground + 0.3f);

                ground = (float)Race.Main(game).position.y;
                // The main racer's own jump shows with no wait at all.
                game.Do("click JumpBtn");
                Assert.True((float)Race.Main(game).position.y > ground);

                // A skill and the pet fire when the server's echo of the request comes back.
                Pvp.Until(game, () => (bool)Race.Input(game).skillReleaseEnable, 30f, "a prop box's skill");
                game.Do("click skillBtn");
                Assert.False((bool)Race.Input(game).skillSprite.gameObject.activeSelf);
                // Both slots tapped in one frame: each echo fires its own slot.
                dynamic input = Race.Input(game);
                Pvp.Until(game, () => (bool)input.skillReleaseEnable && (bool)input._SkillReleaseEnable, 60f, "two skills");
                // No wait between the two clicks, so both requests go out in the same frame.
                input.skillBtn.SimulateClick();
                input._SkillBtn.SimulateClick();
                game.Do("wait 0.5");
                Assert.False((bool)input.skillSprite.gameObject.activeSelf);
                Assert.False((bool)input._SkillSprite.gameObject.activeSelf);
                dynamic energy = game.GetStatic("UIPetEnergyProgress", "instance");
                // A knocked-out racer cannot ride: wait until June is up again with the pet's stars full.
                Pvp.Until(game, () => (bool)energy.petBtn.enabled && Race.State(game) != "DeathState", 60f, "the pet's stars");
                game.Do("click PetBtn");
                // Once the pet's button is enabled and the racer is not in DeathState, riding
                // makes the racer a mount rider.
                Assert.True((bool)Race.Racer(game, Race.Main(game)).isMount);

                string results = Pvp.Results(game);
                foreach (string name in new[] { "June", "小明" }) Assert.Contains("PVPPlayerResultBar(Clone)/nameText: " + name, results);
                Assert.Contains("expText: +", results);
                // The friend request is checked in the program's whole log, where the server
                // prints it, not on the screen.
                game.Do("click addAllFriend");
                Assert.Contains("June (dbid 10006) applies to be a friend of xiaoming", game.All);
                game.Do("click confirmBtn");
                game.WaitForScene("UIScene");
                // Confirming the results returns to the lobby and the server drops June's room.
                Assert.Null(Pvp.RoomOf(game, 10006));
                game.AssertNoExceptions();
            }
        }
    
        // ---- the rules they rest on ------------------------------------------------------------------------

        [Theory]
        [InlineData(0, 28, 99999, 5000)]  // 休闲赛: 2 energy, taken by the server on entry
        [InlineData(1, 30, 99499, 5000)]  // 金币赛: 500 coins, taken by the client once matched
        [InlineData(2, 30, 99999, 4980)]  // 钻石赛: 20 diamonds, likewise
        public void AnArenaGameTakesItsEntryFeeInItsCurrency(int card, int energy, int coins, int diamonds)
        {
            using (GameSession game = Lobby("Btn_6"))
            {
                game.Do("click LadderModeBtn");
                game.Do("wait 2");
                // Worked example: card 1 leaves energy at 30 and coins at 99999 - 500 = 99499;
                // card 0 takes 2 energy, 30 to 28.
                Pvp.EnterCard(game, card);
                Pvp.Until(game, () => Pvp.RoomState(game) == "countDown", 10f, "the match");
                string top = game.Show();
                Assert.Contains("ManualText: " + energy + "/60", top);
                Assert.Contains("CoinValueText: " + coins, top);
                Assert.Contains("DiamondValueText: " + diamonds, top);
                dynamic june = Server(game).Find("June");
                // The server's account must match the top bar: energy, gold and diamond read as
                // ints.
                Assert.Equal(new[] { energy, coins, diamonds }, new[] { (int)june.Int("energy"), (int)june.Int("gold"), (int)june.Int("diamond") });
            }
        }

        [Theory]
        [InlineData(0, " 体力不足！")]
        [InlineData(1, " 金币不足！")]
        [InlineData(2, " 钻石不足！")]
        public void WithoutTheFeeTheArenaPromptsAndQueuesNobody(int card, string prompt)
        {
            // April has no energy, coins or diamonds.
            using (GameSession game = Lobby("Btn_4"))
            {
                game.Do("click LadderModeBtn");
                game.Do("wait 2");
                Pvp.EnterCard(game, card);
                game.Do("wait 1");
                // The prompts start with a space because the info text prints them that way.
                Assert.Contains("windows_fail/InfoText: " + prompt, game.Show());
                Assert.Null(Pvp.RoomOf(game, 10004));
                // Without the fee no server room is made and the client's room state stays
                // "empty".
                Assert.Equal("empty", Pvp.RoomState(game));
                game.AssertNoExceptions();
            }
        }

        [Fact]
        public void CancellingTheArenaQueueGoesBackAndNoMatchFollows()
        {
            using (GameSession game = Lobby("Btn_6"))
            {
                game.Do("click LadderModeBtn");
                game.Do("wait 2");
                game.Do("click enterBtn");
                Assert.NotNull(Pvp.RoomOf(game, 10006));
                game.Do("click cancelMatchBtn");
                game.Do("wait 2");
                Assert.Null(Pvp.RoomOf(game, 10006));
                Assert.Equal("empty", Pvp.RoomState(game));
                // Eight more seconds show that no match arrives after the cancel: the scene stays
                // UIScene and the state stays "empty".
                game.Do("wait 8");
                Assert.Equal("UIScene", game.Scene);
                Assert.Equal("empty", Pvp.RoomState(game));
                game.AssertNoExceptions();
            }
        }

        [Theory]
        [InlineData("Btn_1", "January (dbid 10001)", true)]
        [InlineData("Btn_4", "April (dbid 10004)", false)]  // refusing costs 3 energy; April has none
        public void RefusingAnInvitationNeedsThreeEnergy(string button, string account, bool refused)
        {
            using (GameSession game = Lobby(button))
            {
                // The account's first word, e.g. "January" from "January (dbid 10001)", names the
                // player to invite.
                Assert.True((bool)game.CallStatic("StandIn.Server.GameServer", "InviteFrom", "xiaoming", account.Split(' ')[0]));
                game.Do("wait 0.2");
                game.Do("click ReqHint(Clone)/refuseBtn");
                game.Do("wait 1");
                string screen = game.Show();
                Assert.DoesNotContain("邀请您一起游戏", screen);
                // Exactly one outcome holds: the refusal appears in the log, or the energy prompt
                // appears on the screen.
                Assert.Equal(refused, game.All.Contains(account + " refuses the invitation of 20001"));
                Assert.Equal(!refused, screen.Contains("windows_fail/InfoText:  体力不足！"));
                game.AssertNoExceptions();
            }
        }

        [Fact]
        public void ArenaResultsShowTheLadderChangeTheServerComputedAndTheGamesName()
        {
            using (GameSession game = Lobby("Btn_6"))
            {
                game.Do("click LadderModeBtn");
                game.Do("wait 2");
                game.Do("click enterBtn");
                Pvp.ToRace(game);
                string results = Pvp.Results(game);
                // The server's results: "<dbid>,...;<reward>;..." in rank order, an arena reward ending "&<before>,<change>".
                string line = game.All.Substring(game.All.IndexOf(": results ") + 10);
                // The log line after ": results " (10 characters) is split on ';': parts[0] lists
                // dbids in rank order and parts[place + 1] is that rank's reward; e.g.
                // "10006,-1;r&1000,15;..." gives place 0, before 1000, change 15.
                string[] parts = line.Substring(0, line.IndexOf('\n')).Trim().Split(';');
                int place = Array.IndexOf(parts[0].Split(','), "10006");
                string[] credit = parts[place + 1].Split('&')[1].Split(',');
                int before = int.Parse(credit[0]), change = int.Parse(credit[1]);
                Assert.Contains("Title/GameName: 休闲赛", results);
                // With before 1000 and change 15 the text is "1015(+15)" and AddGrade shows "+15";
                // a change of -8 gives "992(-8)" and no AddGrade line.
                Assert.Contains("pvpCreditText: " + (before + change) + "(" + (change > 0 ? "+" : "") + change + ")", results);
                Assert.Equal(change > 0, results.Contains("Title/AddGrade: +" + change));
                game.Do("click confirmBtn");
                game.WaitForScene("UIScene");
                // The lobby's credit shows the new total after returning.
                Assert.Contains("PvpCredit/pvpCreditText: " + (before + change), game.Show());
            }
        }
    }
}
