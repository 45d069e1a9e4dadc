using System.Collections.Generic;
using Xunit;
using static Game.Tests.GameSession;

namespace Game.Tests
{
    /// <summary>The character screen: pets and eggs, costumes, characters and skills, and the lobby guide.</summary>
    public class CharacterTests
    {


        /// <summary>The server's copy of the account's mounts, in slot order (an empty slot is a released one).</summary>
        static string Mounts(dynamic account)
        {
            // Each slot's value is joined with one space, so an emptied slot still adds a
            // separator: three slots with the third released read as Bear + " " + Alpaca + " ",
            // ending in a space.
            List<string> slots = new List<string>();
            foreach (dynamic slot in account.Mounts) slots.Add((string)slot.Value);
            return string.Join(" ", slots);
        }

        /// <summary>The stat bonuses that costumes and the account level give, by kind.</summary>
        static string Bonuses(GameSession game)
        {
            List<string> values = new List<string>();
            // Reads the client's TemporaryData plus map and writes each entry as key, space,
            // value; the costume test compares two such strings to show that trying an item on
            // changes no bonus.
            foreach (dynamic bonus in ((dynamic)game.CallStatic("TemporaryData", "GetInstance")).plus) values.Add(bonus.Key + " " + bonus.Value);
            return string.Join(", ", values);
        }

        /// <summary>
        /// The exact JSON the server stores for June's three pet slots, in order; the mountId (1,
        /// 5, 8) is what GlobalData.PetType takes when that pet is chosen, while SelectedMount
        /// holds the slot index.
        /// </summary>
        const string Bear = "{\"mountId\":1,\"level\":3,\"skillLevel\":1}";
        const string Alpaca = "{\"mountId\":5,\"level\":1,\"skillLevel\":1}";
        const string Dragon = "{\"mountId\":8,\"level\":2,\"skillLevel\":1}";

        [Fact]
        public void PetsAreBrowsedChosenAndReleased()
        {
            // Slot 0 is shown first; choosing slot 1 makes both the server's SelectedMount and the
            // client's PetType follow, and the chosen pet cannot be released, so its SellBtn is
            // hidden.
            using (GameSession game = Lobby("Btn_6"))
            {
                dynamic june = Server(game).Find("June");
                game.Do("click PetBtn");
                game.Do("wait 1");
                Assert.Contains("PetAttribute/PetNameText: 熊宝宝", game.Show());
                game.Do("click Pet_1");
                game.Do("wait 1");
                Assert.Contains("PetAttribute/PetNameText: 羊驼", game.Show());
                game.Do("click PitchOnBtn");
                game.Do("wait 0.5");
                Assert.Equal(1, (int)june.SelectedMount);
                Assert.Equal(5, (int)game.GetStatic("GlobalData", "PetType"));
                Assert.Contains("no active object", game.Do("click SellBtn"));

                // Releasing slot 2 empties it on the server rather than dropping it from the list,
                // hides its button, and leaves the selection on slot 1.
                game.Do("click Pet_2");
                game.Do("wait 1");
                Assert.Contains("PetAttribute/PetNameText: 飞龙", game.Show());
                game.Do("click SellBtn");
                game.Do("wait 1");
                Assert.Equal(Bear + " " + Alpaca + " ", Mounts(june));
                Assert.Contains("no active object", game.Do("click Pet_2"));
                Assert.Equal(1, (int)june.SelectedMount);
                game.AssertNoExceptions();
            }
        }

        [Fact]
        public void ReleasingAPetBeforeTheChosenOneKeepsTheChosenPet()
        {
            // Slot 2 is chosen and then slot 0 is released: the later pets move down one slot, so
            // the selection follows the dragon from index 2 to 1 while PetType stays 8, and the
            // dragon, now at Pet_1, still cannot be sold.
            using (GameSession game = Lobby("Btn_6"))
            {
                dynamic june = Server(game).Find("June");
                game.Do("click PetBtn");
                game.Do("wait 1");
                game.Do("click Pet_2");
                game.Do("wait 1");
                game.Do("click PitchOnBtn");
                game.Do("click Pet_0");
                game.Do("wait 1");
                game.Do("click SellBtn");
                game.Do("wait 1");
                Assert.Equal(Alpaca + " " + Dragon + " ", Mounts(june));
                Assert.Equal(1, (int)june.SelectedMount);
                Assert.Equal(8, (int)game.GetStatic("GlobalData", "PetType"));
                game.Do("click Pet_1");
                game.Do("wait 1");
                Assert.Contains("no active object", game.Do("click SellBtn"));
                game.AssertNoExceptions();
            }
        }

