/*
 * Drives the lobby through scripted clicks, waits and typed text, then checks both the rendered
 * screen from game.Show() and the server-side accounts reached through Server(game).Find. Each
 * test opens its own session with Lobby(), so no test sees another's changes, and ends with
 * AssertNoExceptions. Server pushes such as friend status or incoming chat are simulated by
 * calling the client entry points through GameServer.CallClient. Two helpers read state the screen
 * text does not show: a mail picked by its title, and the scale of a notification dot.
 */
using System;
using System.Collections.Generic;
using Xunit;
using static Game.Tests.GameSession;

namespace Game.Tests
{
    /// <summary>Mail, friends and chat in the lobby, as January (friends February, offline, and 小明, online; an
    /// application from 汤姆; a note and today's gift from 小明; three system mails) and the server sees them.</summary>
    public class SocialTests
    {


        /// <summary>
        /// Returns the first mail in the account whose Title matches exactly, or null when none
        /// does, so tests can assert that a mail is absent.
        /// </summary>
        static dynamic MailTitled(dynamic account, string title)
        {
            foreach (dynamic m in account.Mails)
                if ((string)m.Title == title) return m;
            return null;
        }

        /// <summary>
        /// A notification dot is shown or hidden by its scale, so this finds the object by its full
        /// hierarchy path and reads localScale.x: 1 means shown, 0 means hidden.
        /// </summary>
        static float DotScale(GameSession game, string path)
        {
            dynamic dot = game.CallStatic("UnityEngine.GameObject", "Find", path);
            return (float)dot.transform.localScale.x;
        }

        [Fact]
        public void MailIsListedReadAndItsAttachmentCollected()
        {
            using (GameSession game = Lobby())
            {
                // Held across the test, so the later gold, energy and state checks read the live
                // server account rather than a copy taken before the clicks.
                dynamic january = Server(game).Find("January");
                game.Do("click MailBtn");
                game.Do("wait 1");
                string screen = game.Show();
                Assert.Contains("SysMailPanel/Scroll/Content/SysMailBar(Clone)/mailTitleText: 欢迎回来", screen);
                Assert.Contains("SysMailPanel/Scroll/Content/SysMailBar(Clone)/AwardPanel/Award_0/Num: x500", screen);
                Assert.Contains("SysMailPanel/Scroll/Content/SysMailBar(Clone)/mailTitleText: 更新公告", screen);
                Assert.Contains("FrdMailPanel/Scroll/Content/FrdMailBar(Clone)/mailTitleText: 好友礼包", screen);

                game.Do("click SysMailBar(Clone)");
                screen = game.Show();
                Assert.Contains("InfoPanelOfSys/InfoPanel/TextContent/Title: 欢迎回来", screen);
                Assert.Contains("InfoPanelOfSys/InfoPanel/AwardPanel/Award_0/Num: x500", screen);
                game.Do("click SysInfoPanelGetBtn");
                game.Do("wait 1");
                // January starts with 15800 coins, and the welcome mail's x500 award gives 15800 +
                // 500 = 16300.
                Assert.Equal(16300, (int)january.Gold);
                // State 2 marks the mail as collected; the expired-mail theory sets this same
                // value to mean it was taken elsewhere.
                Assert.Equal(2, (int)MailTitled(january, "欢迎回来").State);
                screen = game.Show();
                Assert.Contains("CoinValueText: 16300", screen);
                // A collected system mail drops out of the list, so its title disappears from the
                // whole screen.
                Assert.DoesNotContain("欢迎回来", screen);

                // 小明's gift: opening it sends today's gift back and collects it (coins here, stamina on the server).
                game.Do("click FrdBtn");
                game.Do("click FrdMailBar(Clone)");
                game.Do("wait 1");
                // The gift mail adds 100 coins, 16300 + 100 = 16400, and the gift sent back shows
                // up as a mail on 小明's server account.
                Assert.Equal(16400, (int)january.Gold);
                Assert.Equal(32, (int)january.Energy);
                // The sender is stored as name and id joined by a comma; January's id is 10001.
                Assert.Equal("January,10001", (string)MailTitled(Server(game).Find("xiaoming"), "好友礼包").FromName);
                Assert.DoesNotContain("FrdMailBar(Clone)", game.Show());
                game.AssertNoExceptions();
            }
        }

