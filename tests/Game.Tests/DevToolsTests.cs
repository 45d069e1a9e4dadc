/*
 * Starts the developer scenes GMCharacter and GMMount in their own GameSession and checks what
 * they show, what they log, and the log files they write under the engine's DataPath.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Game.Tests
{
    /// <summary>The developer test scenes and debug tools, from the start.</summary>
    public class DevToolsTests
    {
        [Fact]
        public void CharacterTestSceneShowsACharacterAndPlaysItsSkillsWithTheDebugWindowAndLogFile()
        {
            // createButton makes the character named GM; choosing skill3Button and pressing C
            // plays its skills, whose names reach both game.All and outLog.txt in DataPath.
            using (GameSession game = new GameSession("GMCharacter"))
            {
                game.Do("click createButton");
                Assert.Contains("Player(Clone)/People/DisplayName: GM", game.Show());
                game.Do("click skill3Button");
                game.Do("key C");
                game.Do("wait 1");
                Assert.Contains("Skill Name : Skateboard", game.All);
                Assert.Contains("Skill Name : Chainsaw", game.All);
                game.AssertNoExceptions();
                string screen = game.Show();
                Assert.Contains("GUI:  skill3Button", screen);
                string file = Path.Combine((string)game.GetStatic("StandIn.Engine", "DataPath"), "outLog.txt");
                Assert.Contains("Skill Name : Chainsaw", File.ReadAllText(file));

                // The character made is the race's main player: the start counts down and it runs.
                game.Do("click startButton");
                game.Do("wait 5");
                Assert.Equal("RunState", Race.State(game));
                game.AssertNoExceptions();
            }
        }

        [Fact]
        public void MountTestSceneShowsAMountAndPlaysItsRunWithTheRunLoggedToAFile()
        {
            using (GameSession game = new GameSession("GMMount"))
            {
                // spawButton makes Bear(Clone) at x = -20, and within half a second of game time
                // it reaches x = 0, both compared to three decimal places.
                game.Do("click spawButton");
                dynamic mount = game.CallStatic("UnityEngine.GameObject", "Find", "Bear(Clone)");
                Assert.Equal(-20f, (float)mount.transform.position.x, 3);
                game.Do("wait 0.5");
                Assert.Equal(0f, (float)mount.transform.position.x, 3);
                game.Do("click animButton");
                // quit ends the session so the JSON log is finished; exactly one MyGame.*.json
                // file must exist, and it records the animButton click.
                game.Do("quit");
                game.AssertNoExceptions();
                string folder = (string)game.GetStatic("StandIn.Engine", "DataPath");
                string log = File.ReadAllText(Directory.GetFiles(folder, "MyGame.*.json").Single());
                Assert.Contains("\"l\":\"animButton\"", log);
                // Quitting closes the log: the file is whole JSON.
                System.Text.Json.JsonDocument.Parse(log.TrimStart('\uFEFF')).Dispose();
            }
        }
    }
}
