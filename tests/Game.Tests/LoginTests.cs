using Xunit;

namespace Game.Tests
{
    public class LoginTests
    {
        [Fact]
        public void LoginScreenShowsVersionTestAccountsAndAnnouncement()
        {
            using (GameSession game = new GameSession())
            {
                string screen = game.Show();
                Assert.Contains("bundleVersionText: Version: 0.7.15.10", screen);
                Assert.Contains("Btn_1/Text: January", screen);
                Assert.Contains("Btn_9/Text: September", screen);
                Assert.Contains("noticePanel/Title: 公告", screen);
                game.AssertNoExceptions();
            }
        }

        [Fact]
        public void TestAccountLoginGoesThroughTheLoadingScene()
        {
            using (GameSession game = new GameSession())
            {
                game.Do("click Btn_1");
                game.WaitForScene("PVELoadingScene");
                Assert.Contains("login January", game.All);
            }
        }
    }
}
