// Part of the in-process stand-in of the game's KBEngine server: the lucky draw (扭蛋), from the prize table
// lottery.json beside this file. There are two pools, "a" (normal) and "b" (advanced), each with three tiers
// (low, mid, high) of prizes written as the client shows and parses them, "<AwardType number>:<count>", a
// weight per tier, the request types of its free and paid draws, the price of a paid draw, and how long the
// free draw waits after the last one (the account's defined property lotteryTime or advancedLotteryTime
// holds the Unix second of its last free draw). What LuckyDrawManager sends:
//   reqGetLotteryInfo(0, t): the pools -> onLotteryInfo(0, a low, a mid, a high, b low, b mid, b high) and
//     onLotteryIntervalTime(a, b): the server times at which each free draw is available again (the client
//     counts down to them: LuckyDrawManager.TargetTime).
//   reqGetLotteryInfo(1, free type) (0 normal, 2 advanced): a free draw, refused until its time has come.
//   reqGetLotteryInfo(1, paid type) (10, 12): a paid draw. The client first pays with reqUseEvent("0:1:<price>:
//     <left>") (SvrEventReceiver.ReqPayEvent), in which the server takes the diamonds (UseEvent.cs), then asks
//     for the draw: the draw uses up one such payment of the pool's price, and is refused without one.
// A draw answers onLotteryInfo(1, six lists) with the prize in the list of its pool and tier (the client
// takes the first non-empty list) and, after a free draw, onLotteryIntervalTime with the new times. The
// client grants the prize itself when it shows it; the server adds only what it grants itself
// (settings.json serverGrants). A refused draw is answered with onLotteryIntervalTime only.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace StandIn.Server
{
    public sealed class LotteryPool
    {
        public string Name;
        public int FreeType;
        public int PaidType;
        public int Price;
        public string PriceProperty = "diamond";
        public int FreeInterval;
        public string LastFreeProperty;
        /// <summary>low, mid, high.</summary>
        public readonly List<string>[] Tiers = { new List<string>(), new List<string>(), new List<string>() };
        public readonly int[] Weights = new int[3];
    }

    public sealed partial class GameServer
    {
        public const int LotteryView = 0;
        public const int LotteryDraw = 1;
        static readonly string[] s_LotteryTiers = { "low", "mid", "high" };

        /// <summary>Pools "a" and "b", in that order.</summary>
        readonly List<LotteryPool> m_LotteryPools = new List<LotteryPool>();

        void LoadLottery()
        {
            using (JsonDocument doc = ReadData("lottery.json"))
            {
                if (doc == null) return;
                Dictionary<string, object> root = Plain(doc.RootElement) as Dictionary<string, object>;
                Dictionary<string, object> pools = DictOf(root, "pools");
                foreach (string name in new[] { "a", "b" })
                {
                    Dictionary<string, object> d = DictOf(pools, name);
                    LotteryPool pool = new LotteryPool
                    {
                        Name = name,
                        FreeType = IntOf(d, "freeType", -1),
                        PaidType = IntOf(d, "paidType", -1),
                        Price = IntOf(d, "price", 0),
                        PriceProperty = StrOf(d, "priceProperty", "diamond"),
                        FreeInterval = IntOf(d, "freeInterval", 86400),
                        LastFreeProperty = StrOf(d, "lastFreeProperty", null),
                    };
                    if (pool.LastFreeProperty != null && AccountRecord.TypeOf(pool.LastFreeProperty) != typeof(Int32))
                    {
                        Debug.LogWarning("[server] lottery.json: " + pool.LastFreeProperty + " is not a number property");
                        pool.LastFreeProperty = null;
                    }
                    List<object> weights = ListOf(d, "weights");
                    for (int t = 0; t < 3; t++)
                    {
                        foreach (object prize in ListOf(d, s_LotteryTiers[t]))
                        {
                            KeyValuePair<int, int> award;
                            if (prize is string && TryAwardPair((string)prize, out award)) pool.Tiers[t].Add((string)prize);
                            else Debug.LogWarning("[server] lottery.json: pool " + name + " " + s_LotteryTiers[t] + ": " + prize + " is not \"type:count\"");
                        }
                        pool.Weights[t] = t < weights.Count && weights[t] != null ? Math.Max(0, Convert.ToInt32(weights[t])) : 0;
                    }
                    m_LotteryPools.Add(pool);
                }
            }
        }

        /// <summary>When the pool's free draw is available again (Unix seconds).</summary>
        uint FreeDrawAt(AccountRecord r, LotteryPool pool)
        {
            long last = pool.LastFreeProperty == null ? 0 : r.Int(pool.LastFreeProperty);
            return last <= 0 ? 0 : (uint)Math.Min(int.MaxValue, last + pool.FreeInterval);
        }

        void SendLotteryTimes(Session s)
        {
            int a = m_LotteryPools.Count > 0 ? (int)FreeDrawAt(s.Account, m_LotteryPools[0]) : 0;
            int b = m_LotteryPools.Count > 1 ? (int)FreeDrawAt(s.Account, m_LotteryPools[1]) : 0;
            s.Call("onLotteryIntervalTime", a, b);
        }

        /// <summary>onLotteryInfo(state, six lists), the lists being given per pool and tier.</summary>
        void SendLotteryLists(Session s, int state, Func<int, int, List<object>> list)
        {
            object[] args = new object[7];
            args[0] = state;
            for (int p = 0; p < 2; p++)
                for (int t = 0; t < 3; t++)
                    args[1 + p * 3 + t] = list(p, t);
            s.Call("onLotteryInfo", args);
        }

        [Request("reqGetLotteryInfo")]
        void ReqGetLotteryInfo(Session s, Args a)
        {
            AccountRecord r = s.Account;
            int state = a.Int(0), type = a.Int(1);
            if (state != LotteryDraw)
            {
                SendLotteryLists(s, LotteryView, (p, t) => p < m_LotteryPools.Count ? new List<object>(m_LotteryPools[p].Tiers[t]) : new List<object>());
                SendLotteryTimes(s);
                return;
            }
            int poolIndex = m_LotteryPools.FindIndex(x => x.FreeType == type || x.PaidType == type);
            if (poolIndex < 0)
            {
                Debug.LogWarning("[server] reqGetLotteryInfo(1, " + type + "): no such draw");
                SendLotteryTimes(s);
                return;
            }
            LotteryPool pool = m_LotteryPools[poolIndex];
            bool free = pool.FreeType == type;
            uint now = UnixTime;
            if (free)
            {
                if (FreeDrawAt(r, pool) > now)
                {
                    Debug.Log("[server] " + r + ": the free draw of pool " + pool.Name + " is not due before " + FreeDrawAt(r, pool) + ": refused");
                    SendLotteryTimes(s);
                    return;
                }
            }
            else if (!UsePayment(r, pool.PriceProperty, pool.Price))
            {
                Debug.Log("[server] " + r + ": a paid draw of pool " + pool.Name + " without a payment of " + pool.Price + " " + pool.PriceProperty + ": refused");
                SendLotteryTimes(s);
                return;
            }

            int tier = DrawTier(pool);
            if (tier < 0)
            {
                Debug.LogWarning("[server] lottery pool " + pool.Name + " has no prizes");
                SendLotteryTimes(s);
                return;
            }
            string prize = pool.Tiers[tier][m_Random.Next(pool.Tiers[tier].Count)];
            if (free && pool.LastFreeProperty != null) SetProperty(r, pool.LastFreeProperty, (int)now);
            KeyValuePair<int, int> award;
            TryAwardPair(prize, out award);
            GrantServerAwards(r, new[] { award }, "lottery " + pool.Name);
            Debug.Log("[server] " + r + ": " + (free ? "free" : "paid") + " draw of pool " + pool.Name + ": " + s_LotteryTiers[tier] + " " + prize);
            SendLotteryLists(s, LotteryDraw, (p, t) => p == poolIndex && t == tier ? new List<object> { prize } : new List<object>());
            if (free) SendLotteryTimes(s);
        }

        /// <summary>A tier by the pool's weights among the tiers that have prizes; -1 when none has.</summary>
        int DrawTier(LotteryPool pool)
        {
            int total = 0;
            for (int t = 0; t < 3; t++) if (pool.Tiers[t].Count > 0) total += pool.Weights[t];
            if (total <= 0)
            {
                for (int t = 0; t < 3; t++) if (pool.Tiers[t].Count > 0) return t;
                return -1;
            }
            int roll = m_Random.Next(total);
            for (int t = 0; t < 3; t++)
            {
                if (pool.Tiers[t].Count == 0) continue;
                if (roll < pool.Weights[t]) return t;
                roll -= pool.Weights[t];
            }
            return -1;
        }
    }
}
