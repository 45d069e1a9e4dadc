// Part of the in-process stand-in of the game's KBEngine server: promotions (活动), from activities.json
// beside this file. Each activity runs from a day (startDaysAgo before the server's first day) for a
// number of days, and each account has its own state and userData in it. An activity is sent as the
// dictionary the game's PrmDataSystem and Promotion read: id (Int64), type, state (0 running; the client
// reports 2 when it is done), name, title, text, prmData and userData (both JSON text), time and timeout
// (Unix seconds). The types are the game's (PromotionManager, PrmDataSystem.PrmProgressKey): 0 sign-in,
// 1 freshman login, 2 buy diamonds, 3 give gifts to friends, 4 spend diamonds, 5 first in PVP, 6 add group,
// 7 question. What the server keeps itself, and writes into userData whatever the client uploads:
//   0 sign-in (PrmSignIn): a cycle of cycleDays days from the activity's start; "signIn" (per day: 0 to
//     come, 1 today not signed yet, 2 missed, 3 signed) and "reSignIn" (1 a missed day that may be made up,
//     as many as reSignMax per cycle, 2 made up, 0 otherwise), from the days the account signed.
//   1 freshman login (PrmFreshmanLogin): "loginArr" (per login day: 0 not reached, 1 reached, -1 taken), from
//     the number of days the account logged in while it runs (a day passing while online counts).
//   3 give gifts (PrmGiveGiftToFrd): "giveGiftValue", the gifts sent to friends (reqFriendBless) while it runs.
//   5 first in PVP (PrmFirstInPVP): "getFirstValue", the arena races won (Race.cs) while it runs.
//   7 question (PrmQuestion): "answerArr", one answer per question ("" none yet).
// The rest of userData is the client's (progress and taken tiers of types 2..5 as "taskCur"...).
//   login -> onActivityInfoReq({"values": [activity...]}) with the activities running today.
//   reqUpdateActivityData(aid, state, userdata) -> onUpdateActivityData(aid, error) (1 no such running
//     activity, 2 userdata is not a JSON object): state and userData are stored, the server's own keys kept;
//     when they differ from what was sent the client also gets onActivitysInfo. A tier taken in "taskCur"
//     (-1) gets its gift's server-granted awards, once.
//   reqUseEvent "4:<id>:<index>[:<more>]" (UseEvent.cs): sign in today (more 0), make up a missed day (more
//     1: pays payType/payValue of that day, 3/4 when short), take a login day's gift, answer a question (more
//     = the answer "0+2"). The client grants the coins, diamonds and items when it shows them; the server
//     adds what it grants itself (settings.json serverGrants) and pushes the new userData.
//   onActivitysInfo(id, state, userData) whenever the server changes an account's userData (a claim, a gift
//     sent, a new day while online); a new day that starts or ends an activity sends the whole list again.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using UnityEngine;

namespace StandIn.Server
{
    public sealed class ActivityDef
    {
        public long Id;
        public int Type;
        public string Name = "";
        public string Title = "";
        public string Text = "";
        /// <summary>It starts this many days before the server's first day (GameServer.ActivityStartDay) and runs for Days days.</summary>
        public int StartDaysAgo;
        public int Days;
        /// <summary>Sent as prmData (JSON text).</summary>
        public Dictionary<string, object> PrmData = new Dictionary<string, object>();
        /// <summary>A new account's userData.</summary>
        public Dictionary<string, object> UserData = new Dictionary<string, object>();
        /// <summary>Settings the server alone reads ("server" in activities.json).</summary>
        public Dictionary<string, object> Server = new Dictionary<string, object>();
    }

