/*
 * These xUnit tests run a practice race in a GameSession and check what skills, buffs and track
 * pieces do to the runners, measured through positions, speeds, states and buff values read
 * through dynamic and reflection. Armed unlocks one skill and waits until a prop box puts a skill
 * in the slot, RunTo advances time until the main runner reaches a world x, and Speed measures
 * distance over a wait. Several tests call ReleaseSkill or AddBuff on a racer directly instead of
 * waiting for the AI or a prop box, so the effect can be timed. Enum, JumpEnabled and Active look
 * up game types by name at run time. Each test ends with AssertNoExceptions.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace Game.Tests
{
    /// <summary>Skills, traps and buffs in the practice race, and the track pieces that act on the runner.</summary>
    public class SkillTests
    {
        /// <summary>
        /// Returns the racer's CharacterAttribute component, which holds its role and skill levels.
        /// </summary>
        static dynamic Attr(GameSession game, dynamic racer) { return racer.GetComponent(game.Type("CharacterAttribute")); }

        /// <summary>
        /// Only x is used for progress along the track; y is read separately where height matters.
        /// </summary>
        static float X(dynamic racer) { return (float)racer.position.x; }

        /// <summary>The racing rivals ahead of the main player, nearest first.</summary>
        static List<dynamic> Ahead(GameSession game)
        {
            // Keeps the racers whose x is greater than the main player's, so the main player and
            // anyone behind are left out; the list can be empty.
            List<dynamic> ahead = Race.Racers(game).FindAll(r => X(r) > X(Race.Main(game)));
            ahead.Sort((a, b) => X(a).CompareTo(X(b)));
            return ahead;
        }

        /// <summary>June races with only the skills whose level is given unlocked, and runs until the first prop box
        /// puts one of them in the first slot.</summary>
        static GameSession Armed(params int[] levels)
        {
            // Each entry of skillLevels is a skill's level, and 0 keeps it locked, so Armed(1, 0,
            // 0, 0, 0, 0) leaves only the first skill to come out of a prop box.
            GameSession game = Race.Running();
            Attr(game, Race.Main(game)).skillLevels = new List<int>(levels);
            // Waits at most 40 × 0.5 = 20 seconds of game time for the skill button to become
            // usable.
            for (int i = 0; i < 40 && !(bool)Race.Input(game).skillReleaseEnable; i++) game.Do("wait 0.5");
            Assert.True((bool)Race.Input(game).skillReleaseEnable);
            return game;
        }

        /// <summary>Waits until the main player reaches x (world).</summary>
        static void RunTo(GameSession game, float x)
        {
            // Steps in 0.02-second waits, at most 3000 of them (60 seconds), so a runner that
            // never reaches x does not hang the test.
            for (int i = 0; i < 3000 && X(Race.Main(game)) < x; i++) game.Do("wait 0.02");
        }

        static float Speed(GameSession game, float seconds)
        {
            float from = X(Race.Main(game));
            // Invariant culture writes 0.5 as "0.5", which the wait command expects, whatever the
            // machine's culture.
            game.Do("wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture));
            // Units per second; for example a move of 3 units over 0.5 seconds gives 6.
            return (X(Race.Main(game)) - from) / seconds;
        }

        /// <summary>
        /// Parses an enum value of a game type looked up by name, so tests can pass game enum
        /// values without compiling against the game.
        /// </summary>
        static object Enum(GameSession game, string type, string name) { return System.Enum.Parse(game.Type(type), name); }

        // ---- the jobs ---------------------------------------------------------------------------------------

        [Fact]
        public void TheMasterBallFromTheSlotKnocksOutTheRivalAheadWhichFallsBehind()
        {
            // The racer knocked out by the ball stays in place, to one decimal, for 3 seconds
            // while the main runner passes it by more than 5 units, and is running again 3 seconds
            // later.
            using (GameSession game = Armed(1, 0, 0, 0, 0, 0))
            {
                Assert.Equal("MasterBallIcon", (string)Race.Input(game).skillSprite.CurrentSprite.name);
                game.Do("click skillBtn");
                game.Do("wait 1");
                dynamic hit = Race.Racers(game).Find(r => Race.Racer(game, r).currentState.ToString() == "DeathState");
                Assert.NotNull(hit);
                float lying = X(hit);
                game.Do("wait 3");
                Assert.Equal(lying, X(hit), 1);
                Assert.True(X(Race.Main(game)) > lying + 5f);
                game.Do("wait 3");
                Assert.Equal("RunState", Race.Racer(game, hit).currentState.ToString());
                game.AssertNoExceptions();
            }
        }

        [Fact]
        public void AShieldTakesTheMasterBallAndStopsIt()
        {
            using (GameSession game = Armed(1, 0, 0, 0, 0, 0))
            {
                // Each rival gets a 10-second shield before the ball is thrown; afterwards all
                // rivals are still running and the shields total one fewer than the rivals, so
                // exactly one shield was spent.
                object shield = Enum(game, "BuffID", "SHIELD");
                List<dynamic> rivals = Race.Racers(game).FindAll(r => r != Race.Main(game));
                foreach (dynamic rival in rivals) Race.Racer(game, rival).mBuffMgr.AddBuff(null, (dynamic)shield, 10f, "1", null, null);
                game.Do("click skillBtn");
                game.Do("wait 1");
                int shields = 0;
                foreach (dynamic rival in rivals)
                {
                    Assert.Equal("RunState", Race.Racer(game, rival).currentState.ToString());
                    shields += (int)Race.Racer(game, rival).ShieldNum;
                }
                Assert.Equal(rivals.Count - 1, shields);
                // The ball that hit the shield lies on the ground and goes back to the pool.
                game.Do("wait 1.5");
                // FindObjectsOfType returns only active objects, so an empty result means no ball
                // is left in play.
                Assert.Empty((System.Collections.IEnumerable)Active(game, "MasterBall"));
                game.AssertNoExceptions();
            }
        }

        [Fact]
        public void YarnDroppedByTheRivalAheadTiesTheRunnerThenLetsGo()
        {
            using (GameSession game = Race.Running())
            {
                dynamic main = Race.Racer(game, Race.Main(game));
                // The speed without any effect is measured first, so the slowdown and the recovery
                // can be compared with it.
                float free = Speed(game, 1f);
                // The rival in front uses its yarn skill, as its AI does when it leads.
                Assert.True((bool)Race.Racer(game, Ahead(game)[0]).ReleaseSkill(2, 1));
                string tied = null;
                // Polls every 0.05 seconds, for at most 5 seconds, until the main runner's
                // stateStyle is Tied.
                for (int i = 0; i < 100 && tied == null; i++)
                {
                    game.Do("wait 0.05");
                    if (main.stateStyle.ToString() == "Tied") tied = "Tied";
                }
                Assert.Equal("Tied", tied);
                // While tied the runner must move below 90% of its free speed; after 3 seconds it
                // is free again and its speed matches the first reading to one decimal.
                Assert.True(Speed(game, 0.5f) < free * 0.9f);
                game.Do("wait 3");
                Assert.Equal("Normal", main.stateStyle.ToString());
                Assert.Equal(free, Speed(game, 1f), 1);
                game.AssertNoExceptions();
            }
        }

        [Fact]
        public void TheSkateboardSpeedsTheRunnerUpForItsTimeThenEnds()
        {
            // The third skill alone is unlocked, so the slot holds the skateboard.
            using (GameSession game = Armed(0, 0, 1, 0, 0, 0))
            {
                dynamic main = Race.Racer(game, Race.Main(game));
                float before = Speed(game, 0.5f);
                game.Do("click skillBtn");
                Assert.Equal("Skate", main.stateStyle.ToString());
                // Level 1: one more unit a second for 3 seconds, and one shield.
                Assert.Equal(before + 1f, Speed(game, 1f), 1);
                Assert.Equal(1, (int)main.ShieldNum);
                // The first speed reading already took 1 of the 3 seconds, so 2 more seconds end
                // the boost, which clears the added speed and the shield.
                game.Do("wait 2");
                Assert.Equal("Normal", main.stateStyle.ToString());
                Assert.Equal(0f, (float)main.AddBuffSpeed);
                Assert.Equal(0, (int)main.ShieldNum);
                Assert.Equal(before, Speed(game, 1f), 1);
                game.AssertNoExceptions();
            }
        }

        [Fact]
        public void LeavesSlowTheRivalsAheadAndTheSlowWearsOff()
        {
            // The fifth skill is armed; only racers whose SubBuffSpeed fell below 1 count as
            // slowed, and the main player must not be among them.
            using (GameSession game = Armed(0, 0, 0, 0, 1, 0))
            {
                game.Do("click skillBtn");
                game.Do("wait 0.5");
                List<dynamic> slowed = Race.Racers(game).FindAll(r => (float)Race.Racer(game, r).SubBuffSpeed < 1f);
                Assert.NotEmpty(slowed);
                Assert.DoesNotContain(Race.Main(game), slowed);
                // Level 1: 30% slower for 2 seconds.
                foreach (dynamic rival in slowed) Assert.Equal(0.7f, (float)Race.Racer(game, rival).SubBuffSpeed, 3);
                game.Do("wait 2");
                // After 2 seconds every slowed rival is back to a factor of 1.
                foreach (dynamic rival in slowed) Assert.Equal(1f, (float)Race.Racer(game, rival).SubBuffSpeed, 3);
                game.AssertNoExceptions();
            }
        }

        [Fact]
        public void TheMagnetPullsStarsInAndTheBeltsAndTheMonsterActOnTheRunner()
        {
            using (GameSession game = Race.Running())
            {
                // The main player's record counts the stars picked up during the race.
                dynamic record = game.GetStatic("CharacterAttributeOfMainPlayer", "instance");
                // The first chunk starts at 20: the magnet at 24, five stars high above the road at 28..31.
                RunTo(game, 32f);
                Assert.NotNull(Race.Main(game).GetComponentInChildren(game.Type("PropMagnetic")));
                // At least the five high stars must be picked up, which the runner can only reach
                // with the magnet; 13 is the upper bound the test allows.
                Assert.InRange((int)record.getStar, 5, 13);
                Assert.Equal(-1.3f, (float)Race.Main(game).position.y, 1);
                float run = Speed(game, 1f);
                // The belts: faster on 78..84, slower on 100..106.
                RunTo(game, 79f);
                // The belt adds 2 units a second on the fast stretch and halves the speed on the
                // slow one; past 106 the speed is back to the plain run.
                Assert.Equal(run + 2f, Speed(game, 0.5f), 1);
                RunTo(game, 101f);
                Assert.Equal(run / 2f, Speed(game, 0.5f), 1);
                RunTo(game, 108f);
                Assert.Equal(run, Speed(game, 0.5f), 1);
                // Running into the monster (at 160) knocks the runner out.
                RunTo(game, 158f);
                // The second after reaching 158 lets the runner meet the monster at 160.
                game.Do("wait 1");
                Assert.Equal("DeathState", Race.State(game));
                game.AssertNoExceptions();
            }
        }

        // ---- the rules they rest on ---------------------------------------------------------------------------

        [Fact]
        public void LandingOnTheSpringLaunchesTheRunnerAndJumpingOnTheMonsterCrushesIt()
        {
            using (GameSession game = Race.Running())
            {
                // The second chunk starts at 120: the spring at 126, the monster at 160.
                RunTo(game, 123.2f);
                float ground = (float)Race.Main(game).position.y;
                game.Do("click JumpBtn");
                float top = ground;
                // Samples the height every 0.02 seconds for 1.2 seconds and keeps the highest
                // point reached.
                for (int i = 0; i < 60; i++)
                {
                    game.Do("wait 0.02");
                    top = Math.Max(top, (float)Race.Main(game).position.y);
                }
                // A jump alone rises 2; the spring sends the runner 4 up.
                Assert.True(top - ground > 3.5f, "rose " + (top - ground));
                // Jumping at 157.5 carries the runner onto the monster at 160, so it is still
                // running and past 161 1.5 seconds later.
                RunTo(game, 157.5f);
                game.Do("click JumpBtn");
                game.Do("wait 1.5");
                Assert.NotEqual("DeathState", Race.State(game));
                Assert.True(X(Race.Main(game)) > 161f);
                game.AssertNoExceptions();
            }
        }

        [Fact]
        public void AnElectrodeDroppedBehindKnocksOutTheRacerThatRunsIntoIt()
        {
            using (GameSession game = Race.Running())
            {
                // A rival of the first role drops its electrode in front of June.
                dynamic rival = Ahead(game)[0];
                Attr(game, rival).roleID = (dynamic)Enum(game, "BaseCharacterID", "Dust");
                Attr(game, rival).skillLevels = new List<int> { 1, 1, 1, 1, 1, 1 };
                Assert.True((bool)Race.Racer(game, rival).ReleaseSkill(2, 1));
                game.Do("wait 1");
                Assert.Equal("DeathState", Race.State(game));
                // The electrode that went off is back in the pool.
                Assert.Empty((System.Collections.IEnumerable)Active(game, "Electrode"));
                game.AssertNoExceptions();
            }
        }

        [Theory]
        [InlineData("Ninja", 2)]
        [InlineData("Chip", 1)]
        public void CookiesSlowAndTheMessFieldTakesTheJumpsForTheirTime(string role, int skill)
        {
            using (GameSession game = Race.Running())
            {
                dynamic main = Race.Racer(game, Race.Main(game));
                // The second rival ahead is used, so the effect is set down in front of the main
                // runner.
                dynamic rival = Ahead(game)[1];
                Attr(game, rival).roleID = (dynamic)Enum(game, "BaseCharacterID", role);
                Attr(game, rival).skillLevels = new List<int> { 1, 1, 1, 1, 1, 1 };
                float ground = (float)Race.Main(game).position.y;
                Assert.True((bool)Race.Racer(game, rival).ReleaseSkill(skill, 1));
                bool met = false;
                // Polls for at most 3 seconds until either effect shows: a slowdown factor below 1
                // or the first jump taken away.
                for (int i = 0; i < 60 && !met; i++)
                {
                    game.Do("wait 0.05");
                    met = (float)main.SubBuffSpeed < 1f || !JumpEnabled(game);
                }
                Assert.True(met);
                // While the jump is taken, pressing it must leave the runner in RunState; when the
                // row only slows, this step is skipped.
                if (!JumpEnabled(game))
                {
                    game.Do("click JumpBtn");
                    Assert.Equal("RunState", Race.State(game));
                }
                // After 3.5 seconds both effects have worn off, so the speed factor is 1 and a
                // jump gives JumpOnceState again.
                game.Do("wait 3.5");
                Assert.Equal(1f, (float)main.SubBuffSpeed, 3);
                Assert.Equal(0, (int)main.ShieldNum);
                game.Do("click JumpBtn");
                Assert.Equal("JumpOnceState", Race.State(game));
                game.AssertNoExceptions();
            }
        }

        /// <summary>Whether the main player's first jump is allowed (no buff has taken it).</summary>
        static bool JumpEnabled(GameSession game)
        {
            object main = Race.Racer(game, Race.Main(game));
            // Reads the private field mOperateEnable of Character by reflection; it holds one flag
            // per OperateType, indexed by the enum's integer value.
            bool[] enabled = (bool[])game.Type("Character").GetField("mOperateEnable", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(main);
            return enabled[(int)Enum(game, "OperateType", "JUMPONE")];
        }

        [Fact]
        public void SilenceHitsTheLeaderAndItsSkillsComeBackWhenItWearsOff()
        {
            using (GameSession game = Race.Running())
            {
                dynamic main = Race.Racer(game, Race.Main(game));
                // The main runner is given the Ninja role with all skills at level 1, so skill 4
                // is the silence; the leader is the racer ranked 0 by CharacterMessage.intance.
                Attr(game, Race.Main(game)).roleID = (dynamic)Enum(game, "BaseCharacterID", "Ninja");
                Attr(game, Race.Main(game)).skillLevels = new List<int> { 1, 1, 1, 1, 1, 1 };
                dynamic leader = Race.Racer(game, ((dynamic)game.GetStatic("CharacterMessage", "intance")).GetRankTarget(0));
                Assert.True((bool)main.ReleaseSkill(4, 1));
                bool silenced = false;
                for (int i = 0; i < 40 && !silenced; i++)
                {
                    game.Do("wait 0.05");
                    // Each poll tries the leader's skill 2, and a false result is taken as the
                    // sign that the silence has landed.
                    silenced = !(bool)leader.ReleaseSkill(2, 1);
                }
                Assert.True(silenced);
                // Level 1 silences for 2.05 seconds.
                game.Do("wait 2.1");
                Assert.True((bool)leader.ReleaseSkill(2, 1));
                game.AssertNoExceptions();
            }
        }

        [Fact]
        public void BuffsOfOneKindReplaceEachOtherOtherKindsStackAndADeathEndsThemAll()
        {
            using (GameSession game = Race.Running())
            {
                dynamic main = Race.Racer(game, Race.Main(game));
                dynamic buffs = main.mBuffMgr;
                // ADDSPEED and SUBSPEED are the two speed buffs and DECEMAGIC the cookie slow; the
                // strings are the values passed to each buff.
                object add = Enum(game, "BuffID", "ADDSPEED"), sub = Enum(game, "BuffID", "SUBSPEED"), cookie = Enum(game, "BuffID", "DECEMAGIC");
                Assert.NotNull(buffs.AddBuff(null, (dynamic)add, 5f, "1", null, null));
                // A second ADDSPEED replaces the first instead of adding to it: the added speed is
                // 2, not 3, and it lasts only the new 1 second.
                Assert.NotNull(buffs.AddBuff(null, (dynamic)add, 1f, "2", null, null));
                Assert.Equal(2f, (float)main.AddBuffSpeed);
                Assert.NotNull(buffs.AddBuff(null, (dynamic)sub, 5f, "0.5", null, null));
                Assert.NotNull(buffs.AddBuff(null, (dynamic)cookie, 5f, "0.2", null, null));
                // A second cookie buff while the first is active returns null, and the slow and
                // the cookie together bring the factor to 0.4.
                Assert.Null(buffs.AddBuff(null, (dynamic)cookie, 5f, "0.2", null, null));
                Assert.Equal(0.4f, (float)main.SubBuffSpeed, 3);
                // After 1.1 seconds the 1-second speed buff has ended, which shows the 5-second
                // one it replaced is gone too, while the 5-second slows still hold.
                game.Do("wait 1.1");
                Assert.Equal(0f, (float)main.AddBuffSpeed);
                Assert.Equal(0.4f, (float)main.SubBuffSpeed, 3);
                // The death ends every buff, so the factor returns to 1, and a new buff is refused
                // with null while the racer is dead.
                main.DeathEvent((dynamic)Enum(game, "DeathStyle", "Hit"), null, (dynamic)Enum(game, "SkillName", "Null"), 0f, 0);
                Assert.Equal("DeathState", Race.State(game));
                Assert.Equal(1f, (float)main.SubBuffSpeed, 3);
                Assert.Null(buffs.AddBuff(null, (dynamic)add, 5f, "1", null, null));
                game.AssertNoExceptions();
            }
        }

        static object Active(GameSession game, string type)
        {
            // Calls the parameterless generic UnityEngine.Object.FindObjectsOfType for a type
            // found by name; the result is an array of the active objects of that type.
            return game.Type("UnityEngine.Object").GetMethod("FindObjectsOfType", Type.EmptyTypes).MakeGenericMethod(game.Type(type)).Invoke(null, null);
        }
    }
}
