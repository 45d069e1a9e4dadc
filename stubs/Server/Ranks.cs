// Part of the in-process stand-in of the game's KBEngine server: the rankings (排行榜), read from ranks.json
// beside this file. The game shows two rank types (RankManager/RankSystem index them 0 and 1: the ladder and
// the weekly ranking, RankType.playerLadder/playerWeekly), each for all players (userType 0) or for the
// player and its friends (userType 1), this week (timeType 0) or last week (timeType 1). ranks.json "types"
// says how a type scores: by a defined property (the ladder: pvpCredit, its value now), or by a score of this
// week (the weekly ranking: an account with no score this week is not ranked). Order: score, then level
// (both highest first), then dbid.
//   reqGetRankData(rankType, userType, timeType) -> onGetRankData(rankType, userType, timeType, {"values":
//     [{dbid, rank (0-based), score, level, name, headImg}...]}) (the first listSize), then onRankCallBack(
//     rankType, userType, timeType, "<rank this week>,<rank last week>,<score this week>") with the caller's
//     0-based ranks in those lists (-1: not ranked), which RankSystem.SetRankCallBack reads.
// Last week's ranking is what the week rollover keeps: when the server clock reaches a new week (Monday,
// local time) this week's full ranking of each type becomes last week's and the week's scores start
// again; ranks.json "lastWeek" seeds it as the rollover before the server started would have left it, and
// "thisWeek" the scores so far this week.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using UnityEngine;

namespace StandIn.Server
{
    public sealed class RankEntry
    {
        public long Dbid;
        public int Score;
    }

    public sealed partial class AccountRecord
    {
        /// <summary>Scores of this week, by rank type.</summary>
        public readonly Dictionary<int, int> WeekScores = new Dictionary<int, int>();
    }

    public sealed partial class GameServer
    {
        public const int RankAllPlayers = 0;
        public const int RankFriends = 1;
        public const int RankThisWeek = 0;
        public const int RankLastWeek = 1;

        /// <summary>Rank type -> the property it ranks by (null: the scores of this week).</summary>
        readonly SortedDictionary<int, string> m_RankTypes = new SortedDictionary<int, string>();
        /// <summary>Rank type -> last week's full ranking, best first.</summary>
        readonly Dictionary<int, List<RankEntry>> m_LastWeek = new Dictionary<int, List<RankEntry>>();
        int m_RankListSize = 50;
        /// <summary>The week the rankings are of (set the first time they are needed, so a clock a test sets before counts).</summary>
        int m_RankWeek = int.MinValue;

        void LoadRanks()
        {
            using (JsonDocument doc = ReadData("ranks.json"))
            {
                if (doc == null) return;
                Dictionary<string, object> root = Plain(doc.RootElement) as Dictionary<string, object>;
                if (root == null) return;
                m_RankListSize = Math.Max(1, IntOf(root, "listSize", 50));
                foreach (object o in ListOf(root, "types"))
                {
                    Dictionary<string, object> d = o as Dictionary<string, object>;
                    if (d == null) continue;
                    string property = StrOf(d, "property", null);
                    if (property != null && AccountRecord.TypeOf(property) != typeof(Int32))
                    {
                        Debug.LogWarning("[server] ranks.json: " + property + " is not a number property");
                        continue;
                    }
                    m_RankTypes[IntOf(d, "rankType", 0)] = property;
                }
                foreach (KeyValuePair<string, object> p in DictOf(root, "lastWeek"))
                {
                    int type;
                    if (!int.TryParse(p.Key, NumberStyles.Integer, CultureInfo.InvariantCulture, out type)) continue;
                    List<RankEntry> list = new List<RankEntry>();
                    foreach (KeyValuePair<AccountRecord, int> e in SeededScores(p.Value as List<object>))
                        list.Add(new RankEntry { Dbid = e.Key.Dbid, Score = e.Value });
                    list.Sort((x, y) => CompareRank(FindByDbid(x.Dbid), x.Score, FindByDbid(y.Dbid), y.Score));
                    m_LastWeek[type] = list;
                }
                foreach (KeyValuePair<string, object> p in DictOf(root, "thisWeek"))
                {
                    int type;
                    if (!int.TryParse(p.Key, NumberStyles.Integer, CultureInfo.InvariantCulture, out type)) continue;
                    foreach (KeyValuePair<AccountRecord, int> e in SeededScores(p.Value as List<object>)) e.Key.WeekScores[type] = e.Value;
                }
            }
        }

        /// <summary>[{"account", "score"}...] of ranks.json.</summary>
        IEnumerable<KeyValuePair<AccountRecord, int>> SeededScores(List<object> entries)
        {
            if (entries == null) yield break;
            foreach (object o in entries)
            {
                Dictionary<string, object> d = o as Dictionary<string, object>;
                if (d == null) continue;
                AccountRecord r = Find(StrOf(d, "account", null));
                if (r == null)
                {
                    Debug.LogWarning("[server] ranks.json names an unknown account " + StrOf(d, "account", ""));
                    continue;
                }
                yield return new KeyValuePair<AccountRecord, int>(r, IntOf(d, "score", 0));
            }
        }

