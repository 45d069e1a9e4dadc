// Part of the in-process stand-in of the game's KBEngine server: the player's own values. The server's time;
// nickname and profile (reqUpdatePlayerInfo, reqUpdatePlayerName); spending and gaining coins, diamonds and
// energy (reqUseGold/reqUseDiamond/reqUseEnergy(value, final): value is what is spent, negative for a gain,
// final the total the client expects after it, kept only for reconnects; the server applies value when the
// account can afford it and refuses otherwise); experience, arena credit and cups (reqAddExp/
// reqAddPvpCredit/reqAddCupNum(value, final)); the counters the server changes of its own accord (awards,
// prices: AddCounter/TakeCounter). Every change reaches the client as a property change, then
// set_<name>(old); a change of energy also restarts its refill (Energy.cs).
using System;
using UnityEngine;

namespace StandIn.Server
{
    public sealed partial class GameServer
    {
        [Request("reqCurrentTime")]
        void ReqCurrentTime(Session s, Args a)
        {
            s.Call("onCurrentTime", UnixTime);
        }

        /// <summary>reqUpdatePlayerInfo(name, gender, city, headImg, signature).</summary>
        [Request("reqUpdatePlayerInfo")]
        void ReqUpdatePlayerInfo(Session s, Args a)
        {
            AccountRecord r = s.Account;
            string name = a.Str(0);
            if (name != "") SetProperty(r, "name", name);
            SetProperty(r, "gender", a.Int(1));
            SetProperty(r, "city", a.Str(2));
            SetProperty(r, "headImg", a.Str(3));
            SetProperty(r, "signature", a.Str(4));
        }

        [Request("reqUpdatePlayerName")]
        void ReqUpdatePlayerName(Session s, Args a)
        {
            string name = a.Str(0);
            if (name == "")
            {
                Debug.Log("[server] reqUpdatePlayerName: an empty name is refused");
                return;
            }
            SetProperty(s.Account, "name", name);
        }

        [Request("reqUseGold")]
        void ReqUseGold(Session s, Args a) { Spend(s, "gold", a.Int(0), a.Int(1)); }

        [Request("reqUseDiamond")]
        void ReqUseDiamond(Session s, Args a) { Spend(s, "diamond", a.Int(0), a.Int(1)); }

        /// <summary>reqUseEnergy(value, final, fromID).</summary>
        [Request("reqUseEnergy")]
        void ReqUseEnergy(Session s, Args a) { Spend(s, "energy", a.Int(0), a.Int(1)); }

        [Request("reqAddExp")]
        void ReqAddExp(Session s, Args a) { Gain(s, "exp", a.Int(0), a.Int(1)); }

        [Request("reqAddPvpCredit")]
        void ReqAddPvpCredit(Session s, Args a) { Gain(s, "pvpCredit", a.Int(0), a.Int(1)); }

        [Request("reqAddCupNum")]
        void ReqAddCupNum(Session s, Args a) { Gain(s, "cupNum", a.Int(0), a.Int(1)); }

        /// <summary>Takes value (negative: gives -value) from a counter; refused when it would go below 0. True when applied.</summary>
        public bool Spend(Session s, string property, int value, int final)
        {
            AccountRecord r = s.Account;
            if (property == "energy") RefillEnergy(r);
            long current = r.Int(property);
            long next = current - value;
            if (next < 0 || next > int.MaxValue)
            {
                Debug.Log("[server] " + r + ": " + property + " " + current + " cannot pay " + value + ": refused");
                return false;
            }
            if (next != final)
                Debug.Log("[server] " + r + ": " + property + " " + current + " - " + value + " = " + next + " (the client expected " + final + ")");
            SetCounter(r, property, (int)next);
            return true;
        }

        /// <summary>Adds value (may be negative) to a counter, which stays at 0 or more.</summary>
        public void Gain(Session s, string property, int value, int final)
        {
            AccountRecord r = s.Account;
            if (property == "energy") RefillEnergy(r);
            long next = Math.Max(0L, Math.Min(int.MaxValue, (long)r.Int(property) + value));
            if (next != final)
                Debug.Log("[server] " + r + ": " + property + " + " + value + " = " + next + " (the client expected " + final + ")");
            SetCounter(r, property, (int)next);
        }

        /// <summary>The server adds value (at least 0) to a counter of its own accord (an award, a purchase).</summary>
        public void AddCounter(AccountRecord r, string property, int value)
        {
            if (value <= 0) return;
            if (property == "energy") RefillEnergy(r);
            SetCounter(r, property, (int)Math.Min(int.MaxValue, (long)r.Int(property) + value));
        }

        /// <summary>The server takes value from a counter of its own accord (a price, a fee); false, and nothing taken, when the account has less.</summary>
        public bool TakeCounter(AccountRecord r, string property, int value)
        {
            if (value < 0) return false;
            if (property == "energy") RefillEnergy(r);
            if (r.Int(property) < value) return false;
            SetCounter(r, property, r.Int(property) - value);
            return true;
        }

        /// <summary>True when the account has at least value of the counter (energy counted with its refills so far).</summary>
        public bool CanAfford(AccountRecord r, string property, int value)
        {
            if (property == "energy") RefillEnergy(r);
            return value >= 0 && r.Int(property) >= value;
        }

        void SetCounter(AccountRecord r, string property, int value)
        {
            int before = r.Int(property);
            SetProperty(r, property, value);
            if (property == "energy") EnergyChanged(r, before);
        }
    }
}
