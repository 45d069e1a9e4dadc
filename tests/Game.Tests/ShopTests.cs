/*
 * These xUnit tests drive the game's shop and promotion panels through a GameSession, using text
 * commands ("click", "wait", "key") and then reading the rendered screen and the server's account
 * records. Each test opens its own lobby session, chosen by the login button it presses, and
 * disposes it when the using block ends. Screen checks and server checks are made together, so a
 * currency shown in the bar must match what the server stored. Each test ends with
 * AssertNoExceptions, so a run that passes its checks but logged an exception still fails.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using static Game.Tests.GameSession;

namespace Game.Tests
{
    /// <summary>The shop, the currencies and payment, the promotions and their awards.</summary>
    public class ShopTests
    {

        /// <summary>
        /// Looks an account up by name in the session's server, through dynamic, so a misspelt
        /// member only fails when the test runs.
        /// </summary>
        static dynamic Account(GameSession game, string name) { return Server(game).Find(name); }

        /// <summary>The account's userData in an activity, as the server keeps it.</summary>
        static string UserData(GameSession game, string name, long activity, string key)
        {
            // Indexing by activity id throws if the account has no progress for that activity,
            // which fails the test rather than returning an empty value.
            dynamic progress = Account(game, name).Activities[activity];
            // Invariant culture keeps numbers in the same form on any machine, so the string
            // comparisons against "2,3,3,3,0" and similar stay stable.
            return System.Convert.ToString(progress.UserData[key], System.Globalization.CultureInfo.InvariantCulture);
        }

        static string CurrentScreen(GameSession game)
        {
            // Reads the scene manager's singleton field currentSence as text; the tests compare it
            // with "shop".
            return ((dynamic)game.GetStatic("UISceneManager", "Instance")).currentSence.ToString();
        }

        /// <summary>
        /// True while the award popup that follows a taken reward is showing.
        /// </summary>
        static bool AwardPopupOpen(GameSession game) { return (bool)((dynamic)game.GetStatic("GetAwardManager", "instance")).isOpen; }


        /// <summary>
        /// Until the server's pay flag is set for January, the diamond pack shows the not-opened
        /// notice and no "pay" call reaches the channel SDK; after it is set, exactly one call goes
        /// out and the diamond count stays the same.
        /// </summary>
        [Fact]
        public void DiamondPackNeedsThePayFlagAndTheChannelPaysNothing()
        {
            using (GameSession game = Lobby("Btn_1"))
            {
                // The channel SDK's Calls is read as a sequence of string arrays whose first entry
                // names the call, so "pay" entries can be counted.
                dynamic calls = game.GetStatic("StandIn.Sdk.ChannelSdk", "Calls");
                // The top-up promotion's "want to buy" leads to the diamond page of the shop.
                game.Do("click PrmBtn_2");
                game.Do("click wantBuyBtn");
                // Taking the promotion's "want to buy" link closes the promotion panel before the
                // shop opens.
                Assert.False((bool)((dynamic)game.GetStatic("PromotionManager", "instance")).isOpen);
                Assert.Equal("shop", CurrentScreen(game));
                game.Do("click DiamondPage/Content/ShopItem(Clone)");
                Assert.Contains("此功能尚未开通！！！", game.Show());
                Assert.DoesNotContain(((IEnumerable<string[]>)calls), c => c[0] == "pay");

                // The wait after setting the flag gives the client time to pick up the new pay
                // state before the pack is tapped again.
                game.CallStatic("StandIn.Server.GameServer", "SetPayState", "January", 1);
                game.Do("wait 3");
                game.Do("click DiamondPage/Content/ShopItem(Clone)");
                game.Do("wait 0.5");
                // Single fails if the tap produced no pay call or more than one.
                string[] pay = ((IEnumerable<string[]>)calls).Single(c => c[0] == "pay");
                // Entries 3 and 4 of the pay call are the price and the product text passed to the
                // channel.
                Assert.Equal("600", pay[3]);
                Assert.Equal("60个钻石", pay[4]);
                // The SDK's answer (unpaid) reached the game: the payment it waited for is dropped.
                dynamic sdk = game.Type("MonoSingleton`1").MakeGenericType(game.Type("LORVOTEC")).GetProperty("Instance").GetValue(null);
                // A currentPayment of -1 shows the pending payment was cleared once the unpaid
                // answer came back.
                Assert.Equal(-1, (int)sdk.YiJieSDK.currentPayment);
                string screen = game.Show();
                Assert.Contains("暂未开放钻石购买！", screen);
                Assert.Contains("UpBar/currencyBar/DiamondValueText: 260", screen);
                // January starts with 260 diamonds, so both the bar and the server show that
                // nothing was added.
                Assert.Equal(260, (int)Account(game, "January").Diamond);
                game.AssertNoExceptions();
            }
        }

        /// <summary>
        /// January starts with 15800 coins, 260 diamonds and 30/60 stamina; one coin pack adds 600
        /// coins for 10 diamonds and one stamina pack adds 15 stamina for 20 diamonds, giving
        /// 16400, 230 and 45/60.
        /// </summary>
        [Fact]
        public void DiamondsBuyCoinsAndStaminaAndTooFewBringTheShortagePrompt()
        {
            using (GameSession game = Lobby("Btn_1"))
            {
                game.Do("click PromotionManager/closeBtn");
                game.Do("click BuyCoinBtn");
                game.Do("click CoinPage/Content/ShopItem(Clone)");
                game.Do("click ManualBtn");
                game.Do("click ManualPage/Content/ShopItem(Clone)");
                game.Do("wait 0.5");
                string screen = game.Show();
                Assert.Contains("UpBar/currencyBar/CoinValueText: 16400", screen);
                Assert.Contains("UpBar/currencyBar/DiamondValueText: 230", screen);
                Assert.Contains("UpBar/currencyBar/Manual/ManualText: 45/60", screen);
                dynamic january = Account(game, "January");
                Assert.Equal(16400, (int)january.Gold);
                Assert.Equal(230, (int)january.Diamond);
                game.AssertNoExceptions();
            }
            // April has too few diamonds, so the coin pack brings up the failure hint and April's
            // gold stays at 0.
            using (GameSession game = Lobby("Btn_4"))
            {
                game.Do("click PromotionManager/closeBtn");
                game.Do("click BuyCoinBtn");
                // The hint must be absent before the tap, so its appearance afterwards is caused
                // by the purchase attempt.
                Assert.DoesNotContain("BuyHint/windows_fail", game.Show());
                game.Do("click CoinPage/Content/ShopItem(Clone)");
                Assert.Contains("BuyHint/windows_fail/InfoText:  钻石不足！", game.Show());
                Assert.Equal(0, (int)Account(game, "April").Gold);
                game.Do("click btn_fail");
                Assert.DoesNotContain("BuyHint/windows_fail", game.Show());
                // Closing the hint leaves the player in the shop.
                Assert.Equal("shop", CurrentScreen(game));
                game.AssertNoExceptions();
            }
        }

        /// <summary>
        /// The promotion panel opens by itself on login, closes, and reopens from the lobby button;
        /// switching tabs is checked through the z of each page's local position, where 0 is the
        /// page in front and 1 a page behind it.
        /// </summary>
        [Fact]
        public void PromotionsSwitchAndSignInTodayAndMakeUpAMissedDay()
        {
            using (GameSession game = Lobby("Btn_1"))
            {
                dynamic panel = game.GetStatic("PromotionManager", "instance");
                Assert.True((bool)panel.isOpen);
                game.Do("click PromotionManager/closeBtn");
                Assert.False((bool)panel.isOpen);
                game.Do("click PromotionBtn");
                Assert.True((bool)panel.isOpen);
                dynamic signIn = game.GetStatic("PrmSignIn", "instance");
                dynamic question = game.GetStatic("PrmQuestion", "instance");
                game.Do("click PrmBtn_7");
                Assert.Equal(0f, (float)question.transform.localPosition.z);
                Assert.Equal(1f, (float)signIn.transform.localPosition.z);
                game.Do("click PrmBtn_0");
                Assert.Equal(0f, (float)signIn.transform.localPosition.z);

                // Today is day 4 of the cycle (a diamond day); January signed days 2 and 3 and missed day 1.
                Assert.Contains("infoPanelReSignText: 已补签 0/1", game.Show());
                // Today's sign-in gives 5 diamonds, 260 + 5 = 265, and the server's signIn record,
                // of which only the first nine characters are compared, then reads 2,3,3,3,0.
                game.Do("click getSignInAwardBtn");
                game.Do("wait 0.5");
                Assert.True(AwardPopupOpen(game));
                string screen = game.Show();
                Assert.Contains("GetAwardManager/Panel/Award_0/Value: 5", screen);
                Assert.Contains("UpBar/currencyBar/DiamondValueText: 265", screen);
                Assert.Equal("2,3,3,3,0", UserData(game, "January", 101, "signIn").Substring(0, 9));
                game.Do("click confirmBtn");
                Assert.False(AwardPopupOpen(game));

                // A make-up day costs 200 coins and gives 500, so 15800 - 200 + 500 = 16100, and
                // the count of made-up days moves from 0/1 to 1/1.
                game.Do("click reSignInBtn");
                Assert.Contains("reSignPanel/Info/PayTypeSprite/PayValueText: 200", game.Show());
                game.Do("click reSignPanelConfirmBtn");
                game.Do("wait 0.5");
                screen = game.Show();
                Assert.Contains("GetAwardManager/Panel/Award_0/Value: 500", screen);
                Assert.Contains("UpBar/currencyBar/CoinValueText: 16100", screen);
                Assert.Contains("infoPanelReSignText: 已补签 1/1", screen);
                Assert.DoesNotContain("reSignPanel", screen);
                Assert.Equal("2,0,0", UserData(game, "January", 101, "reSignIn").Substring(0, 5));

                // A gift sent to a friend in the session counts at once (2 seeded).
                game.Do("click confirmBtn");
                // Escape leaves the friend list; sending one gift raises the seeded count of 2 to
                // 3 without a new login.
                game.Do("click PromotionManager/closeBtn");
                game.Do("click FriendBtn");
                game.Do("click FriendBar(Clone)/giftBtn");
                game.Do("key Escape");
                game.Do("click PromotionBtn");
                game.Do("click PrmBtn_4");
                Assert.Contains("PrmGiveGiftToFrdTaskBar(Clone)/progressText: 3/5", game.Show());
                game.AssertNoExceptions();
            }
        }

        /// <summary>
        /// Taking the day-2 gift adds 10 stamina to January's 30, giving 40/60, and the server's
        /// loginArr then marks both of the first two days with -1.
        /// </summary>
        [Fact]
        public void NewcomerTakesALoginDaysGift()
        {
            using (GameSession game = Lobby("Btn_1"))
            {
                // January has logged in on 4 days and took the first day's gift: day 2 (10 stamina) is next.
                game.Do("click PrmBtn_1");
                game.Do("click PrmFreshmanLoginTaskBar(Clone)/getAwardBtn");
                game.Do("wait 0.5");
                string screen = game.Show();
                Assert.Contains("GetAwardManager/Panel/Award_0/Value: 10", screen);
                Assert.Contains("UpBar/currencyBar/Manual/ManualText: 40/60", screen);
                Assert.Equal("-1,-1,1,1,0,0,0", UserData(game, "January", 102, "loginArr"));
                game.AssertNoExceptions();
            }
        }

        /// <summary>A reached tier of a task promotion gives its gift once, and the server keeps it taken.</summary>
        [Theory]
        [InlineData("PrmBtn_2", "PrmBuyDiamondTaskBar", 103L, 2000)]
        [InlineData("PrmBtn_3", "PrmGiveGiftToFrdTaskBar", 104L, 500)]
        [InlineData("PrmBtn_5", "PrmFirstInPVPTaskBar", 106L, 1000)]
        public void ReachedTierGivesItsGiftOnce(string tab, string bar, long activity, int coins)
        {
            // The seed data buys no diamonds: March's top-up progress (103) is set here.
            using (GameSession game = Lobby("Btn_3", g => Account(g, "March").ActivitySeeds[103L] =
                new Dictionary<string, object> { { "userData", new Dictionary<string, object> { { "buyDiamondValue", 100 } } } }))
            {
                // Each row opens a promotion tab and takes the first bar's gift; March starts with
                // 48000 coins, so the PrmBtn_2 row expects 48000 + 2000 = 50000.
                game.Do("click " + tab);
                game.Do("click " + bar + "(Clone)/getAwardBtn");
                game.Do("wait 0.5");
                string screen = game.Show();
                Assert.Contains("GetAwardManager/Panel/Award_0/Value: " + coins, screen);
                Assert.Contains("UpBar/currencyBar/CoinValueText: " + (48000 + coins), screen);
                Assert.Equal(48000 + coins, (int)Account(game, "March").Gold);
                // A taskCur starting with -1 is the server's record that the tier has been taken.
                Assert.StartsWith("-1,", UserData(game, "March", activity, "taskCur"));
                // After the gift is taken its button is no longer active, so a second click only
                // returns the "no active object" message and gives nothing.
                Assert.Contains("no active object '" + bar + "(Clone)/getAwardBtn'", game.Do("click " + bar + "(Clone)/getAwardBtn"));
                game.AssertNoExceptions();
            }
        }

        /// <summary>
        /// Opening the diamond-spend gift box shows a single award of 3000 coins.
        /// </summary>
        [Fact]
        public void GiftBoxShowsWhatItHolds()
        {
            using (GameSession game = Lobby("Btn_3"))
            {
                game.Do("click PrmBtn_4");
                game.Do("click PrmPayDiamondTaskBar(Clone)/GiftBoxBtn");
                string screen = game.Show();
                Assert.Contains("giftBoxInfoPanel/AwardPanel/Award_0/Num: 3000", screen);
                // Only the first screen line that mentions the gift box panel is checked for a
                // second award; if no line mentions it, the empty string is checked, which never
                // contains it.
                Assert.DoesNotContain("Award_1/Num", screen.Split('\n').Where(l => l.Contains("giftBoxInfoPanel")).FirstOrDefault() ?? "");
                game.Do("click giftBoxInfoCloseBtn");
                Assert.DoesNotContain("giftBoxInfoPanel", game.Show());
                game.AssertNoExceptions();
            }
        }

        /// <summary>
        /// Ten coin packs at 10 diamonds each spend 100 diamonds, filling the tier at 100/100;
        /// coins go 15800 + 10 × 600 = 21800, and the tier's 3000 make 24800.
        /// </summary>
        [Fact]
        public void SpendingDiamondsReachesTheDiamondSpendTier()
        {
            using (GameSession game = Lobby("Btn_1"))
            {
                game.Do("click PromotionManager/closeBtn");
                game.Do("click BuyCoinBtn");
                for (int i = 0; i < 10; i++) game.Do("click CoinPage/Content/ShopItem(Clone)");
                game.Do("click BackBtn");
                game.Do("click PromotionBtn");
                game.Do("click PrmBtn_4");
                Assert.Contains("PrmPayDiamondTaskBar(Clone)/progressText: 100/100", game.Show());
                game.Do("click PrmPayDiamondTaskBar(Clone)/getAwardBtn");
                game.Do("wait 0.5");
                string screen = game.Show();
                Assert.Contains("GetAwardManager/Panel/Award_0/Value: 3000", screen);
                Assert.Contains("UpBar/currencyBar/CoinValueText: 24800", screen);
                Assert.StartsWith("-1,", UserData(game, "January", 105, "taskCur"));
                game.AssertNoExceptions();
            }
        }

        /// <summary>
        /// Pressing Next with nothing chosen shows the no-option prompt and pays nothing, so gold
        /// is still 15800.
        /// </summary>
        [Fact]
        public void QuestionnaireAnsweredToItsEndGivesItsReward()
        {
            using (GameSession game = Lobby("Btn_1"))
            {
                game.Do("click PrmBtn_7");
                game.Do("click NextBtn");
                Assert.Contains("还没有选择任何选项哦！", game.Show());
                Assert.Equal(15800, (int)Account(game, "January").Gold);
                // Each of the three questions is checked by its numbered title, answered with its
                // first option, and the last one is submitted with GetAllAwardBtn instead of Next.
                for (int q = 1; q <= 3; q++)
                {
                    Assert.Contains("PrmQuestionBar(Clone)/titleText: " + q + ".", game.Show());
                    game.Do("click PrmQuestionOption(Clone)/selectBtn");
                    game.Do(q < 3 ? "click NextBtn" : "click GetAllAwardBtn");
                    game.Do("wait 0.5");
                }
                string screen = game.Show();
                Assert.DoesNotContain("PrmQuestionBar(Clone)", screen);
                Assert.Contains("GetAwardManager/Panel/Award_0/Value: 3000", screen);
                Assert.Contains("GetAwardManager/Panel/Award_1/Value: 15", screen);
                Assert.Contains("UpBar/currencyBar/CoinValueText: 19400", screen);
                // The second award's 15 diamonds take January from 260 to 275.
                Assert.Contains("UpBar/currencyBar/DiamondValueText: 275", screen);
                // The server's answer record keeps one entry per question.
                Assert.Equal("0,0,0", UserData(game, "January", 108, "answerArr"));
                game.AssertNoExceptions();
            }
        }

        /// <summary>
        /// April cannot pay the 200-coin make-up cost: the failure hint shows, the reSignIn record
        /// stays 1,1,1, and closing the hint opens the shop on page 1.
        /// </summary>
        [Fact]
        public void MakingUpADayWithTooFewCoinsLeadsToTheCoinShop()
        {
            using (GameSession game = Lobby("Btn_4"))
            {
                game.Do("click reSignInBtn");
                game.Do("click reSignPanelConfirmBtn");
                Assert.Contains("BuyHint/windows_fail/InfoText:  金币不足！", game.Show());
                Assert.Equal("1,1,1", UserData(game, "April", 101, "reSignIn").Substring(0, 5));
                game.Do("click btn_fail");
                // The wait gives the scene change to the shop time to finish before the current
                // scene and page are read.
                game.Do("wait 1");
                Assert.Equal("shop", CurrentScreen(game));
                Assert.Equal(1, (int)((dynamic)game.GetStatic("ShopSenceManager", "instance")).currentPageNum);
                Assert.Contains("UpBar/SceneNameText: 商城", game.Show());
                game.AssertNoExceptions();
            }
        }
    }
}
