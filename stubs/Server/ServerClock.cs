// Part of the in-process stand-in of the game's KBEngine server: the server's calendar and its clock-driven
// work. Days and weeks are counted in the local time of this machine, as the client counts them (it compares
// giftTime with DateTime.Today); a week starts on Monday. Poll() runs whenever a client takes its messages
// (Connection.Take, once a frame) and at most once per server second: it rolls the ranking week over when a
// new week has begun, tells the online accounts that a day has passed (their activities change: a sign-in
// day, a login day) and refills their energy. Everything it does is also computed on demand from the clock,
// so an account that was offline gets the same values at its next login.
using System;
using System.Collections.Generic;

namespace StandIn.Server
{
    public sealed partial class GameServer
    {
        static readonly DateTime s_Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        /// <summary>A Monday: week numbers count from it.</summary>
        static readonly DateTime s_FirstMonday = new DateTime(1970, 1, 5);

        uint m_LastPoll;
        int m_PollDay = int.MinValue;

        /// <summary>The server's clock in local time.</summary>
        public DateTime LocalNow
        {
            get
            {
                DateTime now = Clock();
                if (now.Kind == DateTimeKind.Local) return now;
                return DateTime.SpecifyKind(now, DateTimeKind.Utc).ToLocalTime();
            }
        }

        /// <summary>Today's number (days since 1970-01-01, local calendar).</summary>
        public int Today { get { return DayOf(LocalNow); } }

        /// <summary>This week's number (weeks since the Monday 1970-01-05, local calendar).</summary>
        public int ThisWeek { get { return WeekOf(Today); } }

        public static int DayOf(DateTime local) { return (int)Math.Floor((local.Date - new DateTime(1970, 1, 1)).TotalDays); }

        public static int WeekOf(int day) { return (int)Math.Floor((day - DayOf(s_FirstMonday)) / 7.0); }

        /// <summary>The day number of a Unix time (local calendar); int.MinValue for 0 (never).</summary>
        public static int DayOfUnix(long unix)
        {
            if (unix <= 0) return int.MinValue;
            return DayOf(s_Epoch.AddSeconds(unix).ToLocalTime());
        }

        /// <summary>Unix seconds of the local midnight that starts the given day.</summary>
        public static uint UnixOfDay(int day)
        {
            DateTime local = DateTime.SpecifyKind(new DateTime(1970, 1, 1).AddDays(day), DateTimeKind.Local);
            return (uint)Math.Max(0, (local.ToUniversalTime() - s_Epoch).TotalSeconds);
        }

        /// <summary>The accounts with a connected client.</summary>
        public List<AccountRecord> OnlineAccounts()
        {
            List<AccountRecord> list = new List<AccountRecord>();
            foreach (AccountRecord r in m_Accounts.Values)
                if (r.Session != null) list.Add(r);
            return list;
        }

        /// <summary>The server's clock-driven work (Connection.Take calls it): the rooms' due timers each time, the rest at most once per server second.</summary>
        public void Poll()
        {
            // The rooms' short waits are counted in game time: they are checked on every take.
            RunRoomTimers();

            uint now = UnixTime;
            if (now == m_LastPoll) return;
            m_LastPoll = now;

            CheckRankWeek();

            int today = Today;
            if (m_PollDay == int.MinValue) m_PollDay = today;
            else if (today != m_PollDay)
            {
                m_PollDay = today;
                foreach (AccountRecord r in OnlineAccounts()) DayPassed(r.Session);
            }

            foreach (AccountRecord r in OnlineAccounts()) RefillEnergy(r);
        }

        /// <summary>A new day began while the account was online (a login on that day, as far as the features care).</summary>
        void DayPassed(Session s)
        {
            UnityEngine.Debug.Log("[server] a new day for " + s.Account);
            ActivitiesDayPassed(s);
        }
    }
}