        /// <summary>June's nest holds a C egg: it is hatched, its hour passes on the clock the server gives the client, and
        /// the opened egg leaves a new pet, also after a pet was released (the pet count the new one is appended to).</summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AnEggHatchesWhenItsTimeIsUpAndGivesAPet(bool releaseFirst)
        {
            // With releaseFirst the dragon in slot 2 is released before hatching, leaving two
            // pets, which decides the slot the hatched pet lands in.
            using (GameSession game = Lobby("Btn_6"))
            {
                dynamic june = Server(game).Find("June");
                game.Do("click PetBtn");
                game.Do("wait 1");
                if (releaseFirst)
                {
                    game.Do("click Pet_2");
                    game.Do("wait 1");
                    game.Do("click SellBtn");
                    game.Do("wait 1");
                }
                game.Do("click EggBtn");
                game.Do("wait 0.5");
                Assert.Contains("EggInfo/HatchTimeText: 孵化需要 01:00:00", game.Show());
                game.Do("click HatchBtn");
                game.Do("wait 1");
                Assert.Contains("EggInfo/EggStateText: 孵化中", game.Show());
                // While hatching, the server's egg reads state 2 and OpenBtn stays hidden.
                Assert.Contains("\"state\":2", (string)june.MountEggs);
                Assert.Contains("no active object", game.Do("click OpenBtn"));

                // Time is moved on by sending onCurrentTime to the client with the client
                // manager's NetTime plus 3600 seconds, the one hour the egg showed; after the wait
                // the screen reports it done and the server egg reads state 3.
                dynamic kbe = game.CallStatic("UnityEngine.Object", "FindObjectOfType", game.Type("KBEMgr"));
                game.CallStatic("StandIn.Server.GameServer", "CallClient", "June", "onCurrentTime", new object[] { (int)kbe.NetTime + 3600 });
                game.Do("wait 1.5");
                Assert.Contains("EggInfo/EggStateText: 孵化完成", game.Show());
                Assert.Contains("\"state\":3", (string)june.MountEggs);
                game.Do("click OpenBtn");
                game.Do("wait 8");
                // Opening empties the egg list and adds one level 1 pet with mountId 1, 2 or 3 at
                // the pet count: index 3 after the three starting pets, or index 2 when the dragon
                // was released, filling its empty slot.
                Assert.Equal("[]", (string)june.MountEggs);
                string[] mounts = Mounts(june).Split(' ');
                int newSlot = releaseFirst ? 2 : 3;
                Assert.Matches("^\\{\"mountId\":[123],\"level\":1,\"skillLevel\":1\\}$", mounts[newSlot]);
                // The screen is expected on page 3, the new pet's button shown, and
                // refuseExitScene false once opening is over.
                Assert.Equal(3, (int)((dynamic)game.GetStatic("CharacterSenceManager", "instance")).CurrentPageNum);
                Assert.DoesNotContain("no active object", game.Do("click Pet_" + newSlot));
                Assert.False((bool)game.GetStatic("UISceneManager", "refuseExitScene"));
                game.AssertNoExceptions();
            }
        }

