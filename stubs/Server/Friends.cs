// Part of the in-process stand-in of the game's KBEngine server: friendships. A login pushes the account's
// friends with onFriendListResp({"values": [friend...]}, 0); a friend is the dictionary the game's
// FriendSystem reads: name (nickname), dbid (Int64), level, state (0 offline, 1 online, 2 in a race) and
// giftTime (Unix seconds of the last gift, 0 = never). Friendships are mutual. Applying, accepting,
// deleting, notes, search and status pushes are for later (reqFriendAdd, reqFriendAccept...).
using System;
using System.Collections.Generic;

namespace StandIn.Server
{
    public sealed class FriendLink
    {
        public long Dbid;
        public int GiftTime;
    }

    public sealed partial class AccountRecord
    {
        public readonly List<FriendLink> Friends = new List<FriendLink>();

        public FriendLink FriendLinkTo(long dbid)
        {
            foreach (FriendLink f in Friends)
                if (f.Dbid == dbid) return f;
            return null;
        }
    }

    public sealed partial class GameServer
    {
        /// <summary>0 offline, 1 online (2, in a race, is for the room feature).</summary>
        public static int FriendState(AccountRecord friend)
        {
            return friend.Online ? 1 : 0;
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

        /// <summary>accounts.json "friends": ["<account name>", ...].</summary>
        void SeedFriends(AccountRecord r, Dictionary<string, object> seed)
        {
            object v;
            if (!seed.TryGetValue("friends", out v) || !(v is List<object>)) return;
            foreach (object o in (List<object>)v)
            {
                AccountRecord other = Find(o as string);
                if (other == null) UnityEngine.Debug.LogWarning("[server] accounts.json: " + r.AccountName + " names an unknown friend " + o);
                else MakeFriends(r, other);
            }
        }
    }
}
