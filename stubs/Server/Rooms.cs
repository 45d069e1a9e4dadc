// Part of the in-process stand-in of the game's KBEngine server: friend-battle rooms, as far as the features
// here need them. A room is known by its master's dbid (the client's PVPSystem.MasterDBID) and holds the
// dbids of its members, the master first. reqUseEvent("2") opens the caller's room (UseEvent.cs); room chat
// (Chat.cs) goes to the members. Joining, leaving, invites, matches and races (reqAddFriendToTeam,
// reqResFriendInvite, reqLeaveTeam, reqMatch, reqEnterScene...) belong to the room feature, which uses
// JoinRoom/LeaveRoom. An account is in one room at most; logging out leaves it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace StandIn.Server
{
    public sealed class RoomRecord
    {
        public long MasterDbid;
        /// <summary>Members' dbids, the master first.</summary>
        public readonly List<long> Members = new List<long>();
    }

    public sealed partial class GameServer
    {
        readonly Dictionary<long, RoomRecord> m_Rooms = new Dictionary<long, RoomRecord>();

        public RoomRecord FindRoom(long masterDbid)
        {
            RoomRecord room;
            return m_Rooms.TryGetValue(masterDbid, out room) ? room : null;
        }

        /// <summary>The room the account is in (null when none).</summary>
        public RoomRecord RoomOf(AccountRecord r)
        {
            foreach (RoomRecord room in m_Rooms.Values)
                if (room.Members.Contains(r.Dbid)) return room;
            return null;
        }

        /// <summary>The account opens its own room (leaving any other); it is its master and only member.</summary>
        public RoomRecord OpenRoom(AccountRecord master)
        {
            RoomRecord current = RoomOf(master);
            if (current != null && current.MasterDbid == master.Dbid) return current;
            LeaveRoom(master);
            RoomRecord room = new RoomRecord { MasterDbid = master.Dbid };
            room.Members.Add(master.Dbid);
            m_Rooms[master.Dbid] = room;
            Debug.Log("[server] " + master + " opens a friend-battle room");
            return room;
        }

        /// <summary>The account joins the room of that master (leaving any other); false when there is no such room.</summary>
        public bool JoinRoom(AccountRecord r, long masterDbid)
        {
            RoomRecord room = FindRoom(masterDbid);
            if (room == null) return false;
            if (room.Members.Contains(r.Dbid)) return true;
            LeaveRoom(r);
            room.Members.Add(r.Dbid);
            return true;
        }

        /// <summary>The account leaves its room; a room its master leaves is closed.</summary>
        public void LeaveRoom(AccountRecord r)
        {
            RoomRecord room = RoomOf(r);
            if (room == null) return;
            room.Members.Remove(r.Dbid);
            if (room.MasterDbid == r.Dbid || room.Members.Count == 0) m_Rooms.Remove(room.MasterDbid);
        }
    }
}