    /// <summary>One account's state in one activity.</summary>
    public sealed class ActivityProgress
    {
        public long Id;
        public int State;
        public Dictionary<string, object> UserData = new Dictionary<string, object>();
        /// <summary>Sign-in: the cycle the sets below belong to, the days signed (made up ones too) and the days made up.</summary>
        public int Cycle = int.MinValue;
        public readonly SortedSet<int> Signed = new SortedSet<int>();
        public readonly SortedSet<int> MadeUp = new SortedSet<int>();
        /// <summary>Freshman login: days logged in, the last of them; the days (or, in tier activities, the tiers) whose gift was taken.</summary>
        public int LoginDays;
        public int LastLoginDay = int.MinValue;
        public readonly SortedSet<int> Claimed = new SortedSet<int>();
        /// <summary>Give gifts: gifts sent; first in PVP: arena races won.</summary>
        public int Counter;
        /// <summary>Question: the answers by question ("" none).</summary>
        public string[] Answers;
    }

    public sealed partial class AccountRecord
    {
        /// <summary>The account's state in each activity it has seen, by activity id.</summary>
        public readonly Dictionary<long, ActivityProgress> Activities = new Dictionary<long, ActivityProgress>();
        /// <summary>accounts.json's state so far in an activity, applied when the account first meets it.</summary>
        public readonly Dictionary<long, Dictionary<string, object>> ActivitySeeds = new Dictionary<long, Dictionary<string, object>>();
    }

    public sealed partial class GameServer
    {
        public const int ActivitySignIn = 0;
        public const int ActivityFreshmanLogin = 1;
        public const int ActivityBuyDiamond = 2;
        public const int ActivityGiveGift = 3;
        public const int ActivityPayDiamond = 4;
        public const int ActivityFirstInPvp = 5;
        public const int ActivityAddGroup = 6;
        public const int ActivityQuestion = 7;

        public const int ActivityErrorNone = 0;
        public const int ActivityErrorNotRunning = 1;
        public const int ActivityErrorBadData = 2;

        /// <summary>sign-in day states (signIn) and make-up states (reSignIn), as PrmSignIn reads them.</summary>
        const int SignToCome = 0, SignToday = 1, SignMissed = 2, SignDone = 3;
        const int ReSignNo = 0, ReSignOpen = 1, ReSignDone = 2;

        readonly List<ActivityDef> m_Activities = new List<ActivityDef>();

        int m_FirstDay = int.MinValue;

        /// <summary>The server's first day: the day it first needed one (a login, a poll), so a clock a test sets before that counts.</summary>
        int FirstDay
        {
            get
            {
                if (m_FirstDay == int.MinValue) m_FirstDay = Today;
                return m_FirstDay;
            }
        }

        /// <summary>The first day the activity runs (day number, local calendar).</summary>
        int StartDay(ActivityDef def) { return FirstDay - def.StartDaysAgo; }

        void LoadActivities()
        {
            using (JsonDocument doc = ReadData("activities.json"))
            {
                if (doc == null) return;
                Dictionary<string, object> root = Plain(doc.RootElement) as Dictionary<string, object>;
                foreach (object o in ListOf(root, "activities"))
                {
                    Dictionary<string, object> d = o as Dictionary<string, object>;
                    if (d == null) continue;
                    ActivityDef def = new ActivityDef
                    {
                        Id = IntOf(d, "id", 0),
                        Type = IntOf(d, "type", 0),
                        Name = StrOf(d, "name", ""),
                        Title = StrOf(d, "title", ""),
                        Text = StrOf(d, "text", ""),
                        StartDaysAgo = IntOf(d, "startDaysAgo", 0),
                        Days = Math.Max(1, IntOf(d, "days", 7)),
                        PrmData = DictOf(d, "prmData"),
                        UserData = DictOf(d, "userData"),
                        Server = DictOf(d, "server"),
                    };
                    if (m_Activities.Exists(x => x.Id == def.Id))
                    {
                        Debug.LogWarning("[server] activities.json: id " + def.Id + " twice");
                        continue;
                    }
                    m_Activities.Add(def);
                }
            }
        }

