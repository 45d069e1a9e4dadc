// Part of the in-process stand-in of the game's KBEngine server: one account as the server keeps it. The
// defined properties the client reads with getDefinedPropterty (name, level, gold...) live in Properties,
// typed as listed in Defined; everything else the client uploads for the server to keep (props, special
// data, tasks, mounts, eggs, characters, costumes, the selected character and pet) is kept exactly as sent
// and handed back at the next login. Feature files add their own state to this partial class.
using System;
using System.Collections.Generic;

namespace StandIn.Server
{
    public sealed partial class AccountRecord
    {
        /// <summary>The defined properties of the Account entity and their types, in the order they are sent.</summary>
        public static readonly KeyValuePair<string, Type>[] Defined =
        {
            new KeyValuePair<string, Type>("name", typeof(string)),
            new KeyValuePair<string, Type>("dbid", typeof(Int64)),
            new KeyValuePair<string, Type>("level", typeof(Int32)),
            new KeyValuePair<string, Type>("exp", typeof(Int32)),
            new KeyValuePair<string, Type>("gold", typeof(Int32)),
            new KeyValuePair<string, Type>("diamond", typeof(Int32)),
            new KeyValuePair<string, Type>("energy", typeof(Int32)),
            new KeyValuePair<string, Type>("energyCd", typeof(Int32)),
            new KeyValuePair<string, Type>("pvpCredit", typeof(Int32)),
            new KeyValuePair<string, Type>("cupNum", typeof(Int32)),
            new KeyValuePair<string, Type>("headImg", typeof(string)),
            new KeyValuePair<string, Type>("signature", typeof(string)),
            new KeyValuePair<string, Type>("gender", typeof(Int32)),
            new KeyValuePair<string, Type>("city", typeof(string)),
            new KeyValuePair<string, Type>("permission", typeof(Int32)),
            new KeyValuePair<string, Type>("lotteryTime", typeof(Int32)),
            new KeyValuePair<string, Type>("advancedLotteryTime", typeof(Int32)),
        };

        public static Type TypeOf(string property)
        {
            foreach (KeyValuePair<string, Type> p in Defined)
                if (p.Key == property) return p.Value;
            return null;
        }

        /// <summary>The login name (not the nickname, which is the property "name").</summary>
        public string AccountName;
        public string Password = "";
        public long Dbid;
        /// <summary>The id of this account's entity on the client (given at its first login).</summary>
        public int EntityId;

        public readonly Dictionary<string, object> Properties = new Dictionary<string, object>();

        /// <summary>Logins so far: 0 means the next one is the first (onFirstLogin(0)).</summary>
        public int LoginCount;
        /// <summary>What onUpdatePayState sends: 0 = paying is off.</summary>
        public int PayState;
        /// <summary>A frozen account is refused at login.</summary>
        public bool Frozen;
        /// <summary>Seeded as online (another player the server pretends is connected).</summary>
        public bool SeedOnline;

        /// <summary>reqUpdateHasPropInfo(id, info): info by prop id.</summary>
        public readonly SortedDictionary<int, string> Props = new SortedDictionary<int, string>();
        /// <summary>reqSpecialData(info).</summary>
        public string SpecialData = "";
        /// <summary>reqUpdateSelectedItem(1, id).</summary>
        public int SelectedCharacter = 1;
        /// <summary>reqUpdateSelectedItem(2, id).</summary>
        public int SelectedMount = 0;
        /// <summary>reqUpdateTaskInfo(cid, info): info by task group (1 daily, 2 growth).</summary>
        public readonly SortedDictionary<int, string> Tasks = new SortedDictionary<int, string>();
        /// <summary>reqUpdateMountInfo(id, info).</summary>
        public readonly SortedDictionary<int, string> Mounts = new SortedDictionary<int, string>();
        /// <summary>reqUpdateMountEggs(info).</summary>
        public string MountEggs = "";
        /// <summary>reqUpdateCharacterInfo(id, info).</summary>
        public readonly SortedDictionary<int, string> Characters = new SortedDictionary<int, string>();
        /// <summary>reqUpdateCostumeInfo(type, id, info): each distinct triple once, in upload order.</summary>
        public readonly List<int[]> Costumes = new List<int[]>();

        /// <summary>The connected client's session (null while offline).</summary>
        public Session Session { get; internal set; }

        /// <summary>Connected, or seeded as online.</summary>
        public bool Online { get { return Session != null || SeedOnline; } }

        public string Name { get { return Str("name"); } }
        public int Level { get { return Int("level"); } }
        public int Gold { get { return Int("gold"); } }
        public int Diamond { get { return Int("diamond"); } }
        public int Energy { get { return Int("energy"); } }

        public int Int(string property)
        {
            object v;
            return Properties.TryGetValue(property, out v) && v != null ? Convert.ToInt32(v) : 0;
        }

        public string Str(string property)
        {
            object v;
            return Properties.TryGetValue(property, out v) && v != null ? Convert.ToString(v) : "";
        }

        /// <summary>A copy of the defined properties, as sent to the client.</summary>
        public Dictionary<string, object> CopyProperties()
        {
            return new Dictionary<string, object>(Properties);
        }

        public override string ToString() { return AccountName + " (dbid " + Dbid + ")"; }
    }
}
