// Part of the in-process stand-in of the game's KBEngine server: reqUseEvent(fromID, orderID, param), the
// game's one request for "may I, and do it" (SvrEventReceiver.ReqEvent/ReqPayEvent), always answered
// onUseEvent(fromID, flag, orderID, param) with the caller's fromID, orderID and param. Flags as
// SvrEventReceiver reads them: 1 done, 0 refused (wrong data, nothing to take), 2 not enough energy, 3 not
// enough coins, 4 not enough diamonds (the client shows the "not enough" hint for 2..4). fromID is:
//   "0:<0 coins|1 diamonds>:<price>:<left>"  a payment (character upgrades, costumes, paid lucky draws): the
//        server takes the price (the callers do not); "left" is what the client expects to remain. The last
//        payments are remembered: a paid lucky draw uses one up (Lottery.cs).
//   "1:<2 energy|0 coins|1 diamonds>:<fee>"  the entry fee of an arena game (PVPOptionMgr.EnterGame): 0 when no
//        open game of pvpgames.json has that entry type and fee; coins and diamonds are only checked (the
//        client takes them when the match is made: RoomControl), energy, which the client never takes, is
//        taken here.
//   "2"  a friend-battle room: the caller opens its room (Rooms.cs).
//   "3:<0 diamonds|1 coins|2 energy>:<pack>"  a shop pack of shop.json: coin and energy packs are paid with
//        diamonds, which the server takes before adding the pack (4 when the account has too few, which
//        brings the client's "not enough" prompt); diamond packs are bought with money through the channel
//        SDK, of which the server has no payment, so they answer 0.
//   "4:<activity id>:<index>[:<more>]"  a claim in an activity (Activity.cs: sign-in, login days, questions).
// The account's purchases are kept (ShopPurchases), with its activity claims (Activity.cs).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using UnityEngine;

namespace StandIn.Server
{
    public sealed partial class AccountRecord
    {
        /// <summary>Shop packs bought: "&lt;shop&gt;:&lt;pack&gt;" -> how many.</summary>
        public readonly SortedDictionary<string, int> ShopPurchases = new SortedDictionary<string, int>();
        /// <summary>The last payments (reqUseEvent "0:..."), newest last: (property, amount).</summary>
        public readonly List<KeyValuePair<string, int>> Payments = new List<KeyValuePair<string, int>>();
    }

    public sealed partial class GameServer
    {
        public const int EventRefused = 0;
        public const int EventDone = 1;
        public const int EventNoEnergy = 2;
        public const int EventNoCoin = 3;
        public const int EventNoDiamond = 4;

        const int KeptPayments = 8;

        /// <summary>shop.json: shop number -> its dictionary (payWith, gives, packs).</summary>
        readonly Dictionary<int, Dictionary<string, object>> m_Shops = new Dictionary<int, Dictionary<string, object>>();

        void LoadShop()
        {
            using (JsonDocument doc = ReadData("shop.json"))
            {
                if (doc == null) return;
                Dictionary<string, object> root = Plain(doc.RootElement) as Dictionary<string, object>;
                foreach (KeyValuePair<string, object> p in DictOf(root, "shops"))
                {
                    int shop;
                    if (int.TryParse(p.Key, NumberStyles.Integer, CultureInfo.InvariantCulture, out shop) && p.Value is Dictionary<string, object>)
                        m_Shops[shop] = (Dictionary<string, object>)p.Value;
                }
            }
        }

        [Request("reqUseEvent")]
        void ReqUseEvent(Session s, Args a)
        {
            string fromID = a.Str(0);
            int orderID = a.Int(1);
            string param = a.Has(2) ? a.Str(2) : "";
            int flag;
            try
            {
                flag = UseEvent(s, fromID.Split(':'));
            }
            catch (FormatException)
            {
                flag = EventRefused;
            }
            catch (OverflowException)
            {
                flag = EventRefused;
            }
            Debug.Log("[server] " + s.Account + ": reqUseEvent \"" + fromID + "\" -> " + flag);
            s.Call("onUseEvent", fromID, flag, orderID, param);
        }