        /// <summary>A hat, a face accessory and an exhaust trail: the locked item is tried on, bought, and worn, on the
        /// server as on the character.</summary>
        [Theory]
        [InlineData("Hat_1", "棒球帽", 0, 8, "HatID", "currentHead", "gold", 3000)]
        [InlineData("Face_2", "八字胡", 1, 9, "FaceID", "currentFace", "gold", 5000)]
        [InlineData("Effect_3", "小红帽", 3, 3, "EffectID", "currentExhaust", "diamond", 100)]
        public void ACostumeIsTriedOnBoughtAndWorn(string button, string name, int type, int id, string worn, string saved, string currency, int price)
        {
            // Each case gives the costume button, its shown name, the type and id the server
            // records as {type, id, 1}, the GlobalData field for the worn item, the key in the
            // saved character JSON, and the currency and price paid.
            using (GameSession game = Lobby("Btn_6"))
            {
                dynamic june = Server(game).Find("June");
                int before = (int)june.Properties[currency];
                game.Do("click ClothesBtn");
                game.Do("wait 1");
                // Clicking the button only tries the item on: the bonus string must not change,
                // the item is not worn yet, and the panel shows its name and price.
                string bonuses = Bonuses(game);
                game.Do("click " + button);
                Assert.Equal(bonuses, Bonuses(game));
                string info = game.Show();
                Assert.Contains("ClothesPanel/NameText: " + name, info);
                Assert.Contains("ClothesPanel/BuyBtn/PriceText: " + price, info);
                Assert.NotEqual(id, (int)game.GetStatic("GlobalData", worn));
                // Buying takes exactly the price from the currency, records the costume, wears it
                // both in GlobalData and in character 0's saved JSON (the key followed by the id
                // and a comma), and removes BuyBtn.
                game.Do("click ClothesPanel/BuyBtn");
                game.Do("wait 1");
                Assert.Equal(before - price, (int)june.Properties[currency]);
                Assert.Contains(new[] { type, id, 1 }, (IEnumerable<int[]>)june.Costumes);
                Assert.Equal(id, (int)game.GetStatic("GlobalData", worn));
                Assert.Contains("\"" + saved + "\":" + id + ",", (string)june.Characters[0]);
                Assert.DoesNotContain("ClothesPanel/BuyBtn", game.Show());
                game.AssertNoExceptions();
            }
        }

        [Theory]
        [InlineData("Hat_1", "金币不足！")]
        [InlineData("Hat_4", "钻石不足！")]
        public void TooFewCoinsOrDiamondsBringTheNotEnoughPrompt(string button, string prompt)
        {
            // Logs in through Btn_4 as April, whose account the test expects to be short of both
            // gold and diamonds: the failure prompt appears (with two spaces after the label), no
            // costume is recorded and BuyBtn stays.
            using (GameSession game = Lobby("Btn_4"))
            {
                game.Do("click ClothesBtn");
                game.Do("wait 1");
                game.Do("click " + button);
                game.Do("click ClothesPanel/BuyBtn");
                game.Do("wait 1");
                Assert.Contains("BuyHint/windows_fail/InfoText:  " + prompt, game.Show());
                Assert.Empty((IEnumerable<int[]>)Server(game).Find("April").Costumes);
                Assert.Contains("ClothesPanel/BuyBtn/PriceText", game.Show());
                game.AssertNoExceptions();
            }
        }

