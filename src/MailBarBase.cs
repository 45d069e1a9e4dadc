/*
 * Holds one mail's fields on a pooled list row; the title and startTime setters write straight
 * into their TextMesh fields, so each assignment updates what the row shows. The click handler is
 * added in OnEnable and removed in OnDisable, so a row that is disabled and re-enabled keeps
 * exactly one subscription.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 邮件列表里的一条邮件（系统邮件条 SysMailBar 继承它）。
/// MailManagerBase 从对象池取出后逐项赋值；点击整条邮件打开它（MailManager.OpenMail）。
/// 标题和日期一赋值就显示在条上，所以没有子类的好友邮件条也能显示。
/// </summary>
public class MailBarBase : MonoBehaviour
{
    public long mailID;                 //邮件ID（列表按它从大到小排）
    public long dbid;                   //好友邮件的发件人dbid
    public MailSource mailSource;       //系统 / 好友
    public List<Award> awardList = new List<Award>();//附件奖励
    public string content;              //正文
    public DateTime endTime;            //过期时间

    public TextMesh mailTimeText;       //日期
    public TextMesh mailTitleText;      //标题
    public tk2dUIItem mailBtn;          //整条邮件的按钮

    private string _title;
    public string title
    {
        get
        {
            return _title;
        }
        set
        {
            _title = value;
            mailTitleText.text = _title;
        }
    }

    private DateTime _startTime;
    public DateTime startTime
    {
        get
        {
            return _startTime;
        }
        set
        {
            _startTime = value;
            // Only the date is shown, as zero-padded year.month.day; the time of day is dropped.
            mailTimeText.text = string.Format("{0:yyyy.MM.dd}", _startTime);
        }
    }

    void OnEnable()
    {
        mailBtn.OnClick += MailBtnClick;
    }

    void OnDisable()
    {
        mailBtn.OnClick -= MailBtnClick;
    }

    //点击邮件条：打开邮件
    void MailBtnClick()
    {
        UISoundMgr.instance.PlayerBtnSound();
        MailManager.instance.OpenMail(this);
    }
}