        static int Number(string text)
        {
            return int.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        int UseEvent(Session s, string[] f)
        {
            switch (f[0])
            {
                case "0": return f.Length == 4 ? PayEvent(s, Number(f[1]), Number(f[2]), Number(f[3])) : EventRefused;
                case "1": return f.Length == 3 ? ArenaEntryEvent(s, Number(f[1]), Number(f[2])) : EventRefused;
                case "2":
                    OpenRoom(s.Account);
                    return EventDone;
                case "3": return f.Length == 3 ? ShopEvent(s, Number(f[1]), Number(f[2])) : EventRefused;
                case "4": return f.Length >= 3 ? ActivityClaim(s, long.Parse(f[1], CultureInfo.InvariantCulture), Number(f[2]), f.Length > 3 ? string.Join(":", f, 3, f.Length - 3) : null) : EventRefused;
                default: return EventRefused;
            }
        }

        static int ShortOf(string property)
        {
            switch (property)
            {
                case "energy": return EventNoEnergy;
                case "gold": return EventNoCoin;
                case "diamond": return EventNoDiamond;
                default: return EventRefused;
            }
        }

        /// <summary>"0:currency:price:left": the server takes the price.</summary>
        int PayEvent(Session s, int currency, int price, int left)
        {
            AccountRecord r = s.Account;
            string property = currency == 0 ? "gold" : currency == 1 ? "diamond" : null;
            if (property == null || price <= 0) return EventRefused;
            if (!TakeCounter(r, property, price)) return ShortOf(property);
            if (r.Int(property) != left)
                Debug.Log("[server] " + r + ": paid " + price + " " + property + ", " + r.Int(property) + " left (the client expected " + left + ")");
            r.Payments.Add(new KeyValuePair<string, int>(property, price));
            if (r.Payments.Count > KeptPayments) r.Payments.RemoveAt(0);
            return EventDone;
        }

        /// <summary>Uses up the newest payment of that amount; false when there is none.</summary>
        bool UsePayment(AccountRecord r, string property, int amount)
        {
            for (int i = r.Payments.Count - 1; i >= 0; i--)
            {
                if (r.Payments[i].Key == property && r.Payments[i].Value == amount)
                {
                    r.Payments.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }

        /// <summary>"1:mode:fee": mode 2 energy, 0 coins, 1 diamonds (PVPOptionMgr's codes for nEntryType 0, 1, 2).</summary>
        int ArenaEntryEvent(Session s, int mode, int fee)
        {
            int entryType = mode == 2 ? 0 : mode == 0 ? 1 : mode == 1 ? 2 : -1;
            Dictionary<string, object> game = PvpGames.Find(g => Convert.ToInt32(g["nEntryType"]) == entryType && Convert.ToInt32(g["nEntryFee"]) == fee && Convert.ToInt32(g["nGameOpen"]) != 0);
            if (game == null) return EventRefused;
            string property = entryType == 0 ? "energy" : entryType == 1 ? "gold" : "diamond";
            AccountRecord r = s.Account;
            if (entryType == 0) return TakeCounter(r, property, fee) ? EventDone : ShortOf(property);
            return CanAfford(r, property, fee) ? EventDone : ShortOf(property);
        }

        /// <summary>"3:shop:pack": a pack of shop.json.</summary>
        int ShopEvent(Session s, int shop, int pack)
        {
            AccountRecord r = s.Account;
            Dictionary<string, object> d;
            if (!m_Shops.TryGetValue(shop, out d)) return EventRefused;
            List<object> packs = ListOf(d, "packs");
            if (pack < 0 || pack >= packs.Count || !(packs[pack] is Dictionary<string, object>)) return EventRefused;
            Dictionary<string, object> p = (Dictionary<string, object>)packs[pack];
            string payWith = StrOf(d, "payWith", ""), gives = StrOf(d, "gives", "");
            int price = IntOf(p, "price", 0), amount = IntOf(p, "amount", 0);
            if (AccountRecord.TypeOf(gives) != typeof(Int32) || amount <= 0) return EventRefused;
            if (payWith == "")
            {
                Debug.Log("[server] " + r + ": shop " + shop + " pack " + pack + " is bought with money; no payment reached the server");
                return EventRefused;
            }
            if (AccountRecord.TypeOf(payWith) != typeof(Int32)) return EventRefused;
            if (!TakeCounter(r, payWith, price)) return ShortOf(payWith);
            AddCounter(r, gives, amount);
            string key = shop + ":" + pack;
            int bought;
            r.ShopPurchases.TryGetValue(key, out bought);
            r.ShopPurchases[key] = bought + 1;
            return EventDone;
        }
    }
}
