using System;
using System.Collections.Generic;

/// <summary>
/// 一封邮件的数据，由 MailSystem 从服务器的邮件字典解析而来，MailManagerBase 再把它交给邮件条。
/// </summary>
public class MailData
{
    public long mailID;                             //邮件ID
    public int state;                               //0 未读，1 已读，2 已删除（不保存）
    public MailSource mailSource;                   //系统邮件 / 好友邮件
    public long dbid;                               //好友邮件的发件人dbid（系统邮件为0）
    public string senderName;                       //发件人名字
    public string title;                            //标题
    public string content;                          //正文
    public DateTime startTime;                      //发送时间（本地时间）
    public DateTime endTime;                        //过期时间（本地时间）
    /// <summary>
    /// Created empty, so the parser can Add awards straight away and a mail without attachments has
    /// an empty list, not null.
    /// </summary>
    public List<Award> awardList = new List<Award>();//附件奖励
}
