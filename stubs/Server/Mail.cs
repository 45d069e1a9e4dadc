// Part of the in-process stand-in of the game's KBEngine server: the mailbox. A login pushes every mail of
// the account with onMailInfoReq({"values": [mail...]}); a mail sent while the account is online arrives with
// onReveiveMailResp(mail). A mail is the dictionary the game's MailSystem reads: id (Int64), state (0 unread,
// 1 read, 2 deleted: the client skips 2), reason (0 system, 1 friend: MailSource), title, text, from_name
// ("name,dbid" for a friend's mail), time and timeout (Unix seconds), attachment ("" or JSON text
// {"<AwardType number>": count}; a mail already read is sent without it, its attachment was taken).
//   reqMailRead(mailid) -> onMailReadReq(mail, error): the client reads a mail when it takes it out of its
//     box (MailManagerBase.ReadMail destroys the bar, MailManager.ReadMailCallBack grants the coins and
//     diamonds of the attachment itself), so a read mail becomes 2 (deleted) and is skipped from then on;
//     the server grants only the award types it grants itself (settings.json serverGrants: energy). Errors:
//     1 no such mail (or already read), 2 expired (it is deleted).
// Friend gifts (reqFriendBless, Friends.cs) arrive as friend mail (reason 1) made from settings.json
// "friendGift".
using System;
using System.Collections.Generic;
using UnityEngine;

namespace StandIn.Server
{
    public sealed class MailRecord
    {
        public long Id;
        public int State;
        public int Reason;
        public string Title = "";
        public string Text = "";
        public string FromName = "";
        public int Time;
        public int Timeout;
        public string Attachment = "";
    }

    public sealed partial class AccountRecord
    {
        public readonly List<MailRecord> Mails = new List<MailRecord>();
    }

    public sealed partial class GameServer
    {
        public const int MailFromSystem = 0;
        public const int MailFromFriend = 1;

        long m_NextMailId = 1;

        /// <summary>Puts a mail in the account's mailbox (valid for the given days); an online client gets onReveiveMailResp.</summary>
        public MailRecord AddMail(AccountRecord to, int reason, string fromName, string title, string text, string attachment, int days)
        {
            int now = (int)UnixTime;
            MailRecord m = new MailRecord
            {
                Id = m_NextMailId++,
                Reason = reason,
                FromName = fromName ?? "",
                Title = title ?? "",
                Text = text ?? "",
                Attachment = attachment ?? "",
                Time = now,
                Timeout = now + Math.Max(1, days) * 86400,
            };
            to.Mails.Add(m);
            if (to.Session != null) to.Session.Call("onReveiveMailResp", MailDict(m));
            return m;
        }

        /// <summary>The mail as the client reads it (the attachment only while it is unread).</summary>
        public static Dictionary<string, object> MailDict(MailRecord m)
        {
            return MailDict(m, m.State == MailUnread);
        }

        static Dictionary<string, object> MailDict(MailRecord m, bool withAttachment)
        {
            return new Dictionary<string, object>
            {
                { "id", m.Id },
                { "state", m.State },
                { "reason", m.Reason },
                { "title", m.Title },
                { "text", m.Text },
                { "from_name", m.FromName },
                { "time", m.Time },
                { "timeout", m.Timeout },
                { "attachment", withAttachment ? m.Attachment : "" },
            };
        }

        public const int MailUnread = 0;
        public const int MailRead = 1;
        public const int MailDeleted = 2;
        public const UInt16 MailErrorNotFound = 1;
        public const UInt16 MailErrorExpired = 2;

        /// <summary>reqMailRead(mailid): the mail is taken out of the box (2); onMailReadReq(mail, error).</summary>
        [Request("reqMailRead")]
        void ReqMailRead(Session s, Args a)
        {
            AccountRecord r = s.Account;
            long id = a.Long(0);
            MailRecord m = r.Mails.Find(x => x.Id == id);
            if (m == null || m.State == MailDeleted)
            {
                Debug.Log("[server] " + r + ": reqMailRead " + id + ": no such mail");
                s.Call("onMailReadReq", new Dictionary<string, object> { { "id", id } }, MailErrorNotFound);
                return;
            }
            if (m.Timeout > 0 && m.Timeout <= UnixTime)
            {
                m.State = MailDeleted;
                Debug.Log("[server] " + r + ": mail " + id + " has expired");
                s.Call("onMailReadReq", MailDict(m, false), MailErrorExpired);
                return;
            }
            bool unread = m.State == MailUnread;
            m.State = MailDeleted;
            if (unread) GrantServerAwards(r, AwardsOf(m.Attachment), "mail " + id);
            s.Call("onMailReadReq", MailDict(m, unread), ErrorCodes.Success);
        }

        /// <summary>Days a new mail stays (settings.json mail.days).</summary>
        int MailDays { get { return IntOf(Section("mail"), "days", 7); } }

        /// <summary>The account's mails as a login sends them; a mail past its timeout is deleted (2) first.</summary>
        List<object> MailList(AccountRecord r)
        {
            uint now = UnixTime;
            List<object> list = new List<object>();
            foreach (MailRecord m in r.Mails)
            {
                if (m.Timeout > 0 && m.Timeout <= now) m.State = MailDeleted;
                list.Add(MailDict(m));
            }
            return list;
        }

        /// <summary>accounts.json "mails": [{"from", "title", "text", "attachment" (object or text), "days", "state"}], system mail.</summary>
        void SeedMails(AccountRecord r, Dictionary<string, object> seed)
        {
            object v;
            if (!seed.TryGetValue("mails", out v) || !(v is List<object>)) return;
            foreach (object o in (List<object>)v)
            {
                Dictionary<string, object> d = o as Dictionary<string, object>;
                if (d == null) continue;
                object attachment;
                string attachmentText = "";
                if (d.TryGetValue("attachment", out attachment) && attachment != null)
                    attachmentText = attachment is string ? (string)attachment : MiniJSON.Json.Serialize(attachment);
                MailRecord m = AddMail(r, MailFromSystem, StrOf(d, "from", ""), StrOf(d, "title", ""), StrOf(d, "text", ""), attachmentText, IntOf(d, "days", 7));
                m.State = IntOf(d, "state", MailUnread);
            }
        }
    }
}
