/*
 * Plays the first-login tutorial for a new account, either by following each prompt in order or by
 * skipping it, and checks how the server records the outcome. The account is looked up on the
 * server by the device's unique identifier. Both tests also check that the game's time scale is
 * back to normal once the lobby scene loads.
 */
using Xunit;
using static Game.Tests.GameSession;

namespace Game.Tests
{
    public class TutorialTests
    {

        /// <summary>
        /// The server keys this account by the device's unique identifier.
        /// </summary>
        static string Device(GameSession game) { return (string)game.GetStatic("UnityEngine.SystemInfo", "deviceUniqueIdentifier"); }

        /// <summary>Waits for the guide's prompt, lets its tap delay pass, then does what it asks.</summary>
        static void Follow(GameSession game, string prompt, string action)
        {
            // The 0.5 s wait after the prompt appears lets the guide's tap delay pass, so the
            // action is not swallowed.
            Race.WaitForText(game, prompt);
            game.Do("wait 0.5");
            game.Do(action);
        }

        [Fact]
        public void FirstLoginPlaysTheTutorialToItsEndAndGoesOnToTheLobby()
        {
            using (GameSession game = new GameSession())
            {
                game.Do("click Btn_other");
                game.WaitForScene("GameScene");
                Follow(game, "欢迎来到", "key Mouse0");
                Follow(game, "遇到障碍物了", "key Mouse0");
                Follow(game, "再次点击进行二连跳", "key Mouse0");
                Follow(game, "吃掉前面那个彩色球", "key Mouse0");
                Follow(game, "是滑板技能", "key Mouse0");
                Follow(game, "点击技能图标使用技能", "click skillBtn");
                Follow(game, "这是敌人释放的地雷技能", "key Mouse0");
                Follow(game, "你被敌人击杀了", "key Mouse0");
                Follow(game, "使用你的大招精灵冲击", "click skillBtn");
                Follow(game, "他们竟然使用坐骑", "key Mouse0");
                Follow(game, "坐骑能量已集满", "click PetBtn");
                Follow(game, "再次点击坐骑可以释放坐骑", "click PetBtn");
                // The back-to-menu button may not be active yet, so the click is retried every 0.5
                // s, up to 40 times, which is about 20 seconds.
                for (int i = 0; i < 40 && game.Do("click backMenuBtn").Contains("no active object"); i++) game.Do("wait 0.5");

                // SpecialData "0,1" records a tutorial that was finished; a skipped one is
                // recorded as "0,2".
                Assert.Equal("0,1", (string)Server(game).Find(Device(game)).SpecialData);
                game.WaitForScene("UIScene");
                // A timeScale of 1 shows that play runs normally in the lobby again after the
                // tutorial.
                Assert.Equal(1f, (float)game.GetStatic("UnityEngine.Time", "timeScale"));
                game.AssertNoExceptions();
            }
        }

        [Fact]
        public void SkipButtonLeavesTheTutorialAndTheServerRecordsIt()
        {
            using (GameSession game = new GameSession())
            {
                game.Do("click Btn_other");
                game.WaitForScene("GameScene");
                Race.WaitForText(game, "欢迎来到");
                game.Do("click skipBtn");
                game.WaitForScene("UIScene");
                Assert.Equal("0,2", (string)Server(game).Find(Device(game)).SpecialData);
                // Skipped from a prompt, which had paused play: the lobby's time runs.
                Assert.Equal(1f, (float)game.GetStatic("UnityEngine.Time", "timeScale"));
                game.AssertNoExceptions();
            }
        }
    }
}