        [Theory]
        [InlineData("expired")]
        [InlineData("taken elsewhere")]
        public void AMailTheServerNoLongerHasGivesNothing(string why)
        {
            using (GameSession game = Lobby())
            {
                dynamic mail = MailTitled(Server(game).Find("January"), "欢迎回来");
                // Either change makes the server refuse the mail: a Timeout of 1 is the expired
                // case, and State 2 is the already-collected case.
                if (why == "expired") mail.Timeout = 1;
                else mail.State = 2;
                game.Do("click MailBtn");
                game.Do("wait 1");
                game.Do("click SysMailBar(Clone)");
                game.Do("click SysInfoPanelGetBtn");
                game.Do("wait 0.5");
                Assert.Contains("UIHint(Clone): 邮件读取错误！", game.Show());
                game.Do("wait 1");
                // Gold stays at the starting 15800 on both the server and the screen, so a refused
                // mail pays nothing.
                Assert.Equal(15800, (int)Server(game).Find("January").Gold);
                Assert.Contains("CoinValueText: 15800", game.Show());
                game.AssertNoExceptions();
            }
        }

        [Fact]
        public void FriendsShowTheirStateTakeAGiftAndAreDeleted()
        {
            using (GameSession game = Lobby())
            {
                dynamic server = Server(game);
                dynamic january = server.Find("January");
                game.Do("click FriendBtn");
                game.Do("wait 1");
                string screen = game.Show();
                // The counter reads online friends over all friends: February is offline and 小明 is
                // online, giving 1/2.
                Assert.Contains("FriendList/friendOnlineStateText: 1/2", screen);
                Assert.Contains("FriendBar(Clone)/nameText: February", screen);
                Assert.Contains("FriendBar(Clone)/nameText: 小明", screen);
                dynamic friends = game.GetStatic("FriendManager", "instance");
                Assert.Equal("Offline", friends.GetFriendBarByDBID(10002L).friendState.ToString());
                Assert.Equal("Online", friends.GetFriendBarByDBID(20001L).friendState.ToString());

                // The first bar (February's) gives its gift.
                game.Do("click giftBtn");
                Assert.Contains("UIHint(Clone): 已发送好友礼包！", game.Show());
                // A nonzero GiftTime on January's link to February records that today's gift went
                // out; TodaysGiftIsGivenOncePerFriend sets this value to the current time to stand
                // for a gift already given.
                Assert.NotEqual(0, (int)january.FriendLinkTo(10002L).GiftTime);
                Assert.Equal("January,10001", (string)MailTitled(server.Find("February"), "好友礼包").FromName);
                // After giving, the gift button on that bar is hidden, so it cannot be pressed
                // twice.
                Assert.False((bool)friends.GetFriendBarByDBID(10002L).giftBtn.gameObject.activeSelf);

                game.Do("click FriendBar(Clone)/deleteBtn");
                game.Do("wait 0.5");
                screen = game.Show();
                Assert.Contains("您与 <color=#FF6347>February</color> 已解除好友关系", screen);
                Assert.DoesNotContain("nameText: February", screen);
                Assert.Contains("FriendList/friendOnlineStateText: 1/1", screen);
                // The friendship is removed on both sides, from January's links and from
                // February's link back to 10001.
                Assert.Null(january.FriendLinkTo(10002L));
                Assert.Null(server.Find("February").FriendLinkTo(10001L));

                // The list goes on after a deletion: 小明 goes offline.
                game.CallStatic("StandIn.Server.GameServer", "CallClient", "January", "onFriendStatus", new object[] { 20001L, 0 });
                game.Do("wait 0.5");
                // 小明 was the only remaining friend and now goes offline, so the counter falls from
                // 1/1 to 0/1.
                Assert.Contains("FriendList/friendOnlineStateText: 0/1", game.Show());
                Assert.Equal("Offline", friends.GetFriendBarByDBID(20001L).friendState.ToString());
                game.AssertNoExceptions();
            }
        }

