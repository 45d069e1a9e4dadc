// Part of the in-process stand-in of the game's KBEngine server: the friend rooms' requests (好友战) and the
// invitations, on the room model of Rooms.cs:
//   reqEnterScene(1, gameID): a member of a friend room that is gathering (or matching: then also 8) gets its
//     roster, onUpdateRoomPlayer(1, master, [players]) (RoomPlayerManager.ReqEnterRoom sends it for the owner);
//     anyone else enters the queue of that arena game (Matching.cs). reqEnterScene(0, -1) (back to the
//     lobby: UIScene starts, RoomControl.ExitRoom, a kick) leaves whatever room the account is in.
//   reqAddFriendToTeam(dbid): invites an online friend into the caller's friend room (opened for it when it
//     has none: the friend panel invites before it enters the room). The friend gets onFriendInvite({name,
//     dbid, onlyID}, 0) with the inviter's name and dbid; a friend driven by nobody answers by itself after
//     a while when accounts.json gives it a "room" rule. A refusal (not a friend, offline, racing, the room
//     full or matching) is only logged: the client has no answer for it.
//   reqResFriendInvite(2 accept | 3 refuse, inviter's dbid): accepting joins that room: the newcomer gets
//     onUpdateRoomPlayer(7, master, [everyone]), the others onUpdateRoomPlayer(2, master, [newcomer]).
//   reqSubFriendToTeam(dbid): the master puts a member out: it gets onUpdateRoomPlayer(10, master, []), the
//     others onUpdateRoomPlayer(3, master, [it]).
//   reqLeaveTeam(dbid): the caller leaves: the others get 3 with it; a master leaving disbands the room
//     (onUpdateRoomPlayer(4, master, []) to the rest). A master whose connection drops passes the room on
//     (3, then 5 with the new master) when a member with a client is left.
// Hooks for tests and the host: InviteFrom(from, to) makes an account (a seeded online one) invite a player;
// PutOutFrom(master, member) and LeaveRoomFrom(account) do what reqSubFriendToTeam and reqLeaveTeam do for it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace StandIn.Server
{
    public sealed partial class GameServer
    {
        public const int InviteAccept = 2;
        public const int InviteRefuse = 3;

        [Request("reqEnterScene")]
        void ReqEnterScene(Session s, Args a)
        {
            AccountRecord r = s.Account;
            int scene = a.Int(0);
            int type = a.Has(1) ? a.Int(1) : -1;
            if (scene == 0)
            {
                if (r.Room != null) LeaveRoomCore(r, LeaveWay.Deliberate);
                return;
            }
            if (scene != 1)
            {
                Debug.LogWarning("[server] " + r + ": reqEnterScene(" + scene + ", " + type + "): no such scene");
                return;
            }
            RoomRecord room = r.Room;
            if (room != null && room.Kind == RoomKind.Friend && (room.State == RoomState.Lobby || room.State == RoomState.Matching))
            {
                Debug.Log("[server] " + r + " enters " + room);
                s.Call("onUpdateRoomPlayer", RoomRoster, room.MasterDbid, Session.Values(Roster(room)));
                if (room.State == RoomState.Matching) s.Call("onUpdateRoomPlayer", RoomMatching, room.MasterDbid, Session.Values(new List<object>()));
                return;
            }
            ArenaEnter(s, type);
        }

        [Request("reqAddFriendToTeam")]
        void ReqAddFriendToTeam(Session s, Args a)
        {
            AccountRecord friend = FindByDbid(a.Long(0));
            string why = InviteToRoom(s.Account, friend);
            if (why != null) Debug.Log("[server] " + s.Account + ": reqAddFriendToTeam " + a.Long(0) + " refused: " + why);
        }

        [Request("reqResFriendInvite")]
        void ReqResFriendInvite(Session s, Args a)
        {
            AnswerInvite(s.Account, a.Long(1), a.Int(0));
        }

        [Request("reqSubFriendToTeam")]
        void ReqSubFriendToTeam(Session s, Args a)
        {
            string why = PutOut(s.Account, FindByDbid(a.Long(0)));
            if (why != null) Debug.Log("[server] " + s.Account + ": reqSubFriendToTeam " + a.Long(0) + " refused: " + why);
        }

        /// <summary>The master of a friend room puts a member out: null, or why not.</summary>
        string PutOut(AccountRecord r, AccountRecord member)
        {
            RoomRecord room = r.Room;
            if (room == null || room.Kind != RoomKind.Friend || room.MasterDbid != r.Dbid) return "not the master of a friend room";
            if (room.State != RoomState.Lobby && room.State != RoomState.Matching) return "the room is " + room.State;
            if (member == null || member == r || member.Room != room) return "not another member of the room";
            LeaveRoomCore(member, LeaveWay.Kicked);
            return null;
        }

        [Request("reqLeaveTeam")]
        void ReqLeaveTeam(Session s, Args a)
        {
            AccountRecord r = s.Account;
            if (r.Room == null)
            {
                Debug.Log("[server] " + r + ": reqLeaveTeam " + a.Long(0) + ": in no room");
                return;
            }
            if (a.Long(0) != r.Room.MasterDbid)
                Debug.Log("[server] " + r + ": reqLeaveTeam names " + a.Long(0) + ", its room's master is " + r.Room.MasterDbid);
            LeaveRoomCore(r, LeaveWay.Deliberate);
        }

        // ---- invitations ---------------------------------------------------------------------------------

        /// <summary>The inviter asks the friend into its friend room (opened when it has none); null, or why not. The game invites
        /// friends only (its friend panel); the hook may invite anyone.</summary>
        string InviteToRoom(AccountRecord inviter, AccountRecord friend, bool friendsOnly = true)
        {
            if (friend == null) return "no such account";
            if (friend == inviter) return "oneself";
            if (friendsOnly && inviter.FriendLinkTo(friend.Dbid) == null) return "not a friend";
            if (!friend.Online) return "offline";
            if (friend.InRace) return "in a race";
            RoomRecord room = inviter.Room;
            if (room == null) room = OpenRoom(inviter);
            if (room.Kind != RoomKind.Friend || room.State != RoomState.Lobby) return "its " + room + " is not gathering";
            if (room.Members.Contains(friend.Dbid)) return "already in the room";
            if (room.Members.Count >= RoomSize(room)) return "the room is full";

            double keep = NumOf(RoomSection("invites"), "keepSeconds", 60);
            RoomInvite invite = new RoomInvite { Id = m_NextInviteId++, InviterDbid = inviter.Dbid, RoomId = room.Id, Expires = RoomNow + keep };
            friend.RoomInvites.RemoveAll(i => i.InviterDbid == inviter.Dbid);
            friend.RoomInvites.Add(invite);
            Debug.Log("[server] " + inviter + " invites " + friend + " into " + room);
            if (friend.Session != null)
            {
                friend.Session.Call("onFriendInvite", new Dictionary<string, object>
                {
                    { "name", inviter.Name },
                    { "dbid", inviter.Dbid },
                    { "onlyID", invite.Id },
                }, 0);
            }
            else if (friend.RoomRule != null && (friend.RoomRule.Answer == "accept" || friend.RoomRule.Answer == "refuse"))
            {
                int answer = friend.RoomRule.Answer == "accept" ? InviteAccept : InviteRefuse;
                After(friend.RoomRule.AnswerSeconds, () => AnswerInvite(friend, inviter.Dbid, answer));
            }
            return null;
        }

        /// <summary>reqResFriendInvite: the account answers the invitation of that inviter.</summary>
        void AnswerInvite(AccountRecord r, long inviterDbid, int answer)
        {
            double now = RoomNow;
            r.RoomInvites.RemoveAll(i => i.Expires < now);
            RoomInvite invite = r.RoomInvites.Find(i => i.InviterDbid == inviterDbid);
            if (invite == null)
            {
                Debug.Log("[server] " + r + " answers an invitation of " + inviterDbid + " it does not have (or that expired)");
                return;
            }
            r.RoomInvites.Remove(invite);
            if (answer != InviteAccept)
            {
                Debug.Log("[server] " + r + " refuses the invitation of " + inviterDbid);
                return;
            }
            RoomRecord room = m_Rooms.Find(x => x.Id == invite.RoomId);
            string why = null;
            if (room == null) why = "the room is gone";
            else if (room.State != RoomState.Lobby) why = "the room is " + room.State;
            else if (room.Members.Count >= RoomSize(room) && !room.Members.Contains(r.Dbid)) why = "the room is full";
            else if (r.InRace) why = "it is racing";
            if (why != null)
            {
                Debug.Log("[server] " + r + " accepts the invitation of " + inviterDbid + ", too late: " + why);
                return;
            }
            JoinFriendRoom(r, room);
        }

        /// <summary>The account joins a gathering friend room (leaving its own); everyone's roster follows.</summary>
        void JoinFriendRoom(AccountRecord r, RoomRecord room)
        {
            if (r.Room == room) return;
            if (r.Room != null) LeaveRoomCore(r, LeaveWay.Deliberate);
            AddMember(room, r);
            r.RoomInvites.RemoveAll(i => i.RoomId == room.Id);
            Debug.Log("[server] " + r + " joins " + room);
            TellRoom(room, RoomAdded, room.MasterDbid, new List<object> { PlayerDict(r) }, r);
            if (r.Session != null) r.Session.Call("onUpdateRoomPlayer", RoomJoined, room.MasterDbid, Session.Values(Roster(room)));
            ScheduleDrivenMaster(room);
        }

        /// <summary>A master driven by nobody starts matching a while after someone joined (accounts.json "room" startsMatchAfterSeconds).</summary>
        void ScheduleDrivenMaster(RoomRecord room)
        {
            if (room.Kind != RoomKind.Friend || room.State != RoomState.Lobby || room.Members.Count < 2) return;
            AccountRecord master = FindByDbid(room.MasterDbid);
            if (master == null || master.Session != null || master.RoomRule == null || master.RoomRule.StartsMatchAfterSeconds < 0) return;
            AfterIfUnchanged(room, master.RoomRule.StartsMatchAfterSeconds, () =>
            {
                if (room.State == RoomState.Lobby && room.Members.Count >= 2 && ClientsOf(room).Count > 0) StartMatching(room, master);
            });
        }

        // ---- hooks for tests and the host ----------------------------------------------------------------

        /// <summary>Makes an account (a seeded online one, or any other) invite a logged-in player, friend or not, into its
        /// friend room, opened for it when it has none, as reqAddFriendToTeam does: the player gets onFriendInvite. False when the
        /// accounts are unknown, the inviter is offline, the player is not logged in, or the invitation is refused (see the log).</summary>
        public static bool InviteFrom(string fromAccount, string toAccount)
        {
            GameServer server = Current;
            AccountRecord from = server.Find(fromAccount), to = server.Find(toAccount);
            if (from == null || to == null || to.Session == null) return false;
            if (!from.Online)
            {
                Debug.Log("[server] " + from + " is offline: it invites nobody");
                return false;
            }
            string why = server.InviteToRoom(from, to, false);
            if (why != null) Debug.Log("[server] " + from + " cannot invite " + to + ": " + why);
            return why == null;
        }

        /// <summary>The master of a friend room (an account no client drives) puts a member out, as reqSubFriendToTeam does.
        /// False when an account is unknown or it cannot (see the log).</summary>
        public static bool PutOutFrom(string masterAccount, string memberAccount)
        {
            GameServer server = Current;
            AccountRecord master = server.Find(masterAccount), member = server.Find(memberAccount);
            if (master == null || member == null) return false;
            string why = server.PutOut(master, member);
            if (why != null) Debug.Log("[server] " + master + " cannot put " + member + " out: " + why);
            return why == null;
        }

        /// <summary>An account leaves its room as reqLeaveTeam does (a master leaving disbands its friend room). False when
        /// it is unknown or in no room.</summary>
        public static bool LeaveRoomFrom(string account)
        {
            AccountRecord r = Current.Find(account);
            if (r == null || r.Room == null) return false;
            Current.LeaveRoomCore(r, LeaveWay.Deliberate);
            return true;
        }
    }
}
