/*
 * Drives a running game through a GameSession to check the practice race: the countdown, the
 * finish and result screen, the rank labels, skills, the pet, jumps and shields. The static Race
 * helpers hold the shared steps: Practice clicks through the lobby into the race scene, Running
 * adds the countdown, and the other helpers read racers and singletons by reflection and dynamic
 * access. Each test opens its own session, waits in game time through Do("wait …"), reads state,
 * and ends with AssertNoExceptions before the session is disposed.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace Game.Tests
{
    /// <summary>Driving a race: reaching the practice race from the lobby and reading the racers.</summary>
    static class Race
    {
        /// <summary>Waits (game time) until the screen shows the text; returns the screen.</summary>
        public static string WaitForText(GameSession game, string text, float seconds = 60f)
        {
            // The screen is read once before the loop, so text that is already shown returns at
            // once with no wait.
            string screen = game.Show();
            // Each pass waits 0.2 s, so the default 60 s allows up to 300 waits; the loop ends as
            // soon as the text appears.
            for (float t = 0; t < seconds && !screen.Contains(text); t += 0.2f)
            {
                game.Do("wait 0.2");
                screen = game.Show();
            }
            // Reached on a timeout as well, so a text that never appears fails the test here
            // rather than returning a stale screen.
            Assert.Contains(text, screen);
            return screen;
        }

        /// <summary>June (who has a pet) opens the level hint in the lobby and confirms: the practice race loads.</summary>
        public static GameSession Practice()
        {
            GameSession game = new GameSession();
            // Each WaitForScene comes before the clicks meant for the new scene, and the short
            // waits give its buttons time to appear.
            game.Do("click Btn_6");
            game.WaitForScene("UIScene");
            game.Do("wait 1");
            game.Do("click LevelModeBtn");
            game.Do("wait 0.5");
            game.Do("click LevelHintConfirmBtn");
            game.WaitForScene("GameScene");
            return game;
        }

        /// <summary>Waits out the countdown.</summary>
        public static GameSession Running()
        {
            GameSession game = Practice();
            // 3.5 s is past the countdown: the first test sees no movement 2 s after loading but
            // movement by 4 s.
            game.Do("wait 3.5");
            return game;
        }

        /// <summary>
        /// Returns the main player's transform, not its Character; Racer turns a transform into its
        /// Character component.
        /// </summary>
        public static dynamic Main(GameSession game) { return ((dynamic)game.GetStatic("CharacterAttributeOfMainPlayer", "instance")).mainPlayer; }

        public static dynamic Racer(GameSession game, dynamic transform) { return transform.GetComponent(game.Type("Character")); }

        public static List<dynamic> Racers(GameSession game)
        {
            List<dynamic> all = new List<dynamic>();
            // Copies each racer transform into a list, so callers can count it and use Find.
            foreach (dynamic t in ((dynamic)game.GetStatic("CharacterMessage", "intance")).character) all.Add(t);
            return all;
        }

        public static string State(GameSession game) { return Racer(game, Main(game)).currentState.ToString(); }

        /// <summary>A private field of a singleton's instance (its static "instance").</summary>
        public static object Private(GameSession game, string type, string field)
        {
            object instance = game.GetStatic(type, "instance");
            // Reflection reads a non-public field that dynamic access cannot reach; GetField here
            // looks only at fields declared on that type itself.
            return game.Type(type).GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(instance);
        }

        public static dynamic Input(GameSession game) { return game.GetStatic("CharacterMainPlayrtInputAndOutput", "intance"); }
    }

    public class RaceTests
    {
        [Fact]
        public void PracticeRaceCountsDownRunsToTheFinishShowsTheResultAndGoesBack()
        {
            using (GameSession game = Race.Practice())
            {
                // Still in the countdown: the player must not move, and the sign must be shown.
                float start = (float)Race.Main(game).position.x;
                game.Do("wait 2");
                Assert.Equal(start, (float)Race.Main(game).position.x);
                Assert.True((bool)((dynamic)game.GetStatic("GameManager", "intance")).sign.activeSelf);
                game.Do("wait 2");
                // By 4 s after loading the race is running, so the player has covered more than 2
                // units.
                Assert.True((float)Race.Main(game).position.x > start + 2f);
                foreach (dynamic racer in Race.Racers(game)) Assert.Equal("RunState", Race.Racer(game, racer).currentState.ToString());

                // Waits at most 130 s, one second at a time, for the main racer to finish; the
                // rank is read only after that.
                for (int i = 0; i < 130 && !(bool)Race.Racer(game, Race.Main(game)).isEndRace; i++) game.Do("wait 1");
                int rank = (int)Race.Racer(game, Race.Main(game)).rank;
                Assert.InRange(rank, 1, 4);
                // The rank on the Character and the one on the player's attribute singleton must
                // agree.
                Assert.Equal(rank, (int)((dynamic)game.GetStatic("CharacterAttributeOfMainPlayer", "instance")).rank);
                game.Do("wait 5");
                // Fourth place fails the level (the failure cup); a better place with a goal met shows the rank.
                dynamic levelEnd = game.GetStatic("LevelEndStat", "instance");
                Assert.True((bool)levelEnd.transform.FindChild("Panel").gameObject.activeSelf);
                // The branch follows which panel is shown; the failed panel is accepted only for
                // rank 4, and otherwise the rank sprite is named after the rank, for example
                // Rank_2.
                if ((bool)levelEnd.FailedPanel.activeSelf)
                {
                    Assert.Equal(4, rank);
                    game.Do("click FailedConfirmBtn");
                }
                else
                {
                    Assert.Equal("Rank_" + rank, (string)levelEnd.RankNumSprite.CurrentSprite.name);
                    game.Do("click ConfirmBtn");
                }
                game.WaitForScene("UIScene");
                game.AssertNoExceptions();
            }
        }

        [Fact]
        public void RivalsRaceAndTheRankLabelsFollowThePositions()
        {
            using (GameSession game = Race.Running())
            {
                // Ten seconds of running must carry every racer past x = 30.
                game.Do("wait 10");
                List<dynamic> racers = Race.Racers(game);
                Assert.Equal(4, racers.Count);
                foreach (dynamic racer in racers) Assert.True((float)racer.position.x > 30f);
                dynamic ranks = game.GetStatic("ShowRoleRankInGame", "instance");
                for (int i = 0; i < racers.Count; i++)
                {
                    int ahead = 0;
                    foreach (dynamic other in racers) if ((float)other.position.x > (float)racers[i].position.x) ahead++;
                    // The number of racers ahead picks the label slot: a racer with two others
                    // ahead must sit at the y of slot 2, the third slot, to 3 decimals.
                    Assert.Equal((float)ranks.roleNameTextPos[ahead].position.y, (float)ranks.roleNameTexts[i].transform.position.y, 3);
                }
                int mainAhead = 0;
                foreach (dynamic other in racers) if ((float)other.position.x > (float)Race.Main(game).position.x) mainAhead++;
                // The shown rank is racers ahead plus one, so one racer ahead of the main player
                // gives "2/".
                Assert.Contains("progressText_1: 比赛名次 " + (mainAhead + 1) + "/", game.Show());
                game.AssertNoExceptions();
            }
        }

        [Fact]
        public void PropBoxGivesARandomSkillAndFiringItReleasesIt()
        {
            using (GameSession game = Race.Running())
            {
                // Polls every 0.5 s for up to 15 s for a prop box to grant a skill.
                for (int i = 0; i < 30 && !(bool)Race.Input(game).skillReleaseEnable; i++) game.Do("wait 0.5");
                Assert.True((bool)Race.Input(game).skillSprite.gameObject.activeSelf);
                string icon = (string)Race.Input(game).skillSprite.CurrentSprite.name;
                Assert.EndsWith("Icon", icon);
                game.Do("click skillBtn");
                // Firing clears the release flag and hides the icon at once, and the private skill
                // counter stands at 1.
                Assert.False((bool)Race.Input(game).skillReleaseEnable);
                Assert.False((bool)Race.Input(game).skillSprite.gameObject.activeSelf);
                Assert.Equal(1, (int)Race.Private(game, "CharacterAttributeOfMainPlayer", "skillCount"));
                game.Do("wait 3");
                // A, the skill's key, picks up no star.
                dynamic player = game.GetStatic("CharacterAttributeOfMainPlayer", "instance");
                int stars = (int)player.getStar;
                game.Do("key A");
                // The star count taken before the key press must be unchanged after it.
                Assert.Equal(stars, (int)player.getStar);
                game.AssertNoExceptions();
            }
        }

        [Fact]
        public void StarsFillThePetStarAndThePetButtonSummonsThePet()
        {
            using (GameSession game = Race.Running())
            {
                dynamic energy = game.GetStatic("UIPetEnergyProgress", "instance");
                // The button starts disabled, and a click then must not mount the pet.
                Assert.False((bool)energy.petBtn.enabled);
                game.Do("click PetBtn");
                Assert.False((bool)Race.Racer(game, Race.Main(game)).isMount);
                // Polls every 0.5 s for up to 30 s for enough stars to enable the button.
                for (int i = 0; i < 60 && !(bool)energy.petBtn.enabled; i++) game.Do("wait 0.5");
                // Once enabled, the progress equals the stars the mount needs; summoning the pet
                // resets it to 0.
                Assert.Equal((int)((dynamic)game.GetStatic("CharacterAttributeOfMainPlayer", "instance")).starMountNeed, (int)energy.ProgressNum);
                game.Do("click PetBtn");
                Assert.True((bool)Race.Racer(game, Race.Main(game)).isMount);
                Assert.Equal(0, (int)energy.ProgressNum);
                game.AssertNoExceptions();
            }
        }

        // ---- the rules the race rests on ------------------------------------------------------------------

        [Fact]
        public void DoubleJumpIsAllowedOnceUntilLanding()
        {
            using (GameSession game = Race.Running())
            {
                float ground = (float)Race.Main(game).position.y;
                game.Do("click JumpBtn");
                Assert.Equal("JumpOnceState", Race.State(game));
                // The second click in the air moves the state to JumpTwiceState; the next two
                // clicks must not raise the peak any further.
                game.Do("click JumpBtn");
                Assert.Equal("JumpTwiceState", Race.State(game));
                game.Do("click JumpBtn");
                game.Do("click JumpBtn");
                float top = ground;
                // Samples the height every 0.02 s for 1.2 s to record the peak and let the player
                // land.
                for (int i = 0; i < 60; i++)
                {
                    game.Do("wait 0.02");
                    top = Math.Max(top, (float)Race.Main(game).position.y);
                }
                // One jump (11 up, gravity 30) and one more (10 up) 0.1 s later reach about 2.6; a third would add 1.7.
                Assert.InRange(top - ground, 2.2f, 3.2f);
                Assert.Equal("RunState", Race.State(game));
                // After landing the player is back at the starting height to 2 decimals.
                Assert.Equal(ground, (float)Race.Main(game).position.y, 2);
                // Landing resets the jumps, so two clicks reach JumpTwiceState again.
                game.Do("click JumpBtn");
                game.Do("click JumpBtn");
                Assert.Equal("JumpTwiceState", Race.State(game));
                game.AssertNoExceptions();
            }
        }

        [Fact]
        public void AShieldTakesOneHitAndTheNextHitKills()
        {
            using (GameSession game = Race.Running())
            {
                dynamic main = Race.Racer(game, Race.Main(game));
                // Picks the first racer whose transform is not the main player's, to stand as the
                // attacker.
                dynamic rival = Race.Racers(game).Find(r => r != Race.Main(game));
                object mine = Enum.Parse(game.Type("DeathStyle"), "Mine");
                object skill = Enum.Parse(game.Type("SkillName"), "Mine");
                // The shield is set directly, so the first hit meets exactly one shield.
                main.ShieldNum = 1;
                main.DeathEvent((dynamic)mine, rival, (dynamic)skill, 0f, 0);
                // The shielded hit costs the shield but leaves the racer running; the second hit,
                // with no shield left, kills.
                Assert.Equal("RunState", Race.State(game));
                Assert.Equal(0, (int)main.ShieldNum);
                main.DeathEvent((dynamic)mine, rival, (dynamic)skill, 0f, 0);
                Assert.Equal("DeathState", Race.State(game));
                // Four seconds later the racer must have left DeathState.
                game.Do("wait 4");
                Assert.NotEqual("DeathState", Race.State(game));
                game.AssertNoExceptions();
            }
        }
    }
}
