// Part of the in-process stand-in of the game's KBEngine server: the arena games (竞技场) a login pushes with
// onPvpAllGameParam({"values": [game...]}), read from pvpgames.json beside this file. A game is the
// dictionary the game's PVPSystem.SetPVPAllGameParam reads: nGameID, nEnabledRecommend (1 = recommended),
// nPlayMode, nEntryType (0 energy, 1 coin, 2 diamond), nEntryFee, sGameName, nBorderType, nStartType,
// sStartValues, sStartInfo, sAwardValues ("type:count,...;..." with AwardType numbers), nGameOpen (0 = closed).
// Rooms, matches and races are in Rooms.cs, RoomRequests.cs, Matching.cs and Race.cs.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace StandIn.Server
{
    public sealed partial class GameServer
    {
        static readonly string[] s_PvpIntKeys = { "nGameID", "nEnabledRecommend", "nPlayMode", "nEntryType", "nEntryFee", "nBorderType", "nStartType", "nGameOpen" };
        static readonly string[] s_PvpTextKeys = { "sGameName", "sStartValues", "sStartInfo", "sAwardValues" };

        /// <summary>The arena games, as pvpgames.json lists them.</summary>
        public readonly List<Dictionary<string, object>> PvpGames = new List<Dictionary<string, object>>();

        void LoadPvpGames()
        {
            using (JsonDocument doc = ReadData("pvpgames.json"))
            {
                if (doc == null) return;
                Dictionary<string, object> root = Plain(doc.RootElement) as Dictionary<string, object>;
                object v;
                if (root == null || !root.TryGetValue("games", out v) || !(v is List<object>)) return;
                foreach (object o in (List<object>)v)
                {
                    Dictionary<string, object> d = o as Dictionary<string, object>;
                    if (d == null) continue;
                    Dictionary<string, object> game = new Dictionary<string, object>();
                    foreach (string key in s_PvpIntKeys) game[key] = IntOf(d, key, 0);
                    foreach (string key in s_PvpTextKeys) game[key] = StrOf(d, key, "");
                    PvpGames.Add(game);
                }
            }
        }

        public Dictionary<string, object> FindPvpGame(int gameId)
        {
            foreach (Dictionary<string, object> g in PvpGames)
                if (Convert.ToInt32(g["nGameID"]) == gameId) return g;
            return null;
        }

        List<object> PvpGameList()
        {
            List<object> list = new List<object>();
            foreach (Dictionary<string, object> g in PvpGames) list.Add(new Dictionary<string, object>(g));
            return list;
        }
    }
}
