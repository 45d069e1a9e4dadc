// Part of the in-process stand-in of the game's KBEngine server: promotions (活动). A login pushes the
// account's activities with onActivityInfoReq({"values": [activity...]}); an activity is the dictionary the
// game's PrmDataSystem reads: id (Int64), type, state (0 = running) and userData (JSON text). None is seeded
// yet: the activity feature (addActivitys, reqUpdateActivityData -> onUpdateActivityData/onActivitysInfo)
// is for later.
using System;
using System.Collections.Generic;

namespace StandIn.Server
{
    public sealed partial class AccountRecord
    {
        /// <summary>The account's activities as sent (id, type, state, userData...).</summary>
        public readonly List<Dictionary<string, object>> Activities = new List<Dictionary<string, object>>();
    }

    public sealed partial class GameServer
    {
        static List<object> ActivityList(AccountRecord r)
        {
            List<object> list = new List<object>();
            foreach (Dictionary<string, object> a in r.Activities) list.Add(new Dictionary<string, object>(a));
            return list;
        }
    }
}
