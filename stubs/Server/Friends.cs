// Part of the in-process stand-in of the game's KBEngine server: friendships. A login pushes the account's
// friends with onFriendListResp({"values": [friend...]}, 0); a friend is the dictionary the game's
// FriendSystem reads: name (nickname), dbid (Int64), level, state (0 offline, 1 online, 2 in a race) and
// giftTime (Unix seconds of this account's last gift to that friend, 0 = never). Friendships are mutual.
//   reqFriendAdd(dbid): an application kept by the other account until it answers; delivered at once with
//     onFriendRecvBeAddResp({"values": [{name, dbid, level}]}) when it is online, else with all its pending
//     applications at its next login. A refusal (no such account, oneself, already friends, a full list)
//     answers the applicant onFriendListAddResp({"values": []}, error). Applying to an account that has
//     already applied to you makes you friends at once.
//   reqFriendAccept(dbid): both become friends: the accepter gets onFriendAcceptResp(dbid, 0) and
//     onFriendListAddResp({"values": [applicant]}, 0), the applicant (online) onFriendListAddResp({"values":
//     [accepter]}, 0). Without a pending application: onFriendAcceptResp(dbid, error).
//   reqFriendReject(dbid): the application is dropped (the client has no answer for it).
//   reqFriendDel(dbid): both lose each other: onFriendDelResp(dbid, error) and onFriendListRemoveResp(dbid) to
//     the deleter, onFriendListRemoveResp(deleter's dbid) to the other side when it is online.
//   reqFriendBless(dbid): today's gift, once a day per friend (the link's giftTime): a friend mail (reason 1,
//     from_name "name,dbid") made from settings.json "friendGift"; it counts for the give-gift activity.
//   reqFriendSendNote(dbid, text): a message to a friend: onFriendSendNoteResp(error) to the sender; the
//     friend gets onFriendRecvNoteResp({dbid, name, text, time}) at once when online, else the note waits for
//     its next login or its reqFriendReadNote(dbid) (0 = from everyone).
//   onFriendStatus(dbid, state) reaches the online friends of an account when it logs in or out.
// Hook for tests and the host: FriendRequestFrom(from, to) makes an account apply as reqFriendAdd does.
// Error codes: FriendError* below.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace StandIn.Server
{
    public sealed class FriendLink
    {
        public long Dbid;
        public int GiftTime;
    }

    public sealed class FriendNote
    {
        public long FromDbid;
        public string Text = "";
        public int Time;
    }

    public sealed partial class AccountRecord
    {
        public readonly List<FriendLink> Friends = new List<FriendLink>();
        /// <summary>dbids of the accounts that applied to be this account's friends and got no answer yet, oldest first.</summary>
        public readonly List<long> FriendApplications = new List<long>();
        /// <summary>Notes from friends not delivered yet.</summary>
        public readonly List<FriendNote> Notes = new List<FriendNote>();

        public FriendLink FriendLinkTo(long dbid)
        {
            foreach (FriendLink f in Friends)
                if (f.Dbid == dbid) return f;
            return null;
        }
    }

    public sealed partial class GameServer
    {
        /// <summary>0 offline, 1 online, 2 in a race (Race.cs).</summary>
        public static int FriendState(AccountRecord friend)
        {
            return friend.Online ? (friend.InRace ? 2 : 1) : 0;
        }

        public static Dictionary<string, object> FriendDict(AccountRecord friend, FriendLink link)
        {
            return new Dictionary<string, object>
            {
                { "name", friend.Name },
                { "dbid", friend.Dbid },
                { "level", friend.Level },
                { "state", FriendState(friend) },
                { "giftTime", link == null ? 0 : link.GiftTime },
            };
        }

        List<object> FriendList(AccountRecord r)
        {
            List<object> list = new List<object>();
            foreach (FriendLink link in r.Friends)
            {
                AccountRecord friend = FindByDbid(link.Dbid);
                if (friend != null) list.Add(FriendDict(friend, link));
            }
            return list;
        }

        /// <summary>Makes two accounts friends of each other (nothing when they already are).</summary>
        public void MakeFriends(AccountRecord a, AccountRecord b)
        {
            if (a == b) return;
            if (a.FriendLinkTo(b.Dbid) == null) a.Friends.Add(new FriendLink { Dbid = b.Dbid });
            if (b.FriendLinkTo(a.Dbid) == null) b.Friends.Add(new FriendLink { Dbid = a.Dbid });
        }

        public const int FriendErrorNone = 0;
        public const int FriendErrorNoAccount = 1;
        public const int FriendErrorAlreadyFriends = 2;
        public const int FriendErrorSelf = 3;
        public const int FriendErrorNotFriends = 4;
        public const int FriendErrorNoApplication = 5;
        public const int FriendErrorListFull = 6;
        public const int FriendErrorEmptyNote = 7;

        /// <summary>Friends an account may have (settings.json friends.max).</summary>
        int MaxFriends { get { return IntOf(Section("friends"), "max", 50); } }

        static Dictionary<string, object> ApplicantDict(AccountRecord a)
        {
            return new Dictionary<string, object> { { "name", a.Name }, { "dbid", a.Dbid }, { "level", a.Level } };
        }

        /// <summary>Makes two accounts friends and tells both clients (the list addition).</summary>
        void BefriendAndTell(AccountRecord a, AccountRecord b)
        {
            MakeFriends(a, b);
            a.FriendApplications.Remove(b.Dbid);
            b.FriendApplications.Remove(a.Dbid);
            if (a.Session != null) a.Session.Call("onFriendListAddResp", Session.Values(new List<object> { FriendDict(b, a.FriendLinkTo(b.Dbid)) }), FriendErrorNone);
            if (b.Session != null) b.Session.Call("onFriendListAddResp", Session.Values(new List<object> { FriendDict(a, b.FriendLinkTo(a.Dbid)) }), FriendErrorNone);
            Debug.Log("[server] " + a + " and " + b + " are friends");
        }

        [Request("reqFriendAdd")]
        void ReqFriendAdd(Session s, Args a)
        {
            int error = ApplyForFriend(s.Account, FindByDbid(a.Long(0)));
            if (error != FriendErrorNone)
            {
                Debug.Log("[server] " + s.Account + ": reqFriendAdd " + a.Long(0) + " refused (" + error + ")");
                s.Call("onFriendListAddResp", Session.Values(new List<object>()), error);
            }
        }

        /// <summary>r applies to be other's friend (reqFriendAdd's rule): FriendErrorNone, or why not.</summary>
        int ApplyForFriend(AccountRecord r, AccountRecord other)
        {
            if (other == null) return FriendErrorNoAccount;
            if (other == r) return FriendErrorSelf;
            if (r.FriendLinkTo(other.Dbid) != null) return FriendErrorAlreadyFriends;
            if (r.Friends.Count >= MaxFriends || other.Friends.Count >= MaxFriends) return FriendErrorListFull;
            if (r.FriendApplications.Contains(other.Dbid))
            {
                // Each applied to the other: that is a yes from both.
                BefriendAndTell(r, other);
                return FriendErrorNone;
            }
            if (!other.FriendApplications.Contains(r.Dbid)) other.FriendApplications.Add(r.Dbid);
            Debug.Log("[server] " + r + " applies to be a friend of " + other + (other.Session != null ? "" : " (kept until its next login)"));
            if (other.Session != null) other.Session.Call("onFriendRecvBeAddResp", Session.Values(new List<object> { ApplicantDict(r) }));
            return FriendErrorNone;
        }

        /// <summary>Hook for tests and the host: one account (with a client or not) applies to be another's friend, as
        /// reqFriendAdd does. False when an account is unknown or the application is refused (see the log).</summary>
        public static bool FriendRequestFrom(string fromAccount, string toAccount)
        {
            GameServer server = Current;
            AccountRecord from = server.Find(fromAccount), to = server.Find(toAccount);
            if (from == null || to == null) return false;
            int error = server.ApplyForFriend(from, to);
            if (error != FriendErrorNone) Debug.Log("[server] " + from + " cannot apply to " + to + " (" + error + ")");
            return error == FriendErrorNone;
        }

        [Request("reqFriendAccept")]
        void ReqFriendAccept(Session s, Args a)
        {
            AccountRecord r = s.Account;
            long dbid = a.Long(0);
            AccountRecord other = FindByDbid(dbid);
            int error = FriendErrorNone;
            if (other == null) error = FriendErrorNoAccount;
            else if (r.FriendLinkTo(dbid) != null) error = FriendErrorAlreadyFriends;
            else if (!r.FriendApplications.Contains(dbid)) error = FriendErrorNoApplication;
            else if (r.Friends.Count >= MaxFriends || other.Friends.Count >= MaxFriends) error = FriendErrorListFull;
            if (error != FriendErrorNone)
            {
                r.FriendApplications.Remove(dbid);
                Debug.Log("[server] " + r + ": reqFriendAccept " + dbid + " refused (" + error + ")");
                s.Call("onFriendAcceptResp", dbid, error);
                return;
            }
            s.Call("onFriendAcceptResp", dbid, FriendErrorNone);
            BefriendAndTell(r, other);
        }

        [Request("reqFriendReject")]
        void ReqFriendReject(Session s, Args a)
        {
            long dbid = a.Long(0);
            if (s.Account.FriendApplications.Remove(dbid)) Debug.Log("[server] " + s.Account + " rejects the application of " + dbid);
            else Debug.Log("[server] " + s.Account + ": reqFriendReject " + dbid + ": no such application");
        }

        [Request("reqFriendDel")]
        void ReqFriendDel(Session s, Args a)
        {
            AccountRecord r = s.Account;
            long dbid = a.Long(0);
            FriendLink link = r.FriendLinkTo(dbid);
            if (link == null)
            {
                s.Call("onFriendDelResp", dbid, FriendErrorNotFriends);
                return;
            }
            r.Friends.Remove(link);
            AccountRecord other = FindByDbid(dbid);
            if (other != null)
            {
                FriendLink back = other.FriendLinkTo(r.Dbid);
                if (back != null) other.Friends.Remove(back);
                if (other.Session != null) other.Session.Call("onFriendListRemoveResp", r.Dbid);
            }
            Debug.Log("[server] " + r + " is no longer a friend of " + dbid);
            s.Call("onFriendDelResp", dbid, FriendErrorNone);
            s.Call("onFriendListRemoveResp", dbid);
        }

        [Request("reqFriendBless")]
        void ReqFriendBless(Session s, Args a)
        {
            AccountRecord r = s.Account;
            long dbid = a.Long(0);
            FriendLink link = r.FriendLinkTo(dbid);
            AccountRecord friend = FindByDbid(dbid);
            if (link == null || friend == null)
            {
                Debug.Log("[server] " + r + ": reqFriendBless " + dbid + ": not a friend");
                return;
            }
            if (DayOfUnix(link.GiftTime) == Today)
            {
                Debug.Log("[server] " + r + ": reqFriendBless " + dbid + ": already sent a gift today");
                return;
            }
            SendFriendGift(r, link, friend);
            Debug.Log("[server] " + r + " sends today's gift to " + friend);
            CountActivityProgress(s, ActivityGiveGift, 1);
        }

        /// <summary>Today's gift of an account to its friend (the link from the giver): the friend mail of settings.json "friendGift".</summary>
        void SendFriendGift(AccountRecord from, FriendLink link, AccountRecord to)
        {
            link.GiftTime = (int)UnixTime;
            Dictionary<string, object> gift = Section("friendGift");
            object attachment;
            string attachmentText = gift.TryGetValue("attachment", out attachment) && attachment != null
                ? (attachment is string ? (string)attachment : MiniJSON.Json.Serialize(attachment)) : "";
            AddMail(to, MailFromFriend, from.Name + "," + from.Dbid,
                StrOf(gift, "title", "").Replace("{name}", from.Name), StrOf(gift, "text", "").Replace("{name}", from.Name),
                attachmentText, IntOf(gift, "days", MailDays));
        }

        [Request("reqFriendSendNote")]
        void ReqFriendSendNote(Session s, Args a)
        {
            AccountRecord r = s.Account;
            long dbid = a.Long(0);
            string text = a.Str(1);
            AccountRecord friend = FindByDbid(dbid);
            int error = FriendErrorNone;
            if (friend == null) error = FriendErrorNoAccount;
            else if (r.FriendLinkTo(dbid) == null) error = FriendErrorNotFriends;
            else if (text.Trim() == "") error = FriendErrorEmptyNote;
            if (error == FriendErrorNone)
            {
                FriendNote note = new FriendNote { FromDbid = r.Dbid, Text = text, Time = (int)UnixTime };
                if (friend.Session != null) friend.Session.Call("onFriendRecvNoteResp", NoteDict(note));
                else friend.Notes.Add(note);
            }
            s.Call("onFriendSendNoteResp", error);
        }

        [Request("reqFriendReadNote")]
        void ReqFriendReadNote(Session s, Args a)
        {
            DeliverNotes(s, a.Long(0));
        }

        /// <summary>Sends the waiting notes from that account (0: from every account), oldest first, and forgets them.</summary>
        void DeliverNotes(Session s, long fromDbid)
        {
            List<FriendNote> notes = s.Account.Notes.FindAll(n => fromDbid == 0 || n.FromDbid == fromDbid);
            foreach (FriendNote n in notes)
            {
                s.Account.Notes.Remove(n);
                s.Call("onFriendRecvNoteResp", NoteDict(n));
            }
        }

        Dictionary<string, object> NoteDict(FriendNote n)
        {
            AccountRecord from = FindByDbid(n.FromDbid);
            return new Dictionary<string, object>
            {
                { "dbid", n.FromDbid },
                { "name", from == null ? "" : from.Name },
                { "text", n.Text },
                { "time", n.Time },
            };
        }

        /// <summary>At login: the waiting applications and notes, and the friends learn that the account is online.</summary>
        void FriendsAfterLogin(Session s)
        {
            AccountRecord r = s.Account;
            List<object> applications = new List<object>();
            foreach (long dbid in r.FriendApplications)
            {
                AccountRecord applicant = FindByDbid(dbid);
                if (applicant != null) applications.Add(ApplicantDict(applicant));
            }
            if (applications.Count > 0) s.Call("onFriendRecvBeAddResp", Session.Values(applications));
            DeliverNotes(s, 0);
            TellFriendsStatus(r);
        }

        /// <summary>Each online friend of the account gets onFriendStatus(its dbid, its state).</summary>
        void TellFriendsStatus(AccountRecord r)
        {
            int state = FriendState(r);
            foreach (FriendLink link in r.Friends)
            {
                AccountRecord friend = FindByDbid(link.Dbid);
                if (friend != null && friend.Session != null) friend.Session.Call("onFriendStatus", r.Dbid, state);
            }
        }

        /// <summary>accounts.json "friends": ["<account name>", ...], "applications": [accounts that applied to it], "giftsFrom":
        /// [friends whose gift of today waits in its mailbox], "notes": [{"from": account, "text"}] waiting for it.</summary>
        void SeedFriends(AccountRecord r, Dictionary<string, object> seed)
        {
            foreach (object o in ListOf(seed, "friends"))
            {
                AccountRecord other = Find(o as string);
                if (other == null) Debug.LogWarning("[server] accounts.json: " + r.AccountName + " names an unknown friend " + o);
                else MakeFriends(r, other);
            }
            foreach (object o in ListOf(seed, "applications"))
            {
                AccountRecord other = Find(o as string);
                if (other == null || other == r) Debug.LogWarning("[server] accounts.json: " + r.AccountName + " names an unknown applicant " + o);
                else if (r.FriendLinkTo(other.Dbid) == null && !r.FriendApplications.Contains(other.Dbid)) r.FriendApplications.Add(other.Dbid);
            }
            foreach (object o in ListOf(seed, "giftsFrom"))
            {
                AccountRecord from = Find(o as string);
                FriendLink link = from == null ? null : from.FriendLinkTo(r.Dbid);
                if (link == null) Debug.LogWarning("[server] accounts.json: " + r.AccountName + " has a gift from " + o + ", not a friend");
                else SendFriendGift(from, link, r);
            }
            foreach (object o in ListOf(seed, "notes"))
            {
                Dictionary<string, object> d = o as Dictionary<string, object>;
                AccountRecord from = d == null ? null : Find(StrOf(d, "from", null));
                if (from == null) Debug.LogWarning("[server] accounts.json: " + r.AccountName + " has a note from an unknown account");
                else r.Notes.Add(new FriendNote { FromDbid = from.Dbid, Text = StrOf(d, "text", ""), Time = (int)UnixTime });
            }
        }
    }
}
