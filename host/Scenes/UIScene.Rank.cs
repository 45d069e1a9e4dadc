using UnityEngine;

namespace Host
{
    /// <summary>The lobby's rank screen: four lists (ladder and weekly, all players and friends) and four windows
    /// (last week's ladder and weekly, the ladder and weekly awards), with the buttons that pick them.</summary>
    public static partial class Scenes
    {
        static SenceModuleMove RankScreen(GameObject root)
        {
            RankManager rank = LobbyScreen<RankManager>(root, EScene.rank, true);
            GameObject scene = rank.Modules[0];
            rank.lastWeekRankText = At<TextMesh>(scene, "LastWeek/lastWeekRankText");
            GradeRankBar gradeBar = LobbyPrefab<GradeRankBar>("GradeRankBar", go => At<tk2dSprite>(go, "BG"));
            RankAwardBar awardBar = LobbyPrefab<RankAwardBar>("RankAwardBar", null);
            // The lists' rows: first row's y, row spacing and rows made (RankScollBase, WindowRankScroll).
            RankType[] lists = { RankType.playerLadder, RankType.playerWeekly, RankType.friendLadder, RankType.friendWeekly };
            rank.rankPanels = new RankScollBase[lists.Length];
            for (int i = 0; i < lists.Length; i++)
                rank.rankPanels[i] = RankList<GradeRankScroll>(scene, lists[i], gradeBar, i == 0, 1.59f, 0.77f, 7);
            RankType[] windows = { RankType.lastWeekPlayerLadder, RankType.lastWeekPlayerWeekly, RankType.PlayerLadderAward, RankType.PlayerWeeklyAward };
            rank.windowPanels = new RankScollBase[windows.Length];
            for (int i = 0; i < windows.Length; i++)
            {
                WindowRankScroll window = i < 2
                    ? RankList<WindowRankScroll>(scene, windows[i], gradeBar, false, 1.73f, 0.82f, 7)
                    : RankList<WindowRankScroll>(scene, windows[i], awardBar, false, 1.55f, 0.44f, 8);
                window.closeBtn = Child<tk2dUIItem>(window.scoll.gameObject, "closeBtn");
                rank.windowPanels[i] = window;
            }

            // The list buttons: all players (ladder, weekly) and friends (ladder, weekly), each group folding
            // out under its main button; last week's ranking and the awards hint.
            RankBtnControl btns = Child<RankBtnControl>(scene, "RankBtns");
            btns.playerRankBtnContent = Child(btns.gameObject, "PlayerRankBtns").transform;
            btns.playerMainRankBtn = RankButton(btns.playerRankBtnContent.gameObject, "playerMainRankBtn");
            GameObject playerBtns = Child(btns.playerRankBtnContent.gameObject, "PlayerBtnPanel");
            btns.playerRankBtns = new[] { RankButton(playerBtns, "playerLadderBtn"), RankButton(playerBtns, "playerWeeklyBtn") };
            playerBtns.SetActive(false);
            btns.friendRankBtnContent = Child(btns.gameObject, "FriendRankBtns").transform;
            btns.friendRankBtnContent.localPosition = Vector3.up * 1.42f;
            btns.friendMainRankBtn = RankButton(btns.friendRankBtnContent.gameObject, "friendMainRankBtn");
            GameObject friendBtns = Child(btns.friendRankBtnContent.gameObject, "FriendBtnPanel");
            btns.friendRankBtns = new[] { RankButton(friendBtns, "friendLadderBtn"), RankButton(friendBtns, "friendWeeklyBtn") };
            friendBtns.SetActive(false);
            return rank;
        }

        static tk2dUIItem RankButton(GameObject parent, string name)
        {
            tk2dUIItem btn = Child<tk2dUIItem>(parent, name);
            btn.gameObject.AddComponent<tk2dSprite>();
            return btn;
        }

        /// <summary>A rank list: the scroll area (shown or not) with the bars' content, the list script beside it. A bar
        /// that scrolls past the up or down trigger is moved to the other end: the triggers lie a row above the first
        /// row and half a row below the last one made.</summary>
        static T RankList<T>(GameObject parent, RankType type, RankBar bar, bool shown, float firstY, float spacing, int rows) where T : RankScollBase
        {
            GameObject go = Child(parent, type.ToString());
            T list = go.AddComponent<T>();
            list.rankType = type;
            list.scoll = Scroll(go, "Scroll");
            list.scoll.scrollBar = Child<tk2dUIScrollbar>(list.scoll.gameObject, "ScrollBar");
            list.barContent = list.scoll.contentContainer.transform;
            list.upTrigger = Child(list.scoll.gameObject, "upTrigger").transform;
            list.upTrigger.localPosition = Vector3.up * (firstY + spacing);
            list.downTrigger = Child(list.scoll.gameObject, "downTrigger").transform;
            list.downTrigger.localPosition = Vector3.up * (firstY - (rows - 0.5f) * spacing);
            list.rankBarPre = bar;
            list.scoll.gameObject.SetActive(shown);
            return list;
        }
    }
}
