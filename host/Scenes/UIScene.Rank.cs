using UnityEngine;

namespace Host
{
    /// <summary>The lobby's rank screen: four lists (ladder and weekly, all players and friends) and four windows
    /// (last week's ladder and weekly, the ladder and weekly awards).</summary>
    public static partial class Scenes
    {
        static SenceModuleMove RankScreen(GameObject root)
        {
            RankManager rank = LobbyScreen<RankManager>(root, EScene.rank, true);
            GameObject scene = rank.Modules[0];
            rank.lastWeekRankText = At<TextMesh>(scene, "LastWeek/lastWeekRankText");
            GradeRankBar gradeBar = LobbyPrefab<GradeRankBar>("GradeRankBar", go => At<tk2dSprite>(go, "BG"));
            RankAwardBar awardBar = LobbyPrefab<RankAwardBar>("RankAwardBar", null);
            RankType[] lists = { RankType.playerLadder, RankType.playerWeekly, RankType.friendLadder, RankType.friendWeekly };
            rank.rankPanels = new RankScollBase[lists.Length];
            for (int i = 0; i < lists.Length; i++)
                rank.rankPanels[i] = RankList<GradeRankScroll>(scene, lists[i], gradeBar, i == 0);
            RankType[] windows = { RankType.lastWeekPlayerLadder, RankType.lastWeekPlayerWeekly, RankType.PlayerLadderAward, RankType.PlayerWeeklyAward };
            rank.windowPanels = new RankScollBase[windows.Length];
            for (int i = 0; i < windows.Length; i++)
            {
                WindowRankScroll window = RankList<WindowRankScroll>(scene, windows[i], i < 2 ? (RankBar)gradeBar : awardBar, false);
                window.closeBtn = Child<tk2dUIItem>(window.scoll.gameObject, "closeBtn");
                rank.windowPanels[i] = window;
            }
            return rank;
        }

        /// <summary>A rank list: the scroll area (shown or not) with the bars' content, the list script beside it.</summary>
        static T RankList<T>(GameObject parent, RankType type, RankBar bar, bool shown) where T : RankScollBase
        {
            GameObject go = Child(parent, type.ToString());
            T list = go.AddComponent<T>();
            list.rankType = type;
            list.scoll = Scroll(go, "Scroll");
            list.barContent = list.scoll.contentContainer.transform;
            list.rankBarPre = bar;
            list.scoll.gameObject.SetActive(shown);
            return list;
        }
    }
}
