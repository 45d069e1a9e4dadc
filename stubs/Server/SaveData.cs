// Part of the in-process stand-in of the game's KBEngine server: the values the client uploads for the
// server to keep, kept exactly as uploaded and sent back in the matching list at the next login:
//   reqUpdateHasPropInfo(id, info)     -> onHasPropInfo({"values": [info of id 0, id 1, ...]}) (ids never
//                                         uploaded below the highest are "0"); empty for a new account
//   reqSpecialData(info)               -> onSpecialData(info); "" for a new account
//   reqUpdateSelectedItem(type, id)    -> onSelectItem(character, mount): type 1 = character, 2 = pet
//   reqUpdateTaskInfo(cid, info)       -> onTaskInfo(daily, growth): cid 1 = daily tasks, 2 = growth tasks
//   reqUpdateMountInfo(id, info)       -> onMountList({"values": [{"id", "info"}...]}) by id
//   reqUpdateMountEggs(info)           -> onMountEggsList(info)
//   reqUpdateCharacterInfo(id, info)   -> onCharacterList({"values": [{"id", "info"}...]}) by id
//   reqUpdateCostumeInfo(type, id, info) -> onCostumeList({"values": [{"type", "id", "info"}...]}), each
//                                         triple once, in upload order (a repeat moves it last)
using System;
using System.Collections.Generic;
using UnityEngine;

namespace StandIn.Server
{
    public sealed partial class GameServer
    {
        public const int DailyTaskGroup = 1;
        public const int GrowthTaskGroup = 2;

        [Request("reqUpdateHasPropInfo")]
        void ReqUpdateHasPropInfo(Session s, Args a)
        {
            int id = a.Int(0);
            if (id < 0 || id > 1000)
            {
                Debug.LogWarning("[server] reqUpdateHasPropInfo: prop id " + id + " refused");
                return;
            }
            s.Account.Props[id] = a.Str(1);
        }

        [Request("reqSpecialData")]
        void ReqSpecialData(Session s, Args a) { s.Account.SpecialData = a.Str(0); }

        [Request("reqUpdateSelectedItem")]
        void ReqUpdateSelectedItem(Session s, Args a)
        {
            int type = a.Int(0), id = a.Int(1);
            if (type == 1) s.Account.SelectedCharacter = id;
            else if (type == 2) s.Account.SelectedMount = id;
            else Debug.LogWarning("[server] reqUpdateSelectedItem: unknown type " + type);
        }

        [Request("reqUpdateTaskInfo")]
        void ReqUpdateTaskInfo(Session s, Args a) { s.Account.Tasks[a.Int(0)] = a.Str(1); }

        /// <summary>accounts.json "mounts" or "characters": the account's mounts or characters in slot order, each as
        /// the client saves it ({"mountId", "level", "skillLevel"}; a character as RoleAttribute reads it).</summary>
        void SeedSlots(SortedDictionary<int, string> slots, Dictionary<string, object> seed, string key)
        {
            object v;
            if (!seed.TryGetValue(key, out v) || !(v is List<object>)) return;
            List<object> saved = (List<object>)v;
            for (int i = 0; i < saved.Count; i++)
                slots[i] = saved[i] as string ?? MiniJSON.Json.Serialize(saved[i]);
        }

        /// <summary>accounts.json "eggs": the eggs in the account's nest as the client saves them ({"quality",
        /// "state", "time"}).</summary>
        void SeedEggs(AccountRecord r, Dictionary<string, object> seed)
        {
            object v;
            if (seed.TryGetValue("eggs", out v) && v is List<object>) r.MountEggs = MiniJSON.Json.Serialize(v);
        }

        [Request("reqUpdateMountInfo")]
        void ReqUpdateMountInfo(Session s, Args a) { s.Account.Mounts[a.Int(0)] = a.Str(1); }

        [Request("reqUpdateMountEggs")]
        void ReqUpdateMountEggs(Session s, Args a) { s.Account.MountEggs = a.Str(0); }

        [Request("reqUpdateCharacterInfo")]
        void ReqUpdateCharacterInfo(Session s, Args a) { s.Account.Characters[a.Int(0)] = a.Str(1); }

        [Request("reqUpdateCostumeInfo")]
        void ReqUpdateCostumeInfo(Session s, Args a)
        {
            int[] entry = { a.Int(0), a.Int(1), a.Int(2) };
            s.Account.Costumes.RemoveAll(e => e[0] == entry[0] && e[1] == entry[1] && e[2] == entry[2]);
            s.Account.Costumes.Add(entry);
        }

        // ---- the lists -------------------------------------------------------------------------------

        /// <summary>The props indexed by id, as strings.</summary>
        static List<object> PropList(AccountRecord r)
        {
            List<object> list = new List<object>();
            if (r.Props.Count == 0) return list;
            int max = 0;
            foreach (int id in r.Props.Keys) max = Math.Max(max, id);
            for (int id = 0; id <= max; id++)
            {
                string info;
                list.Add(r.Props.TryGetValue(id, out info) ? info : "0");
            }
            return list;
        }

        static string TaskInfo(AccountRecord r, int group)
        {
            string info;
            return r.Tasks.TryGetValue(group, out info) ? info : "";
        }

        static List<object> IdInfoList(SortedDictionary<int, string> entries)
        {
            List<object> list = new List<object>();
            foreach (KeyValuePair<int, string> e in entries)
                list.Add(new Dictionary<string, object> { { "id", e.Key }, { "info", e.Value } });
            return list;
        }

        static List<object> CostumeList(AccountRecord r)
        {
            List<object> list = new List<object>();
            foreach (int[] e in r.Costumes)
                list.Add(new Dictionary<string, object> { { "type", e[0] }, { "id", e[1] }, { "info", e[2] } });
            return list;
        }
    }
}