        [Fact]
        public void TodaysGiftIsGivenOncePerFriend()
        {
            // Current time in whole seconds since the Unix epoch, the unit that GiftTime holds.
            int today = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
            // The setup lambda marks January's link to 小明 as already gifted today, so the session
            // starts with that state on the server.
            using (GameSession game = Lobby("Btn_1", g => Server(g).Find("January").FriendLinkTo(20001L).GiftTime = today))
            {
                dynamic friends = game.GetStatic("FriendManager", "instance");
                Assert.False((bool)friends.GetFriendBarByDBID(20001L).giftBtn.gameObject.activeSelf);
                Assert.True((bool)friends.GetFriendBarByDBID(10002L).giftBtn.gameObject.activeSelf);
                game.Do("click MailBtn");
                game.Do("wait 1");
                game.Do("click FrdMailBar(Clone)");
                // Opening 小明's gift mail when a gift was already given today sends nothing back
                // and only shows this hint.
                Assert.Contains("UIHint(Clone): 今日已送礼包，明天再来吧！", game.Show());
                game.Do("wait 1");
                Assert.Null(MailTitled(Server(game).Find("xiaoming"), "好友礼包"));
                // The mail's own 100 coins are still collected, 15800 + 100 = 15900, even though
                // no gift went back to 小明.
                Assert.Equal(15900, (int)Server(game).Find("January").Gold);
                game.AssertNoExceptions();
            }
        }

        [Fact]
        public void AFriendComingAndGoingIsAnnounced()
        {
            using (GameSession game = Lobby())
            {
                game.CallStatic("StandIn.Server.GameServer", "CallClient", "January", "onFriendStatus", new object[] { 10002L, 1 });
                game.Do("wait 0.5");
                string screen = game.Show();
                Assert.Contains("您的好友<color=#FF6347>February</color>已上线", screen);
                // February coming online makes both friends online, so 2/2; 小明 then going offline
                // gives 1/2.
                Assert.Contains("FriendList/friendOnlineStateText: 2/2", screen);
                game.CallStatic("StandIn.Server.GameServer", "CallClient", "January", "onFriendStatus", new object[] { 20001L, 0 });
                game.Do("wait 0.5");
                screen = game.Show();
                Assert.Contains("您的好友<color=#FF6347>小明</color>已下线", screen);
                Assert.Contains("FriendList/friendOnlineStateText: 1/2", screen);
                dynamic friends = game.GetStatic("FriendManager", "instance");
                Assert.Equal("Online", friends.GetFriendBarByDBID(10002L).friendState.ToString());
                Assert.Equal("Offline", friends.GetFriendBarByDBID(20001L).friendState.ToString());
                game.AssertNoExceptions();
            }
        }

        [Theory]
        [InlineData("acceptBtn", true)]
        [InlineData("refuseBtn", false)]
        public void AFriendRequestIsAnswered(string button, bool accepted)
        {
            using (GameSession game = Lobby())
            {
                dynamic january = Server(game).Find("January");
                // 汤姆's pending application lights the friend button's dot before the list is
                // opened.
                Assert.Equal(1f, DotScale(game, "UIRoot/mainScreen/Scene/MenuBtns/FriendBtn/NewHint"), 3);
                game.Do("click FriendBtn");
                game.Do("wait 1");
                game.Do("click FriendApplyBtn");
                Assert.Contains("FriendApplyBar(Clone)/nameText: <color=#FF6347>汤姆</color> 请求添加好友", game.Show());
                game.Do("click FriendApplyBar(Clone)/" + button);
                game.Do("wait 1");
                string screen = game.Show();
                Assert.DoesNotContain("请求添加好友", screen);
                // Answering the only application either way clears both the bar and the dot.
                Assert.Equal(0f, DotScale(game, "UIRoot/mainScreen/Scene/MenuBtns/FriendBtn/NewHint"), 3);
                // The application is removed from January's server list whether it was accepted or
                // refused.
                Assert.DoesNotContain(20003L, (IEnumerable<long>)january.FriendApplications);
                Assert.Equal(accepted, january.FriendLinkTo(20003L) != null);
                Assert.Equal(accepted, screen.Contains("FriendBar(Clone)/nameText: 汤姆"));
                Assert.Equal(accepted, screen.Contains("您与 <color=#FF6347>汤姆</color> 已成为好友"));
                // An accepted 汤姆 raises the total to 3 but not the online count, so the counter
                // reads 1/3 or stays 1/2.
                Assert.Contains("FriendList/friendOnlineStateText: 1/" + (accepted ? 3 : 2), screen);
                game.AssertNoExceptions();
            }
        }

