/*
 * Tests the lobby's leaderboards, task screen, stamina bar and lucky draw against the server's
 * seeded accounts. Text pulls one value out of the Show output, and Coins and Diamonds read the
 * top bar through it. DailySave builds a beforeLogin hook that writes a daily-task save for today
 * before January logs in, so a test can start from chosen progress. Claims and draws are checked
 * both on screen and in the account kept by the server.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;
using static Game.Tests.GameSession;

namespace Game.Tests
{
    /// <summary>The lobby's leaderboards, daily and growth tasks, stamina and lucky draw, from the start.</summary>
    public class RankTaskTests
    {


        /// <summary>The text shown at a path ending with the given one ("" when none is shown).</summary>
        static string Text(string show, string path)
        {
            // Multiline lets ^ and $ match each printed line, and the leading .* lets the path be
            // a suffix. So "Manual/ManualText" matches "UpBar/currencyBar/Manual/ManualText:
            // 30/60" and yields "30/60"; if several lines match, the first wins.
            Match m = Regex.Match(show, "^.*" + Regex.Escape(path) + ": (.*)$", RegexOptions.Multiline);
            return m.Success ? m.Groups[1].Value : "";
        }

        /// <summary>
        /// int.Parse throws when the coin text is missing, which fails the test.
        /// </summary>
        static int Coins(GameSession game) { return int.Parse(Text(game.Show(), "UpBar/currencyBar/CoinValueText")); }

        static int Diamonds(GameSession game) { return int.Parse(Text(game.Show(), "UpBar/currencyBar/DiamondValueText")); }

        static string Screen(GameSession game) { return ((dynamic)game.GetStatic("UISceneManager", "Instance")).currentSence.ToString(); }

        /// <summary>January's daily tasks as saved on the server for today: the first task of each type drawn, with
        /// the given progress per type (the table's types: ladder, upgrades, races, characters, pets, the box).</summary>
        static Action<GameSession> DailySave(int ladder, int upgrade, int races, int role, int pet, int box)
        {
            // The hook runs before login, so the game loads this save as January's daily tasks.
            return game =>
            {
                dynamic server = Server(game);
                // The date comes from the game's own Util_zh.GetTimer and the server clock, so
                // dateTime matches the day the game checks. UnixTime goes through uint to int
                // because Invoke does not convert the argument.
                DateTime today = (DateTime)game.CallStatic("Util_zh", "GetTimer", (int)(uint)server.UnixTime);
                // dailyTaskData holds one array per task type with the progress first;
                // DailySave(0, 2, 0, 0, 0, 0) makes the second array [2,0].
                server.Find("January").Tasks[1] = "{\"dateTime\":\"" + today.ToString("yyyy-MM-dd") + "\",\"dailyTask\":[0,0,0,0,0,0],"
                    + "\"dailyTaskData\":[[" + ladder + ",0,0],[" + upgrade + ",0],[" + races + "],[" + role + ",0,0,0],[" + pet + ",0,0,0,0,0,0,0],[" + box + "]]}";
            };
        }

        // ---- leaderboards ----------------------------------------------------------------------------

        [Fact]
        public void LeaderboardsShowTheRanksMyOwnAndLastWeek()
        {
            using (GameSession game = Lobby())
            {
                game.Do("click RankBtn");
                game.Do("wait 1");
                string ranks = game.Show();
                // The seeded ladder order, in which row i shows the player of rank i + 1, as
                // RankBar_3 showing rank 4 confirms.
                string[] ladder = { "June", "March", "大伟", "August", "January", "小明", "莉莉" };
                for (int i = 0; i < ladder.Length; i++)
                    Assert.Equal(ladder[i], Text(ranks, "playerLadder/Scroll/Content/RankBar_" + i + "/nameText"));
                Assert.Equal("4", Text(ranks, "playerLadder/Scroll/Content/RankBar_3/rankText"));
                // January is fifth on the ladder now and was fifth last week.
                Assert.Equal("5", Text(ranks, "rankScreen/curRankText"));
                Assert.Equal("5", Text(ranks, "LastWeek/lastWeekRankText"));

                // Switching to the weekly board and opening last week's list changes the current
                // rank to January's weekly rank, 4.
                game.Do("click playerMainRankBtn");
                game.Do("click playerWeeklyBtn");
                game.Do("click lastWeekRankBtn");
                game.Do("wait 0.5");
                ranks = game.Show();
                Assert.Equal("4", Text(ranks, "rankScreen/curRankText"));
                Assert.Equal("小明", Text(ranks, "playerWeekly/Scroll/Content/RankBar_2/nameText"));
                Assert.Equal("大伟", Text(ranks, "lastWeekPlayerWeekly/Scroll/Content/RankBar_0/nameText"));
                Assert.Equal("January", Text(ranks, "lastWeekPlayerWeekly/Scroll/Content/RankBar_2/nameText"));
                game.Do("click lastWeekPlayerWeekly/Scroll/closeBtn");
                Assert.DoesNotContain("lastWeekPlayerWeekly", game.Show());

                // A friend accepted since then has a row of his own on the friends' ladder.
                game.Do("click BackBtn");
                game.Do("click FriendBtn");
                game.Do("click FriendApplyBtn");
                game.Do("click FriendApplyBar(Clone)/acceptBtn");
                game.Do("wait 1");
                game.Do("click BackBtn");
                game.Do("click RankBtn");
                game.Do("click friendMainRankBtn");
                game.Do("wait 1");
                Assert.Equal("汤姆", Text(game.Show(), "friendLadder/Scroll/Content/RankBar_3/nameText"));
                game.AssertNoExceptions();
            }
        }

        [Fact]
        public void ScrollingALeaderboardMovesItsBarsOnAndBack()
        {
            using (GameSession game = Lobby())
            {
                game.Do("click RankBtn");
                game.Do("wait 1");
                // 13 ranked players, 7 bars: at the end of the list bars 0..5 show ranks 8..13.
                game.Do("type playerLadder/Scroll/ScrollBar 1");
                string ranks = game.Show();
                for (int i = 0; i < 6; i++)
                    Assert.Equal((8 + i).ToString(), Text(ranks, "playerLadder/Scroll/Content/RankBar_" + i + "/rankText"));
                // Back at the top, the same bars show ranks 1 to 7 again, with June first.
                game.Do("type playerLadder/Scroll/ScrollBar 0");
                ranks = game.Show();
                Assert.Equal("June", Text(ranks, "playerLadder/Scroll/Content/RankBar_0/nameText"));
                Assert.Equal("7", Text(ranks, "playerLadder/Scroll/Content/RankBar_6/rankText"));
                game.AssertNoExceptions();
            }
        }

        [Fact]
        public void APlayerWithNoScoreThisWeekIsNotRanked()
        {
            // Btn_2 logs in as February, who has no score this week.
            using (GameSession game = Lobby("Btn_2"))
            {
                game.Do("click RankBtn");
                game.Do("click playerMainRankBtn");
                game.Do("click playerWeeklyBtn");
                game.Do("wait 1");
                string ranks = game.Show();
                Assert.Equal("无", Text(ranks, "rankScreen/curRankText"));
                // Only the text from the first playerWeekly path onward is searched, so February's
                // name in the top bar does not count.
                Assert.DoesNotContain("February", ranks.Substring(ranks.IndexOf("playerWeekly", StringComparison.Ordinal)));
                game.AssertNoExceptions();
            }
        }

        // ---- tasks -----------------------------------------------------------------------------------

        [Fact]
        public void ADailyTaskIsDoneAndClaimed()
        {
            // From an all-zero daily save, the first task of the upgrade type needs two upgrades.
            using (GameSession game = Lobby("Btn_1", DailySave(0, 0, 0, 0, 0, 0)))
            {
                game.Do("click CharacterBtn");
                // Two upgrades, each followed by a wait, so both are counted before the task
                // screen opens.
                game.Do("click AttributeUpgradeBtn");
                game.Do("wait 1");
                game.Do("click AttributeUpgradeBtn");
                game.Do("wait 1");
                game.Do("click BackBtn");
                game.Do("click TaskBtn");
                game.Do("wait 1");
                string tasks = game.Show();
                Assert.Contains("DailyTask/Scroll/Content/TaskBar(Clone)/TaskNameText: 升级角色2次", tasks);
                Assert.Contains("DailyTask/Scroll/Content/TaskBar(Clone)/Progress/ProgressText: 2/2", tasks);
                int coins = Coins(game);
                game.Do("click DailyTask/Scroll/Content/TaskBar(Clone)/State/GetAwardBtn");
                game.Do("wait 1");
                // The claim pays 600 coins and saves the task's progress as -1, as the server's
                // Tasks[1] shows.
                Assert.Equal(coins + 600, Coins(game));
                Assert.Contains("\"dailyTaskData\":[[0,0,0],[-1,2]", (string)Server(game).Find("January").Tasks[1]);
                // A second click finds the claim button gone: Do returns the "no active object"
                // output and the coins stay the same.
                Assert.Contains("no active object", game.Do("click DailyTask/Scroll/Content/TaskBar(Clone)/State/GetAwardBtn"));
                Assert.Equal(coins + 600, Coins(game));
                game.AssertNoExceptions();
            }
        }

        [Theory]
        [InlineData(4, false)]
        [InlineData(5, true)]
        public void TheActivityBoxOpensOnceFiveTasksAreDone(int done, bool opens)
        {
            // The save gives four tasks their goal values; done == 5 also gives the pet task 2,
            // making five done, and the box slot starts at 0.
            using (GameSession game = Lobby("Btn_1", DailySave(300, 2, 3, 2, done == 5 ? 2 : 0, 0)))
            {
                game.Do("click TaskBtn");
                game.Do("wait 1");
                Assert.Equal(done + "/5", Text(game.Show(), "DailyTask/completeProgressText"));
                int diamonds = Diamonds(game);
                game.Do("click giftBoxBtn");
                game.Do("wait 1");
                // The box pays 20 diamonds only when it opens, and a second click pays nothing
                // more.
                Assert.Equal(diamonds + (opens ? 20 : 0), Diamonds(game));
                game.Do("click giftBoxBtn");
                game.Do("wait 1");
                Assert.Equal(diamonds + (opens ? 20 : 0), Diamonds(game));
                // An opened box is saved with its slot as [-1] at the end of the data.
                Assert.Equal(opens, ((string)Server(game).Find("January").Tasks[1]).EndsWith("[-1]]}"));
                game.AssertNoExceptions();
            }
        }

        [Fact]
        public void AGrowthTaskIsClaimedAndItsNextStageShown()
        {
            using (GameSession game = Lobby())
            {
                game.Do("click TaskBtn");
                // TaskHeadBtn_1 switches to growth tasks, where January's first stage reads
                // 1200/1200 and is ready to claim.
                game.Do("click TaskHeadBtn_1");
                Assert.Contains("GrowthTask/Scroll/Content/TaskBar(Clone)/Progress/ProgressText: 1200/1200", game.Show());
                int coins = Coins(game);
                game.Do("click GrowthTask/Scroll/Content/TaskBar(Clone)/State/GetAwardBtn");
                game.Do("wait 1");
                string tasks = game.Show();
                Assert.Equal(coins + 1000, Coins(game));
                // The next stage with its own goal and rewards.
                string bar = "GrowthTask/Scroll/Content/TaskBar(Clone)/";
                // Show prints each line in full with the UIRoot/taskScreen/Scene/ prefix, so this
                // one check covers the next stage's name, progress and both rewards, in order.
                Assert.Contains(bar + "TaskNameText: 天梯积分达到1500\nUIRoot/taskScreen/Scene/" + bar + "Progress/ProgressText: 1350/1500\n"
                    + "UIRoot/taskScreen/Scene/" + bar + "AwardPanel/Award_0/NumText: 2000\nUIRoot/taskScreen/Scene/" + bar + "AwardPanel/Award_1/NumText: 10\n", tasks);
                // After the claim, the saved schedule begins with the first stage marked 1.
                Assert.StartsWith("{\"schedule\":[1,0,", (string)Server(game).Find("January").Tasks[2]);
                game.AssertNoExceptions();
            }
        }

        [Theory]
        [InlineData(0, "main")]
        [InlineData(-1, "character")]
        public void TheGoButtonTakesThePlayerWhereTheTaskIsDone(int ladder, string screen)
        {
            // The first daily task in progress: the ladder points (ladder races), or once that is claimed the
            // upgrades (the character screen).
            using (GameSession game = Lobby("Btn_1", DailySave(ladder, 0, 0, 0, 0, 0)))
            {
                game.Do("click TaskBtn");
                game.Do("click DailyTask/Scroll/Content/TaskBar(Clone)/State/GoFinishBtn");
                game.Do("wait 1");
                Assert.Equal(screen, Screen(game));
                // With ladder 0, Go opens the PVP options on the main screen; with -1 the ladder
                // task counts as claimed and Go leads to the character screen instead.
                Assert.Equal(ladder == 0, (bool)((dynamic)game.GetStatic("PVPOptionMgr", "instance")).isOpen);
                game.AssertNoExceptions();
            }
        }

        // ---- stamina ---------------------------------------------------------------------------------

        [Theory]
        [InlineData(5)]
        [InlineData(60)]
        public void StaminaRefillsAPointEveryThreeMinutesBelowItsCap(int energy)
        {
            // The energy is set on the server before login, so the first bar already shows it.
            using (GameSession game = Lobby("Btn_8", g => Server(g).SetProperty(Server(g).Find("August"), "energy", energy)))
            {
                string bar = game.Show();
                Assert.Equal(energy + "/60", Text(bar, "Manual/ManualText"));
                string left = Text(bar, "Manual/TimeText");
                if (energy < 60)
                {
                    // Below the cap, the timer reads m:ss with at most 2:59 left, since a point
                    // comes every three minutes.
                    Match m = Regex.Match(left, @"^([0-2]):([0-5]\d)$");
                    Assert.True(m.Success, left);
                    // For 2:30, seconds is 150, and after the 10-second wait the timer must read
                    // 2:20.
                    int seconds = int.Parse(m.Groups[1].Value) * 60 + int.Parse(m.Groups[2].Value);
                    game.Do("wait 10");
                    // {1:00} pads the seconds, so 65 seconds left prints as 1:05.
                    Assert.Equal(string.Format("{0}:{1:00}", (seconds - 10) / 60, (seconds - 10) % 60), Text(game.Show(), "Manual/TimeText"));
                    // Waiting one second past what is left crosses the refill; for 2:30 that is
                    // 141 more seconds, so the count goes up by one.
                    game.Do("wait " + (seconds - 10 + 1));
                    Assert.Equal((energy + 1) + "/60", Text(game.Show(), "Manual/ManualText"));
                }
                else
                {
                    // At the cap no timer is shown, and 200 seconds, more than one refill period,
                    // leaves the count at 60.
                    Assert.Equal("", left);
                    game.Do("wait 200");
                    Assert.Equal("60/60", Text(game.Show(), "Manual/ManualText"));
                }
                game.AssertNoExceptions();
            }
        }

        // ---- lucky draw ------------------------------------------------------------------------------

        [Fact]
        public void TheFreeDrawGivesAPrizeThenWaitsFourHours()
        {
            using (GameSession game = Lobby())
            {
                game.Do("click LuckyDrawBtn");
                Assert.Equal("可免费打开", Text(game.Show(), "NormalPanel/Text"));
                int coins = Coins(game), diamonds = Diamonds(game);
                // The draw's log line gives the prize's type and count; the checks below count
                // type 1 as coins and type 2 as diamonds.
                string log = game.Do("click LuckyDrawBtn_0");
                Match prize = Regex.Match(log, @"free draw of pool a: \w+ (\d+):(\d+)");
                Assert.True(prize.Success, log);
                // Seven seconds lets the draw's show finish before the award and balances are
                // read.
                game.Do("wait 7");
                string shown = game.Show();
                Assert.NotEqual("", Text(shown, "AwardShow/valueText"));
                // The next free draw is four hours away, so just after the draw the countdown
                // reads 03:59:5x.
                Assert.Matches(@"^03:59:5\d后免费$", Text(shown, "NormalPanel/Text"));
                int type = int.Parse(prize.Groups[1].Value), count = int.Parse(prize.Groups[2].Value);
                Assert.Equal(coins + (type == 1 ? count : 0), Coins(game));
                Assert.Equal(diamonds + (type == 2 ? count : 0), Diamonds(game));
                Assert.True((int)Server(game).Find("January").Int("lotteryTime") > 0);
                game.AssertNoExceptions();
            }
        }

        [Theory]
        [InlineData("Btn_1", "January", 260)]
        [InlineData("Btn_4", "April", 0)]
        public void APaidDrawTakesDiamondsOrPromptsForMore(string button, string account, int diamonds)
        {
            // The free draw was taken a minute ago.
            using (GameSession game = Lobby(button, g => Server(g).SetProperty(Server(g).Find(account), "lotteryTime", (int)(uint)Server(g).UnixTime - 60)))
            {
                game.Do("click LuckyDrawBtn");
                Assert.Matches(@"^03:58:\d\d后免费$", Text(game.Show(), "NormalPanel/Text"));
                string log = game.Do("click LuckyDrawBtn_0");
                game.Do("wait 7");
                string shown = game.Show();
                // January's 260 diamonds pay for a 20-diamond draw, seen on screen and on the
                // server; April's 0 brings up the shortage window and no draw.
                if (diamonds >= 20)
                {
                    Assert.Contains("paid draw of pool a", log);
                    Assert.Equal(diamonds - 20, Diamonds(game));
                    Assert.Equal(diamonds - 20, (int)Server(game).Find(account).Int("diamond"));
                    Assert.NotEqual("", Text(shown, "AwardShow/valueText"));
                }
                else
                {
                    Assert.DoesNotContain("draw of pool", log);
                    Assert.Contains("windows_fail/InfoText:  钻石不足！", shown);
                    Assert.Equal(diamonds, Diamonds(game));
                }
                game.AssertNoExceptions();
            }
        }

        [Fact]
        public void ThePrizePoolsAreListed()
        {
            using (GameSession game = Lobby())
            {
                game.Do("click LuckyDrawBtn");
                // The prize lists are not drawn until AwardListBtn opens them, and closing removes
                // them again.
                Assert.DoesNotContain("AwardPanel/LuckyDrawAwardItem", game.Show());
                game.Do("click AwardListBtn");
                string pools = game.Show();
                // Each pool lists 14 prizes, counted by their Value rows.
                Assert.Equal(14, Regex.Matches(pools, "NormalAwardPanel/LuckyDrawAwardItem\\(Clone\\)/Value").Count);
                Assert.Equal(14, Regex.Matches(pools, "HigherAwardPanel/LuckyDrawAwardItem\\(Clone\\)/Value").Count);
                Assert.Contains("NormalAwardPanel/LuckyDrawAwardItem(Clone)/Value: <color=#ff00f6>绿巨人</color>", pools);
                Assert.Contains("HigherAwardPanel/LuckyDrawAwardItem(Clone)/Value: <color=#ffffff>x800</color>", pools);
                game.Do("click AwardListCloseBtn");
                Assert.DoesNotContain("AwardPanel/LuckyDrawAwardItem", game.Show());
                game.AssertNoExceptions();
            }
        }
    }
}
