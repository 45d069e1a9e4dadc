// Part of the in-process stand-in of the game's KBEngine server: chat. reqSendMessage(channel, dbid,
// message) with the channels of the game's ChatType: 0 world (to every online account, the sender too: the
// client adds its own world and room messages only when they come back), 1 room (dbid is the room master's;
// to the members of that room, when the sender is one of them: Rooms.cs), 2 system (the rolling notice: only
// an account with permission > 0 may send it, to every online account). Each receiver gets onShowText(
// channel, sender, message), sender being "name,dbid" as KBEPlayer.onShowText splits it. The game has no
// private channel: a message to one friend is a note (reqFriendSendNote, Friends.cs). Announce() is the hook
// for a system notice from the host or a test.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace StandIn.Server
{
    public sealed partial class GameServer
    {
        public const int ChatWorld = 0;
        public const int ChatRoom = 1;
        public const int ChatSystem = 2;

        [Request("reqSendMessage")]
        void ReqSendMessage(Session s, Args a)
        {
            AccountRecord r = s.Account;
            int channel = a.Int(0);
            long dbid = a.Long(1);
            string message = a.Str(2);
            if (message.Trim() == "")
            {
                Debug.Log("[server] " + r + ": an empty chat message is dropped");
                return;
            }
            string sender = r.Name + "," + r.Dbid;
            switch (channel)
            {
                case ChatWorld:
                    foreach (AccountRecord to in OnlineAccounts()) to.Session.Call("onShowText", ChatWorld, sender, message);
                    break;
                case ChatRoom:
                    RoomRecord room = FindRoom(dbid);
                    if (room == null || !room.Members.Contains(r.Dbid))
                    {
                        Debug.Log("[server] " + r + ": room message to the room of " + dbid + ", which it is not in: dropped");
                        return;
                    }
                    foreach (long member in room.Members)
                    {
                        AccountRecord to = FindByDbid(member);
                        if (to != null && to.Session != null) to.Session.Call("onShowText", ChatRoom, sender, message);
                    }
                    break;
                case ChatSystem:
                    if (r.Int("permission") <= 0)
                    {
                        Debug.LogWarning("[server] " + r + ": a system notice needs permission: refused");
                        return;
                    }
                    AnnounceToAll(sender, message);
                    break;
                default:
                    Debug.LogWarning("[server] " + r + ": reqSendMessage on unknown channel " + channel + ": dropped");
                    break;
            }
        }

        void AnnounceToAll(string sender, string message)
        {
            foreach (AccountRecord to in OnlineAccounts()) to.Session.Call("onShowText", ChatSystem, sender, message);
        }

        /// <summary>A system notice (the rolling message) to every online account.</summary>
        public static void Announce(string message)
        {
            Current.AnnounceToAll("", message ?? "");
        }
    }
}