        static int CompareRank(AccountRecord a, int scoreA, AccountRecord b, int scoreB)
        {
            if (scoreA != scoreB) return scoreB.CompareTo(scoreA);
            int levelA = a == null ? 0 : a.Level, levelB = b == null ? 0 : b.Level;
            if (levelA != levelB) return levelB.CompareTo(levelA);
            return (a == null ? 0 : a.Dbid).CompareTo(b == null ? 0 : b.Dbid);
        }

        /// <summary>The account's score of that type this week; false when it is not ranked.</summary>
        bool TryRankScore(AccountRecord r, int rankType, out int score)
        {
            string property = m_RankTypes[rankType];
            if (property != null)
            {
                score = r.Int(property);
                return !r.Frozen;
            }
            return r.WeekScores.TryGetValue(rankType, out score) && !r.Frozen;
        }

        /// <summary>Who a list shows: every account, or the account and its friends.</summary>
        bool InRankScope(AccountRecord caller, int userType, long dbid)
        {
            return userType != RankFriends || dbid == caller.Dbid || caller.FriendLinkTo(dbid) != null;
        }

        /// <summary>This week's ranking of a type for that scope, best first.</summary>
        List<RankEntry> ThisWeekRanking(int rankType, AccountRecord caller, int userType)
        {
            List<RankEntry> list = new List<RankEntry>();
            foreach (AccountRecord r in Accounts)
            {
                int score;
                if ((caller == null || InRankScope(caller, userType, r.Dbid)) && TryRankScore(r, rankType, out score))
                    list.Add(new RankEntry { Dbid = r.Dbid, Score = score });
            }
            list.Sort((x, y) => CompareRank(FindByDbid(x.Dbid), x.Score, FindByDbid(y.Dbid), y.Score));
            return list;
        }

        List<RankEntry> LastWeekRanking(int rankType, AccountRecord caller, int userType)
        {
            List<RankEntry> all;
            if (!m_LastWeek.TryGetValue(rankType, out all)) return new List<RankEntry>();
            return all.FindAll(e => InRankScope(caller, userType, e.Dbid));
        }

        /// <summary>A new week by the server clock: this week's rankings become last week's, the week's scores start again.</summary>
        void CheckRankWeek()
        {
            int week = ThisWeek;
            if (m_RankWeek == int.MinValue) m_RankWeek = week;
            if (week == m_RankWeek) return;
            bool nextWeek = week == m_RankWeek + 1;
            foreach (KeyValuePair<int, string> t in m_RankTypes)
            {
                // A week with no server running in it has no scores; property rankings are what they are now.
                m_LastWeek[t.Key] = nextWeek || t.Value != null ? ThisWeekRanking(t.Key, null, RankAllPlayers) : new List<RankEntry>();
            }
            foreach (AccountRecord r in Accounts) r.WeekScores.Clear();
            Debug.Log("[server] a new ranking week (" + m_RankWeek + " -> " + week + ")");
            m_RankWeek = week;
        }

        [Request("reqGetRankData")]
        void ReqGetRankData(Session s, Args a)
        {
            CheckRankWeek();
            AccountRecord r = s.Account;
            int rankType = a.Int(0), userType = a.Int(1), timeType = a.Int(2);
            if (!m_RankTypes.ContainsKey(rankType) || (userType != RankAllPlayers && userType != RankFriends) || (timeType != RankThisWeek && timeType != RankLastWeek))
            {
                Debug.LogWarning("[server] reqGetRankData(" + rankType + ", " + userType + ", " + timeType + "): no such ranking");
                return;
            }
            List<RankEntry> thisWeek = ThisWeekRanking(rankType, r, userType);
            List<RankEntry> lastWeek = LastWeekRanking(rankType, r, userType);
            List<RankEntry> shown = timeType == RankThisWeek ? thisWeek : lastWeek;
            List<object> values = new List<object>();
            for (int i = 0; i < shown.Count && i < m_RankListSize; i++)
            {
                AccountRecord who = FindByDbid(shown[i].Dbid);
                values.Add(new Dictionary<string, object>
                {
                    { "dbid", shown[i].Dbid },
                    { "rank", i },
                    { "score", shown[i].Score },
                    { "level", who == null ? 0 : who.Level },
                    { "name", who == null ? "" : who.Name },
                    { "headImg", who == null ? "" : who.Str("headImg") },
                });
            }
            int myScore;
            if (!TryRankScore(r, rankType, out myScore)) myScore = 0;
            string param = thisWeek.FindIndex(e => e.Dbid == r.Dbid) + "," + lastWeek.FindIndex(e => e.Dbid == r.Dbid) + "," + myScore;
            s.Call("onGetRankData", rankType, userType, timeType, Session.Values(values));
            s.Call("onRankCallBack", rankType, userType, timeType, param);
        }
    }
}