        [Fact]
        public void ChatGoesToTheWorldAndToAFriend()
        {
            using (GameSession game = Lobby())
            {
                game.Do("click ChatBtn");
                game.Do("wait 1");
                game.Do("type chatInput 大家好");
                game.Do("click sendBtn");
                // Simulates another player's world message: channel 0, the sender as name and id
                // joined by a comma, then the text.
                game.CallStatic("StandIn.Server.GameServer", "CallClient", "January", "onShowText", new object[] { 0, "大伟,20004", "一起来跑！" });
                game.Do("wait 0.5");
                string screen = game.Show();
                Assert.Contains("ChatControl/chatTargetText: 世界频道", screen);
                Assert.Contains("ChatLine(Clone): [世界]我：大家好", screen);
                Assert.Contains("ChatLine(Clone): [世界]大伟：一起来跑！", screen);

                // 小明's chat button in the friend list: his note waits there, and the answer is a note to him.
                game.Do("click FriendBtn");
                game.Do("wait 1");
                game.Do("click FriendBar(Clone)/chatBtn");
                game.Do("wait 1");
                screen = game.Show();
                // Opening a friend's chat switches the window to a private conversation that shows
                // only notes with that friend and no world lines.
                Assert.Contains("ChatControl/chatTargetText: 与 小明 私聊", screen);
                Assert.Contains("ChatLine(Clone): 小明：晚上一起跑一局吗？", screen);
                Assert.DoesNotContain("[世界]", screen);
                game.Do("type chatInput 好啊");
                game.Do("click sendBtn");
                Assert.Contains("ChatLine(Clone): 我：好啊", game.Show());
                dynamic notes = Server(game).Find("xiaoming").Notes;
                // The reply is stored as the newest note on 小明's server account, so the last entry
                // is checked.
                Assert.Equal("好啊", (string)notes[notes.Count - 1].Text);
                game.AssertNoExceptions();
            }
        }

        [Fact]
        public void MessagesArrivingWhileTheChatIsClosedAreCountedAndAnnounced()
        {
            using (GameSession game = Lobby())
            {
                const string chatDot = "UIRoot/mainScreen/Scene/MenuBtns/ChatBtn/NewHint";
                game.CallStatic("StandIn.Server.GameServer", "CallClient", "January", "onShowText", new object[] { 0, "大伟,20004", "有人吗" });
                // A friend's note arrives as a dictionary of the sender's id, name, text and time,
                // sent while the chat window is still closed.
                game.CallStatic("StandIn.Server.GameServer", "CallClient", "January", "onFriendRecvNoteResp",
                    new object[] { new Dictionary<string, object> { { "dbid", 20001L }, { "name", "小明" }, { "text", "在吗？" }, { "time", 0 } } });
                game.Do("wait 0.5");
                Assert.Contains("好友 <color=#FF6347>小明</color> 给您发来了消息", game.Show());
                // Messages that arrive while the chat is closed light the chat button's dot, and
                // opening the chat clears it.
                Assert.Equal(1f, DotScale(game, chatDot), 3);
                game.Do("click ChatBtn");
                game.Do("wait 1");
                Assert.Equal(0f, DotScale(game, chatDot), 3);
                Assert.Contains("ChatLine(Clone): [世界]大伟：有人吗", game.Show());
                game.Do("click FriendChatBtn");
                Assert.Contains("ChatLine(Clone): 小明：在吗？", game.Show());
                game.AssertNoExceptions();
            }
        }

        [Theory]
        [InlineData("", "请输入聊天内容！")]
        [InlineData("一二三四五六七八九十一二三四五六七八九十一二三四五六七八九十一二三四五六七八九十多出来的字", null)]
        public void WhatIsTypedIsCheckedBeforeItIsSent(string typed, string hint)
        {
            using (GameSession game = Lobby())
            {
                game.Do("click ChatBtn");
                game.Do("wait 1");
                game.Do("type chatInput " + typed);
                game.Do("click sendBtn");
                game.Do("wait 0.2");
                string screen = game.Show();
                if (hint != null)
                {
                    Assert.Contains("UIHint(Clone): " + hint, screen);
                    Assert.DoesNotContain("ChatLine(Clone)", screen);
                }
                else
                {
                    // At most 40 characters go out.
                    Assert.Contains("ChatLine(Clone): [世界]我：一二三", screen);
                    // The sent line must end right after the 40th character, 十, with nothing after
                    // it before the newline.
                    Assert.Contains("八九十\n", screen);
                    Assert.DoesNotContain("多出来", screen);
                }
                game.AssertNoExceptions();
            }
        }
    }
}
