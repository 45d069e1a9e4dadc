// Part of the in-process stand-in of the game's KBEngine server: the mailbox. A login pushes every mail of
// the account with onMailInfoReq({"values": [mail...]}); a mail sent while the account is online arrives with
// onReveiveMailResp(mail). A mail is the dictionary the game's MailSystem reads: id (Int64), state (0 unread,
// 1 read, 2 deleted: the client skips 2), reason (0 system, 1 friend: MailSource), title, text, from_name
// ("name,dbid" for a friend's mail), time and timeout (Unix seconds), attachment ("" or JSON text
// {"<AwardType number>": count}). Reading, taking attachments and sending are for later (reqMailRead ->
// onMailReadReq(mail, UInt16 error), sendMailAll).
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

        public static Dictionary<string, object> MailDict(MailRecord m)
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
                { "attachment", m.Attachment },
            };
        }

        static List<object> MailList(AccountRecord r)
        {
            List<object> list = new List<object>();
            foreach (MailRecord m in r.Mails) list.Add(MailDict(m));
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
                m.State = IntOf(d, "state", 0);
            }
        }
    }
}