        public ActivityDef FindActivity(long id) { return m_Activities.Find(d => d.Id == id); }

        bool Running(ActivityDef def, int day) { return day >= StartDay(def) && day < StartDay(def) + def.Days; }

        List<ActivityDef> RunningActivities()
        {
            int today = Today;
            return m_Activities.FindAll(d => Running(d, today));
        }

        ActivityProgress Progress(AccountRecord r, ActivityDef def)
        {
            ActivityProgress p;
            if (!r.Activities.TryGetValue(def.Id, out p))
            {
                p = new ActivityProgress { Id = def.Id, UserData = (Dictionary<string, object>)KBEngine.Invoker.Copy(def.UserData) };
                r.Activities[def.Id] = p;
                Dictionary<string, object> seed;
                if (r.ActivitySeeds.TryGetValue(def.Id, out seed)) ApplyActivitySeed(def, p, seed);
            }
            return p;
        }

        // ---- the server's own keys --------------------------------------------------------------------

        int SignCycleDays(ActivityDef def) { return Math.Max(1, IntOf(def.Server, "cycleDays", 28)); }

        /// <summary>Writes the keys the server keeps into userData; loggedIn counts today as a login day. True when userData changed.</summary>
        bool Refresh(ActivityDef def, ActivityProgress p, bool loggedIn)
        {
            string before = MiniJSON.Json.Serialize(p.UserData);
            int today = Today;
            switch (def.Type)
            {
                case ActivitySignIn:
                {
                    int days = SignCycleDays(def);
                    int since = Math.Max(0, today - StartDay(def));
                    int cycle = since / days, index = since % days;
                    if (p.Cycle != cycle)
                    {
                        p.Cycle = cycle;
                        p.Signed.Clear();
                        p.MadeUp.Clear();
                    }
                    int open = Math.Max(0, IntOf(def.Server, "reSignMax", 3) - p.MadeUp.Count);
                    string[] signIn = new string[days], reSignIn = new string[days];
                    for (int i = 0; i < days; i++)
                    {
                        int state = i > index ? SignToCome : p.Signed.Contains(i) ? SignDone : i == index ? SignToday : SignMissed;
                        int re = ReSignNo;
                        if (p.MadeUp.Contains(i)) re = ReSignDone;
                        else if (state == SignMissed && open > 0)
                        {
                            re = ReSignOpen;
                            open--;
                        }
                        signIn[i] = state.ToString(CultureInfo.InvariantCulture);
                        reSignIn[i] = re.ToString(CultureInfo.InvariantCulture);
                    }
                    p.UserData["signIn"] = string.Join(",", signIn);
                    p.UserData["reSignIn"] = string.Join(",", reSignIn);
                    break;
                }
                case ActivityFreshmanLogin:
                {
                    int days = Math.Max(1, IntOf(def.Server, "loginDays", 7));
                    if (loggedIn && p.LastLoginDay != today && Running(def, today))
                    {
                        p.LastLoginDay = today;
                        p.LoginDays = Math.Min(days, p.LoginDays + 1);
                    }
                    string[] arr = new string[days];
                    for (int i = 0; i < days; i++)
                        arr[i] = p.Claimed.Contains(i) ? "-1" : i < p.LoginDays ? "1" : "0";
                    p.UserData["loginArr"] = string.Join(",", arr);
                    break;
                }
                case ActivityGiveGift:
                    p.UserData["giveGiftValue"] = p.Counter;
                    break;
                case ActivityFirstInPvp:
                    p.UserData["getFirstValue"] = p.Counter;
                    break;
                case ActivityQuestion:
                {
                    int count = Math.Max(1, IntOf(def.Server, "questionCount", 1));
                    if (p.Answers == null || p.Answers.Length != count) p.Answers = new string[count];
                    bool any = false;
                    for (int i = 0; i < count; i++)
                    {
                        if (p.Answers[i] == null) p.Answers[i] = "";
                        if (p.Answers[i] != "") any = true;
                    }
                    p.UserData["answerArr"] = any ? string.Join(",", p.Answers) : "";
                    break;
                }
            }
            return MiniJSON.Json.Serialize(p.UserData) != before;
        }