        [Fact]
        public void ACharacterIsBoughtLevelledUpAndChosen()
        {
            // rightBtn moves to character 1, priced at 5000 gold; clicking clickArea before buying
            // leaves SelectedCharacter at 1, against 2 once it is bought and clicked at the end.
            using (GameSession game = Lobby("Btn_6"))
            {
                dynamic june = Server(game).Find("June");
                game.Do("click CharacterBtn");
                game.Do("wait 1");
                game.Do("click rightBtn");
                game.Do("wait 1");
                Assert.Contains("BuyCharacterBtn/PriceUnit/Num: 5000", game.Show());
                game.Do("click clickArea");
                Assert.Equal(1, (int)june.SelectedCharacter);
                game.Do("click BuyCharacterBtn");
                game.Do("wait 1");
                // The account starts with 99999 gold, so the purchase leaves 94999, and character
                // 1's JSON turns unlocked.
                Assert.Equal(99999 - 5000, (int)june.Properties["gold"]);
                Assert.Contains("\"isUnlock\":true", (string)june.Characters[1]);
                game.Do("click CloseUnlockSkillBtn");
                game.Do("wait 0.5");

                // The daily task counter is read before the upgrade so it is checked as a
                // difference, whatever earlier tests or logins left in it.
                dynamic daily = ((dynamic)game.CallStatic("LoadingSaveData", "GetInstance")).dailyTaskSaveData;
                int upgrades = daily.roleUpgrade;
                game.Do("click AttributeUpgradeBtn");
                game.Do("wait 1");
                Assert.Contains("Attribute_UI/CharacterLevelText: Lv.2", game.Show());
                // One upgrade counts once for the daily task.
                Assert.Equal(upgrades + 1, (int)daily.roleUpgrade);
                // Skill 0 can rise to 2 only because the character is now level 2; the two
                // upgrades cost 150 gold together, leaving 99999 - 5000 - 150 = 94849.
                game.Do("click Skill_0/UpgradeBtn");
                game.Do("wait 1");
                Assert.Contains("\"level\":2,\"level_skill\":[2,1,1,1,0,0]", (string)june.Characters[1]);
                Assert.Equal(99999 - 5000 - 50 - 100, (int)june.Properties["gold"]);

                // press holds the finger on Skill_1, which shows the next level's value beside the
                // current one; release lifts it and the info panel goes.
                game.Do("press Skill_1");
                game.Do("wait 0.5");
                Assert.Contains("<color=#ffe375>减速比例:</color> 0.3 → <color=#a9d774>0.31</color>", game.Show());
                game.Do("release");
                Assert.DoesNotContain("SkillInfo/Info", game.Show());

                game.Do("click clickArea");
                game.Do("wait 0.5");
                Assert.Equal(2, (int)june.SelectedCharacter);
                Assert.Equal(2, (int)game.GetStatic("GlobalData", "CharacterTypeNum"));
                game.AssertNoExceptions();
            }
        }

        [Fact]
        public void ASkillGoesNoHigherThanItsCharacterAndLevelFiveOpensTheLastTwo()
        {
            // At character level 1 skill 0 cannot be upgraded and the hint appears; four attribute
            // upgrades take the character from 1 to 5, after which the last two level_skill
            // entries turn from 0 to 1 and Skill_4 shows its level and an upgrade price.
            using (GameSession game = Lobby("Btn_6"))
            {
                dynamic june = Server(game).Find("June");
                game.Do("click CharacterBtn");
                game.Do("wait 1");
                Assert.Contains("Skill_4/SkillName: 飞叶(5级解锁)", game.Show());
                game.Do("click Skill_0/UpgradeBtn");
                game.Do("wait 0.5");
                Assert.Contains("UIHint(Clone): 升级角色等级，才能升级该技能！", game.Show());
                for (int level = 1; level < 5; level++)
                {
                    game.Do("click AttributeUpgradeBtn");
                    game.Do("wait 0.5");
                }
                Assert.Contains("\"level\":5,\"level_skill\":[1,1,1,1,1,1]", (string)june.Characters[0]);
                string screen = game.Show();
                Assert.Contains("Skill_4/SkillName: 飞叶(Lv.1)", screen);
                Assert.Contains("Skill_4/UpgradeBtn/PriceUnit/Num", screen);
                game.AssertNoExceptions();
            }
        }

        [Fact]
        public void AnEggThatHatchedWhileAwayIsReadyAtTheNextLogin()
        {
            // The egg is put on the server before login: quality 1, state 2 and a time 60 seconds
            // before the server's Unix time; no clock is moved, yet the client shows it done and
            // moves the server copy to state 3.
            using (GameSession game = new GameSession())
            {
                dynamic june = Server(game).Find("June");
                long past = (long)(uint)Server(game).UnixTime - 60;
                june.MountEggs = "[{\"quality\":1,\"state\":2,\"time\":" + past + "}]";
                game.Do("click Btn_6");
                game.WaitForScene("UIScene");
                game.Do("wait 1");
                game.Do("click PetBtn");
                game.Do("click EggBtn");
                game.Do("wait 1.5");
                Assert.Contains("EggInfo/EggNameText: B级蛋", game.Show());
                Assert.Contains("EggInfo/EggStateText: 孵化完成", game.Show());
                Assert.Contains("\"state\":3", (string)june.MountEggs);
                game.Do("click OpenBtn");
                game.Do("wait 8");
                // Only the end of the pattern is anchored, so it checks the last slot: the new pet
                // has mountId 5 or 6.
                Assert.Matches("\\{\"mountId\":[56],\"level\":1,\"skillLevel\":1\\}$", Mounts(june));
                game.AssertNoExceptions();
            }
        }

