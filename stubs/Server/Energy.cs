// Part of the in-process stand-in of the game's KBEngine server: stamina (体力). Below its cap an account's
// energy grows by one every refillSeconds of the server clock (settings.json "energy"; the game's
// ManualManager counts the same 3-minute step), up to the cap of its level (capByLevel: the cap of the
// highest level listed at or below the account's). The defined property energyCd is what ManualManager
// reads as a server time stamp: the Unix second at which energy will be full (0 while it is full); the
// client shows the time left to the next point from it. Refills are computed from the clock: Poll() applies
// them to online accounts once a second, a login applies what accrued while offline, and every spend or
// gain first settles them. Energy above the cap (a purchase, an award) stays, and does not refill.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace StandIn.Server
{
    public sealed partial class AccountRecord
    {
        /// <summary>Unix second the current refill step started from (0: energy is at its cap, nothing refills).</summary>
        public long EnergyRefillFrom;
    }

    public sealed partial class GameServer
    {
        /// <summary>Seconds per point of energy.</summary>
        public int EnergyRefillSeconds
        {
            get { return Math.Max(1, IntOf(Section("energy"), "refillSeconds", 180)); }
        }

        /// <summary>The account's energy cap (settings.json energy.capByLevel).</summary>
        public int EnergyCap(AccountRecord r)
        {
            int cap = 60, best = int.MinValue;
            foreach (KeyValuePair<string, object> p in DictOf(Section("energy"), "capByLevel"))
            {
                int level;
                if (!int.TryParse(p.Key, NumberStyles.Integer, CultureInfo.InvariantCulture, out level) || p.Value == null) continue;
                if (level <= r.Level && level > best)
                {
                    best = level;
                    cap = Convert.ToInt32(p.Value, CultureInfo.InvariantCulture);
                }
            }
            return cap;
        }

        /// <summary>Applies the refills due by the server clock and sets energyCd (a logged-in client gets the changes).</summary>
        public void RefillEnergy(AccountRecord r)
        {
            int cap = EnergyCap(r);
            int energy = r.Energy;
            if (energy >= cap)
            {
                r.EnergyRefillFrom = 0;
                SetProperty(r, "energyCd", 0);
                return;
            }
            long now = UnixTime;
            int step = EnergyRefillSeconds;
            if (r.EnergyRefillFrom <= 0 || r.EnergyRefillFrom > now) r.EnergyRefillFrom = now;
            long steps = (now - r.EnergyRefillFrom) / step;
            if (steps > 0)
            {
                energy = (int)Math.Min(cap, energy + steps);
                r.EnergyRefillFrom += steps * step;
                if (energy >= cap) r.EnergyRefillFrom = 0;
                SetProperty(r, "energy", energy);
            }
            SetProperty(r, "energyCd", FullAt(r, cap, step));
        }

        /// <summary>After energy changed from before: a refill starts when it drops below the cap, stops when it reaches it.</summary>
        void EnergyChanged(AccountRecord r, int before)
        {
            int cap = EnergyCap(r);
            if (r.Energy >= cap) r.EnergyRefillFrom = 0;
            else if (before >= cap || r.EnergyRefillFrom <= 0) r.EnergyRefillFrom = UnixTime;
            SetProperty(r, "energyCd", FullAt(r, cap, EnergyRefillSeconds));
        }

        static int FullAt(AccountRecord r, int cap, int step)
        {
            if (r.EnergyRefillFrom <= 0 || r.Energy >= cap) return 0;
            return (int)Math.Min(int.MaxValue, r.EnergyRefillFrom + (long)(cap - r.Energy) * step);
        }
    }
}