        Dictionary<string, object> ActivityDict(ActivityDef def, ActivityProgress p)
        {
            return new Dictionary<string, object>
            {
                { "id", def.Id },
                { "type", def.Type },
                { "state", p.State },
                { "name", def.Name },
                { "title", def.Title },
                { "text", def.Text },
                { "prmData", MiniJSON.Json.Serialize(def.PrmData) },
                { "userData", MiniJSON.Json.Serialize(p.UserData) },
                { "time", (long)UnixOfDay(StartDay(def)) },
                { "timeout", (long)UnixOfDay(StartDay(def) + def.Days) },
            };
        }

        /// <summary>The activities running today, as a login sends them (today counts as a login day).</summary>
        List<object> ActivityList(AccountRecord r)
        {
            List<object> list = new List<object>();
            foreach (ActivityDef def in RunningActivities())
            {
                ActivityProgress p = Progress(r, def);
                Refresh(def, p, true);
                list.Add(ActivityDict(def, p));
            }
            return list;
        }

        void SendActivity(Session s, ActivityDef def, ActivityProgress p)
        {
            s.Call("onActivitysInfo", def.Id, p.State, MiniJSON.Json.Serialize(p.UserData));
        }

        /// <summary>A new day while online: a changed list is sent again whole, else each changed activity.</summary>
        void ActivitiesDayPassed(Session s)
        {
            AccountRecord r = s.Account;
            int yesterday = Today - 1;
            List<ActivityDef> running = RunningActivities();
            bool listChanged = m_Activities.Exists(d => Running(d, yesterday) != running.Contains(d));
            if (listChanged)
            {
                s.Call("onActivityInfoReq", Session.Values(ActivityList(r)));
                return;
            }
            foreach (ActivityDef def in running)
            {
                ActivityProgress p = Progress(r, def);
                if (Refresh(def, p, true)) SendActivity(s, def, p);
            }
        }

        /// <summary>Counts for the running activities of that type (the gifts sent to friends...), and tells the client.</summary>
        void CountActivityProgress(Session s, int type, int delta)
        {
            foreach (ActivityDef def in RunningActivities())
            {
                if (def.Type != type) continue;
                ActivityProgress p = Progress(s.Account, def);
                p.Counter += delta;
                if (Refresh(def, p, false)) SendActivity(s, def, p);
            }
        }

        // ---- requests ------------------------------------------------------------------------------------

        [Request("reqUpdateActivityData")]
        void ReqUpdateActivityData(Session s, Args a)
        {
            AccountRecord r = s.Account;
            long id = a.Long(0);
            int state = a.Int(1);
            string text = a.Str(2);
            ActivityDef def = FindActivity(id);
            if (def == null || !Running(def, Today))
            {
                s.Call("onUpdateActivityData", id, ActivityErrorNotRunning);
                return;
            }
            Dictionary<string, object> sent = MiniJSON.Json.Deserialize(text) as Dictionary<string, object>;
            if (sent == null)
            {
                s.Call("onUpdateActivityData", id, ActivityErrorBadData);
                return;
            }
            ActivityProgress p = Progress(r, def);
            string sentText = MiniJSON.Json.Serialize(sent);
            p.State = state;
            p.UserData = sent;
            Refresh(def, p, false);
            // A tier the client marks taken (-1) for the first time: its gift's server-granted awards.
            string[] taskCur = TaskCur(p.UserData);
            List<object> gifts = ListOf(def.PrmData, "gift");
            for (int i = 0; i < taskCur.Length && i < gifts.Count; i++)
            {
                if (taskCur[i].Trim() != "-1" || p.Claimed.Contains(i)) continue;
                p.Claimed.Add(i);
                GrantServerAwards(r, AwardsOf(gifts[i]), "activity " + id + " tier " + i);
            }
            s.Call("onUpdateActivityData", id, ActivityErrorNone);
            // The server's own keys won over what was sent: the client learns them.
            if (MiniJSON.Json.Serialize(p.UserData) != sentText) SendActivity(s, def, p);
        }

