// Part of the in-process stand-in of the game's KBEngine server: the player's own values. The server's time;
// nickname and profile (reqUpdatePlayerInfo); spending and gaining coins and diamonds (reqUseGold/
// reqUseDiamond(value, final): value is what is spent, negative for a gain, final the total the client
// expects after it, kept only for reconnects; the server applies value when the account can afford it and
// refuses otherwise); the counters the server changes of its own accord (awards, prices: AddCounter/
// TakeCounter). Every change reaches the client as a property change, then set_<name>(old); a change of
// energy also restarts its refill (Energy.cs).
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

        [Request("reqUseGold")]
        void ReqUseGold(Session s, Args a) { Spend(s, "gold", a.Int(0), a.Int(1)); }

        [Request("reqUseDiamond")]
        void ReqUseDiamond(Session s, Args a) { Spend(s, "diamond", a.Int(0), a.Int(1)); }

        /// <summary>Takes value (negative: gives -value) from a counter; refused when it would go below 0. True when applied.</summary>
        public bool Spend(Session s, string property, int value, int final)
        {
            AccountRecord r = s.Account;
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