        /// <summary>
        /// Sets July's SpecialData before logging in through Btn_7, then types a name and confirms;
        /// the caller owns the returned session and disposes it.
        /// </summary>
        static GameSession NamedNewPlayer(string specialData)
        {
            GameSession game = new GameSession();
            Server(game).Find("July").SpecialData = specialData;
            game.Do("click Btn_7");
            game.WaitForScene("UIScene");
            game.Do("wait 1");
            game.Do("type NameInput 小明");
            game.Do("click ConfirmBtn");
            game.Do("wait 1.5");
            return game;
        }

        [Fact]
        public void AfterNamingTheGuideLeadsToTheCharacterScreenAndThroughTheLevelUp()
        {
            // With SpecialData "0,1" the guide starts after naming, and each TargetBtn click moves
            // it on, first into the character screen.
            using (GameSession game = NamedNewPlayer("0,1"))
            {
                dynamic july = Server(game).Find("July");
                Assert.Contains("GuideUI/DialogPanel/word: 让我们去角色界面看看小智有\\n什么新技能吧", game.Show());
                game.Do("click TargetBtn");
                game.Do("wait 1.5");
                Assert.Equal("character", ((dynamic)game.GetStatic("UISceneManager", "Instance")).currentSence.ToString());
                Assert.Contains("GuideUI/DialogPanel/word: 是否觉得速度不够快不过瘾", game.Show());
                game.Do("click TargetBtn");
                game.Do("wait 0.5");
                Assert.Contains("GuideUI/DialogPanel/word: 还不够，继续点击，让我们直接升到10级!", game.Show());
                // At most 20 clicks are made while GuideUI.isGuide holds, so a guide that never
                // ends fails the assertion below instead of looping; it ends with character 0 at
                // level 10 and 990 of the 1500 gold spent.
                for (int i = 0; i < 20 && (bool)game.GetStatic("GuideUI", "isGuide"); i++)
                {
                    game.Do("click TargetBtn");
                    game.Do("wait 0.5");
                }
                Assert.False((bool)game.GetStatic("GuideUI", "isGuide"));
                Assert.Contains("\"level\":10,", (string)july.Characters[0]);
                Assert.Equal(1500 - 990, (int)july.Properties["gold"]);
                // The guide is over for good: the next login does not ask for a name again.
                Assert.Equal("0,0", (string)july.SpecialData);
                // Once the guide is over, TargetBtn and the dialog are gone, and Escape leaves the
                // character screen for main.
                Assert.Contains("no active object", game.Do("click TargetBtn"));
                Assert.DoesNotContain("GuideUI/DialogPanel", game.Show());
                game.Do("key Escape");
                game.Do("wait 1");
                Assert.Equal("main", ((dynamic)game.GetStatic("UISceneManager", "Instance")).currentSence.ToString());
                game.AssertNoExceptions();
            }
        }

        [Fact]
        public void APlayerWhoSkippedTheTutorialGetsAPetAfterNamingInsteadOfTheGuide()
        {
            // With "0,2" naming brings no guide; the flag is still cleared to "0,0", and July gets
            // one pet of mountId 1 to 3, chosen as slot 0.
            using (GameSession game = NamedNewPlayer("0,2"))
            {
                dynamic july = Server(game).Find("July");
                Assert.False((bool)game.GetStatic("GuideUI", "isGuide"));
                Assert.DoesNotContain("GuideUI/DialogPanel", game.Show());
                Assert.Equal("0,0", (string)july.SpecialData);
                // A space is appended because the pattern ends in exactly one space, so it matches
                // only a single slot with no empty slot after it.
                Assert.Matches("^\\{\"mountId\":[123],\"level\":1,\"skillLevel\":1\\} $", Mounts(july) + " ");
                Assert.Equal(0, (int)july.SelectedMount);
                game.AssertNoExceptions();
            }
        }
    }
}
