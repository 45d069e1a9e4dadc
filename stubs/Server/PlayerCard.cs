// Part of the in-process stand-in of the game's KBEngine server: the player card (ShowPlayerInfoMgr).
// reqGetAccountInfoByIDorName(msgID, dbid, name) (the client sends the dbid as text) finds the account by
// dbid, else by nickname, and answers onAccountMoreInfo(info): {"msgID", "value1" (1 a friend of the caller,
// 2 not), "values": [card]}; the card is what ShowPlayerInfoMgr reads from values[0]: dbid, name, level,
// pvpCredit, cupNum, headImg, signature, gender, city, selectedCharacter, selectedMount, characters (the
// character infos the account uploaded with reqUpdateCharacterInfo, by id) and mounts (its
// reqUpdateMountInfo infos, by id, but for the slots emptied when a pet was released). No such account: no
// answer (the client reads values[0] unchecked).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace StandIn.Server
{
    public sealed partial class GameServer
    {
        [Request("reqGetAccountInfoByIDorName")]
        void ReqGetAccountInfoByIDorName(Session s, Args a)
        {
            int msgID = a.Int(0);
            long dbid;
            if (!long.TryParse(a.Str(1), NumberStyles.Integer, CultureInfo.InvariantCulture, out dbid)) dbid = 0;
            string name = a.Has(2) ? a.Str(2) : "";
            AccountRecord found = dbid > 0 ? FindByDbid(dbid) : null;
            if (found == null && name != "")
                foreach (AccountRecord r in Accounts)
                    if (r.Name == name) { found = r; break; }
            if (found == null)
            {
                Debug.Log("[server] reqGetAccountInfoByIDorName: no account " + dbid + " / " + name);
                return;
            }
            s.Call("onAccountMoreInfo", new Dictionary<string, object>
            {
                { "msgID", msgID },
                { "value1", s.Account.FriendLinkTo(found.Dbid) != null ? 1 : 2 },
                { "values", new List<object> { CardDict(found) } },
            });
        }

        static Dictionary<string, object> CardDict(AccountRecord r)
        {
            return new Dictionary<string, object>
            {
                { "dbid", r.Dbid },
                { "name", r.Name },
                { "level", r.Level },
                { "pvpCredit", r.Int("pvpCredit") },
                { "cupNum", r.Int("cupNum") },
                { "headImg", r.Str("headImg") },
                { "signature", r.Str("signature") },
                { "gender", r.Int("gender") },
                { "city", r.Str("city") },
                { "selectedCharacter", r.SelectedCharacter },
                { "selectedMount", r.SelectedMount },
                { "characters", new List<object>(r.Characters.Values) },
                { "mounts", new List<object>(r.Mounts.Values.Where(info => info != "")) },
            };
        }
    }
}
