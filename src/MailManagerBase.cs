/*
 * Builds and orders the bars of one mail list. Each bar is spawned from mailPre's pool, filled
 * from MailData, parented under mailContent and kept in mailList. Every insert or removal re-sorts
 * the bars by descending mailID and lays out their rows and the scroll length again. ReadMail
 * sends the read request through MailManager before it removes the bar.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MailManagerBase : MonoBehaviour
{
    public MailBarBase mailPre;
    private MailBarBase mailTemp;//用于存mailBar的引用数据
    private List<MailBarBase> mailList = new List<MailBarBase>();//邮箱列表

    public Transform mailContent;
    /// <summary>
    /// Created in Start and used by every Sort.
    /// </summary>
    private myComparer_Mail mailComparer;

    // Content各个条目的左上角位置
    private Vector3 mailPos = new Vector3(0, 1.54f, 0);
    /// <summary>
    /// Row i sits at y = 1.54 - 1.06*i, so row 2 is at -0.58.
    /// </summary>
    private float initY = 1.54f;
    private float offsetY = -1.06f;
    public UIScrollableArea_zh scroll;

    public static MailManagerBase instance;
    void Awake()
    {
        instance = this;
        // The pool is created in Awake, before any Spawn call.
        mailPre.CreatePool();
    }
    // Use this for initialization
    void Start()
    {
        mailComparer = new myComparer_Mail();
    }
    public void InitMailBar(List<MailData> mailDataList)
    {
        if (mailDataList == null)
        {
            return;
        }
        for (int i = 0; i < mailDataList.Count; i++)
        {
            mailTemp = mailPre.Spawn(Vector3.forward);
            mailTemp.mailID = mailDataList[i].mailID;
            mailTemp.dbid = mailDataList[i].dbid;
            mailTemp.mailSource = mailDataList[i].mailSource;
            // Assigns the same award list as the MailData, not a copy.
            mailTemp.awardList = mailDataList[i].awardList;
            mailTemp.title = mailDataList[i].title;
            mailTemp.content = mailDataList[i].content;
            mailTemp.startTime = mailDataList[i].startTime;
            mailTemp.endTime = mailDataList[i].endTime;

            mailTemp.transform.SetParent(mailContent);

            mailList.Add(mailTemp);
        }
        Sort();
    }
    private void Sort()
    {
        mailList.Sort(mailComparer);

        //根据满足的条件确定了新的显示位置
        //Content滑动部分
        for (int i = 0; i < mailList.Count; i++)
        {
            mailPos.y = initY + offsetY * i;
            mailList[i].transform.localPosition = mailPos;
            mailList[i].transform.localScale = Vector3.one;
        }
        //根据数量设置滑动范围
        if (mailList.Count <= 4)
        {
            scroll.ContentLength = 1.01f;
        }
        else
        {
            scroll.ContentLength = (mailList.Count - 4) * -offsetY + 0.7f;
        }
    }
    public void InsertMail(MailData mail)
    {
        mailTemp = mailPre.Spawn(Vector3.forward);
        mailTemp.mailID = mail.mailID;
        mailTemp.dbid = mail.dbid;
        mailTemp.mailSource = mail.mailSource;
        mailTemp.awardList = mail.awardList;
        mailTemp.title = mail.title;
        mailTemp.content = mail.content;
        mailTemp.startTime = mail.startTime;
        mailTemp.endTime = mail.endTime;

        mailTemp.transform.SetParent(mailContent);

        mailList.Add(mailTemp);
        Sort();
    }

    public void ReadMail(MailBarBase mail)
    {
        mailTemp = mail;
        MailManager.instance.ReqReadMail(mail.mailID);
        // Removed from the list before Destroy, so the following Sort lays out only the remaining
        // bars.
        mailList.Remove(mailTemp);
        Destroy(mailTemp.gameObject);//销毁对象
        Sort();
    }
}
class myComparer_Mail : IComparer<MailBarBase>
{
    public int Compare(MailBarBase x, MailBarBase y)
    {
        // Comparing y with x gives descending order: IDs 5, 9, 7 become 9, 7, 5.
        return y.mailID.CompareTo(x.mailID);
    }
}