        static string[] TaskCur(Dictionary<string, object> userData)
        {
            object v;
            return userData.TryGetValue("taskCur", out v) && v is string ? ((string)v).Split(',') : new string[0];
        }

        /// <summary>reqUseEvent "4:id:index[:more]": a claim in an activity; the event's flag.</summary>
        int ActivityClaim(Session s, long id, int index, string more)
        {
            AccountRecord r = s.Account;
            ActivityDef def = FindActivity(id);
            if (def == null || !Running(def, Today)) return EventRefused;
            ActivityProgress p = Progress(r, def);
            Refresh(def, p, false);
            int flag;
            switch (def.Type)
            {
                case ActivitySignIn: flag = SignInClaim(r, def, p, index, more == "1"); break;
                case ActivityFreshmanLogin: flag = LoginDayClaim(r, def, p, index); break;
                case ActivityQuestion: flag = QuestionClaim(def, p, index, more); break;
                default: flag = EventRefused; break;
            }
            if (flag == EventDone)
            {
                Refresh(def, p, false);
                SendActivity(s, def, p);
            }
            return flag;
        }

        int SignInClaim(AccountRecord r, ActivityDef def, ActivityProgress p, int index, bool makeUp)
        {
            int days = SignCycleDays(def);
            if (index < 0 || index >= days) return EventRefused;
            string[] signIn = ((string)p.UserData["signIn"]).Split(',');
            string[] reSignIn = ((string)p.UserData["reSignIn"]).Split(',');
            if (!makeUp)
            {
                if (signIn[index] != SignToday.ToString(CultureInfo.InvariantCulture)) return EventRefused;
            }
            else
            {
                if (reSignIn[index] != ReSignOpen.ToString(CultureInfo.InvariantCulture)) return EventRefused;
                string payType = Field(def.PrmData, "payType", index);
                int payValue;
                int.TryParse(Field(def.PrmData, "payValue", index), NumberStyles.Integer, CultureInfo.InvariantCulture, out payValue);
                string property = StrOf(DictOf(def.Server, "payTypes"), payType, null);
                if (property == null || AccountRecord.TypeOf(property) != typeof(Int32)) return EventRefused;
                if (!TakeCounter(r, property, payValue)) return ShortOf(property);
                p.MadeUp.Add(index);
            }
            p.Signed.Add(index);
            int awardType, awardValue;
            int.TryParse(Field(def.PrmData, "awardType", index), NumberStyles.Integer, CultureInfo.InvariantCulture, out awardType);
            int.TryParse(Field(def.PrmData, "awardValue", index), NumberStyles.Integer, CultureInfo.InvariantCulture, out awardValue);
            // PrmSignIn: a day's award type from giftBoxFrom on is the gift box gift[type - giftBoxFrom].
            int giftBoxFrom = IntOf(def.Server, "giftBoxFrom", int.MaxValue);
            List<object> gifts = ListOf(def.PrmData, "gift");
            if (awardType >= giftBoxFrom)
            {
                if (awardType - giftBoxFrom < gifts.Count) GrantServerAwards(r, AwardsOf(gifts[awardType - giftBoxFrom]), "sign-in day " + index);
            }
            else GrantServerAwards(r, new[] { new KeyValuePair<int, int>(awardType, awardValue) }, "sign-in day " + index);
            return EventDone;
        }

