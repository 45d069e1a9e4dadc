// Part of the in-process stand-in of the game's KBEngine server: the server-wide rules of settings.json
// beside it, and the awards. An award is a pair (award type number, count) as the game's AwardType numbers
// them; the server never names a type in code: settings.json "serverGrants" says which award types the
// server adds to the account itself, as a defined property (the client grants coins, diamonds, pets,
// costumes and eggs itself when it shows an award: MailManager.ReadMailCallBack, GetAwardManager.ShowAward,
// LuckyDrawManager.ShowAward; it shows energy awards and grants nothing, so energy is the server's).
// Awards come as a dictionary {"<type>": count} (mail attachments, activity gifts) or as "type:count" text
// (lottery prizes).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using UnityEngine;

namespace StandIn.Server
{
    public sealed partial class GameServer
    {
        /// <summary>settings.json as read (section name -> plain JSON value).</summary>
        readonly Dictionary<string, object> m_Settings = new Dictionary<string, object>();
        /// <summary>Award type -> the defined property the server adds it to.</summary>
        readonly Dictionary<int, string> m_ServerGrants = new Dictionary<int, string>();

        void LoadSettings()
        {
            using (JsonDocument doc = ReadData("settings.json"))
            {
                if (doc == null) return;
                Dictionary<string, object> root = Plain(doc.RootElement) as Dictionary<string, object>;
                if (root == null) return;
                foreach (KeyValuePair<string, object> p in root) m_Settings[p.Key] = p.Value;
            }
            Dictionary<string, object> grants = Section("serverGrants");
            foreach (KeyValuePair<string, object> p in grants)
            {
                int type;
                string property = p.Value as string;
                if (!int.TryParse(p.Key, NumberStyles.Integer, CultureInfo.InvariantCulture, out type) || property == null || AccountRecord.TypeOf(property) != typeof(Int32))
                {
                    Debug.LogWarning("[server] settings.json serverGrants: " + p.Key + " -> " + p.Value + " is not an award type and a number property");
                    continue;
                }
                m_ServerGrants[type] = property;
            }
        }

        /// <summary>A section of settings.json (an empty dictionary when missing).</summary>
        Dictionary<string, object> Section(string name)
        {
            object v;
            return m_Settings.TryGetValue(name, out v) && v is Dictionary<string, object> ? (Dictionary<string, object>)v : new Dictionary<string, object>();
        }

        static Dictionary<string, object> DictOf(Dictionary<string, object> d, string key)
        {
            object v;
            return d != null && d.TryGetValue(key, out v) && v is Dictionary<string, object> ? (Dictionary<string, object>)v : new Dictionary<string, object>();
        }

        static List<object> ListOf(Dictionary<string, object> d, string key)
        {
            object v;
            return d != null && d.TryGetValue(key, out v) && v is List<object> ? (List<object>)v : new List<object>();
        }

        // ---- awards ------------------------------------------------------------------------------------

        /// <summary>The awards of a {"type": count} dictionary, or of its JSON text ("" = none).</summary>
        public static List<KeyValuePair<int, int>> AwardsOf(object awards)
        {
            List<KeyValuePair<int, int>> list = new List<KeyValuePair<int, int>>();
            if (awards is string)
            {
                string text = (string)awards;
                if (text.Trim() == "") return list;
                awards = MiniJSON.Json.Deserialize(text);
            }
            Dictionary<string, object> d = awards as Dictionary<string, object>;
            if (d == null) return list;
            foreach (KeyValuePair<string, object> p in d)
            {
                double type;
                if (!double.TryParse(p.Key, NumberStyles.Float, CultureInfo.InvariantCulture, out type) || p.Value == null) continue;
                list.Add(new KeyValuePair<int, int>((int)type, Convert.ToInt32(p.Value, CultureInfo.InvariantCulture)));
            }
            return list;
        }

        /// <summary>A "type:count" prize; false when it is not one.</summary>
        public static bool TryAwardPair(string text, out KeyValuePair<int, int> award)
        {
            award = new KeyValuePair<int, int>();
            string[] parts = (text ?? "").Split(':');
            int type, count;
            if (parts.Length != 2
                || !int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out type)
                || !int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out count)) return false;
            award = new KeyValuePair<int, int>(type, count);
            return true;
        }

        /// <summary>Adds the awards the server grants itself (settings.json serverGrants); the client grants the rest when it shows them.</summary>
        public void GrantServerAwards(AccountRecord r, IEnumerable<KeyValuePair<int, int>> awards, string why)
        {
            foreach (KeyValuePair<int, int> a in awards)
            {
                string property;
                if (!m_ServerGrants.TryGetValue(a.Key, out property) || a.Value <= 0) continue;
                AddCounter(r, property, a.Value);
                Debug.Log("[server] " + r + ": " + why + " grants " + property + " +" + a.Value);
            }
        }
    }
}
