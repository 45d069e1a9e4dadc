/*
 * Turns server mail dictionaries into MailData and keeps them in separate system and friend lists.
 * onReveiveMailResp handles one new mail and raises ReceiveMail, while onMailInfoReq appends a
 * batch without raising events. onMailReadReq forwards a read result by mail ID. Timestamps are
 * seconds counted from the Unix epoch in local time, and attachments are a JSON object mapping
 * award type to count.
 */
using System;
using System.Collections.Generic;

public class MailSystem
{
    public static List<MailData> sysMailList = new List<MailData>();
    public static List<MailData> frdMailList = new List<MailData>();

    /// <summary>
    /// Unix epoch converted to local time; a "time" value of 86400 becomes one day after it.
    /// </summary>
    private static DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));

    public delegate void OnReceiveMailEvent(MailData mailData);
    public static event OnReceiveMailEvent ReceiveMail;
    /// <summary>
    /// Raises ReceiveMail only when there are subscribers, since invoking an event with none
    /// throws.
    /// </summary>
    public static void TriggerOnReceiveMail(MailData mailData)
    {
        if (ReceiveMail != null)
        {
            ReceiveMail(mailData);
        }
    }

    public delegate void OnMailReadReqEvent(long mailID, int errorcode);
    public static event OnMailReadReqEvent MailReadReq;
    public static void TriggerOnMailReadReq(long mailID, int errorcode)
    {
        if (MailReadReq != null)
        {
            MailReadReq(mailID, errorcode);
        }
    }

    public static void Init()
    {
        sysMailList.Clear();
        frdMailList.Clear();
    }

    public static void onReveiveMailResp(Dictionary<string, object> mailObj)
    {
        MailData mailData = new MailData();
        string attachmentStr = string.Empty;
        // The reason field chooses the list. A source other than sys or frd is parsed but stored
        // in neither list, and the event below still fires for it.
        mailData.mailSource = (MailSource)Convert.ToInt32(mailObj["reason"]);
        mailData.mailID = Convert.ToInt64(mailObj["id"]);
        mailData.title = StringToUniCode.FromUnicodeString(mailObj["title"] as string);
        mailData.content = StringToUniCode.FromUnicodeString(mailObj["text"] as string);

        int timeStamp = Convert.ToInt32(mailObj["time"]);
        mailData.startTime = dtStart.AddSeconds(timeStamp);
        timeStamp = Convert.ToInt32(mailObj["timeout"]);
        mailData.endTime = dtStart.AddSeconds(timeStamp);

        attachmentStr = mailObj["attachment"].ToString();
        // Keys are award type numbers as text: {"3":100} adds one award of type 3 with count 100.
        if (attachmentStr != string.Empty)
        {
            Dictionary<string, object> pairs = Util_zh.JsonToDic(attachmentStr);
            foreach (string key in pairs.Keys)
            {
                Award award = new Award();
                award.awardType = (AwardType)(int.Parse(key));
                award.awardNum = Convert.ToInt32(pairs[key]);
                mailData.awardList.Add(award);
            }
        }

        if (mailData.mailSource == MailSource.sys)
        {
            mailData.senderName = StringToUniCode.FromUnicodeString(mailObj["from_name"] as string);
            sysMailList.Add(mailData);
        }
        else if (mailData.mailSource == MailSource.frd)
        {
            // Friend sender text has the form "name,dbid": the part before the comma becomes the
            // display name and the part after it is parsed as the sender's database ID.
            string name_id = StringToUniCode.FromUnicodeString(mailObj["from_name"] as string);
            string[] tmp_nameID = name_id.Split(',');
            mailData.senderName = tmp_nameID[0];
            mailData.dbid = long.Parse(tmp_nameID[1]);
            frdMailList.Add(mailData);
        }

        TriggerOnReceiveMail(mailData);
    }

    public static void onMailReadReq(Dictionary<string, object> mail, int errorcode)
    {
        long mailID = Convert.ToInt64(mail["id"]);
        TriggerOnMailReadReq(mailID, errorcode);
    }

    /// <summary>
    /// Appends to the existing lists without clearing them, so entries from an earlier call remain
    /// unless Init ran in between. No ReceiveMail event is raised here.
    /// </summary>
    public static void onMailInfoReq(List<object> mails)
    {
        string attachmentStr = string.Empty;
        for (int i = 0; i < mails.Count; i++)
        {
            Dictionary<string, object> mail = mails[i] as Dictionary<string, object>;
            MailData mailData = new MailData();

            mailData.state = Convert.ToInt32(mail["state"]);
            mailData.mailID = Convert.ToInt64(mail["id"]);
            // Mails in state 2 are skipped right after their state and ID are read.
            if (mailData.state == 2)
            {
                continue;
            }

            mailData.mailSource = (MailSource)Convert.ToInt32(mail["reason"]);
            mailData.title = StringToUniCode.FromUnicodeString(mail["title"] as string);
            mailData.content = StringToUniCode.FromUnicodeString(mail["text"] as string);

            int timeStamp = Convert.ToInt32(mail["time"]);
            mailData.startTime = dtStart.AddSeconds(timeStamp);
            timeStamp = Convert.ToInt32(mail["timeout"]);
            mailData.endTime = dtStart.AddSeconds(timeStamp);

            attachmentStr = mail["attachment"].ToString();
            if (attachmentStr != string.Empty)
            {
                Dictionary<string, object> pairs = Util_zh.JsonToDic(attachmentStr);
                foreach (string key in pairs.Keys)
                {
                    Award award = new Award();
                    award.awardType = (AwardType)(int.Parse(key));
                    award.awardNum = Convert.ToInt32(pairs[key]);
                    mailData.awardList.Add(award);
                }
            }

            if (mailData.mailSource == MailSource.sys)
            {
                mailData.senderName = StringToUniCode.FromUnicodeString(mail["from_name"] as string);
                sysMailList.Add(mailData);
            }
            else if (mailData.mailSource == MailSource.frd)
            {
                string name_id = StringToUniCode.FromUnicodeString(mail["from_name"] as string);
                string[] tmp_nameID = name_id.Split(',');
                mailData.senderName = tmp_nameID[0];
                mailData.dbid = long.Parse(tmp_nameID[1]);
                frdMailList.Add(mailData);
            }
        }
    }
}