        int LoginDayClaim(AccountRecord r, ActivityDef def, ActivityProgress p, int index)
        {
            string[] arr = ((string)p.UserData["loginArr"]).Split(',');
            if (index < 0 || index >= arr.Length || arr[index] != "1") return EventRefused;
            p.Claimed.Add(index);
            List<object> gifts = ListOf(def.PrmData, "gift");
            if (index < gifts.Count) GrantServerAwards(r, AwardsOf(gifts[index]), "login day " + index);
            return EventDone;
        }

        int QuestionClaim(ActivityDef def, ActivityProgress p, int index, string answer)
        {
            if (string.IsNullOrEmpty(answer) || answer.Contains(",")) return EventRefused;
            // Questions are answered in order: the one asked is the first without an answer.
            int first = Array.FindIndex(p.Answers, x => x == "");
            if (first < 0 || index != first) return EventRefused;
            p.Answers[index] = answer;
            return EventDone;
        }

        /// <summary>Entry i of a comma list in a dictionary ("" when missing).</summary>
        static string Field(Dictionary<string, object> d, string key, int i)
        {
            string[] parts = StrOf(d, key, "").Split(',');
            return i >= 0 && i < parts.Length ? parts[i].Trim() : "";
        }

        // ---- seeds ---------------------------------------------------------------------------------------

        /// <summary>accounts.json "activities": {"&lt;id&gt;": {"state", "userData" (keys over the activity's), "signedDaysAgo",
        /// "madeUpDaysAgo", "loginDays", "claimed", "gifts" (gifts sent), "wins" (arena races won), "answers"}}: the account's
        /// state so far, applied when the account first meets the activity (days count back from that day).</summary>
        void SeedActivities(AccountRecord r, Dictionary<string, object> seed)
        {
            foreach (KeyValuePair<string, object> e in DictOf(seed, "activities"))
            {
                long id;
                ActivityDef def = long.TryParse(e.Key, NumberStyles.Integer, CultureInfo.InvariantCulture, out id) ? FindActivity(id) : null;
                if (def == null || !(e.Value is Dictionary<string, object>))
                {
                    Debug.LogWarning("[server] accounts.json: " + r.AccountName + " names an unknown activity " + e.Key);
                    continue;
                }
                r.ActivitySeeds[def.Id] = (Dictionary<string, object>)e.Value;
            }
        }

        void ApplyActivitySeed(ActivityDef def, ActivityProgress p, Dictionary<string, object> d)
        {
            p.State = IntOf(d, "state", 0);
            foreach (KeyValuePair<string, object> u in DictOf(d, "userData")) p.UserData[u.Key] = u.Value;
            if (def.Type == ActivitySignIn)
            {
                int days = SignCycleDays(def);
                int since = Math.Max(0, Today - StartDay(def));
                p.Cycle = since / days;
                int index = since % days;
                foreach (object ago in ListOf(d, "signedDaysAgo"))
                    if (ago != null && index - Convert.ToInt32(ago) >= 0) p.Signed.Add(index - Convert.ToInt32(ago));
                foreach (object ago in ListOf(d, "madeUpDaysAgo"))
                    if (ago != null && index - Convert.ToInt32(ago) >= 0)
                    {
                        p.Signed.Add(index - Convert.ToInt32(ago));
                        p.MadeUp.Add(index - Convert.ToInt32(ago));
                    }
            }
            p.LoginDays = IntOf(d, "loginDays", 0);
            foreach (object c in ListOf(d, "claimed")) if (c != null) p.Claimed.Add(Convert.ToInt32(c));
            p.Counter = IntOf(d, "gifts", IntOf(d, "wins", 0));
            List<object> answers = ListOf(d, "answers");
            if (answers.Count > 0)
            {
                p.Answers = new string[Math.Max(1, IntOf(def.Server, "questionCount", 1))];
                for (int i = 0; i < p.Answers.Length; i++) p.Answers[i] = i < answers.Count && answers[i] != null ? Convert.ToString(answers[i], CultureInfo.InvariantCulture) : "";
            }
        }
    }
}
