/*
 * Notice reads its fields from a parsed dictionary and then uses SendMessage, so any component on
 * the same object that defines InitData or ShowPanel handles the result. NoticeObj writes the
 * title and content into its two TextMesh fields. It shows itself by moving to local z 0 and hides
 * at z 1.
 */
using UnityEngine;
using MiniJSON;
using System;
using System.Collections.Generic;

public class NoticeObj : Notice
{
    public TextMesh titleText;//标题文本
    public TextMesh contentText;
    //详细信息处理
    void InitData()
    {
        HandleData();
    }
    void HandleData()
    {
        InitPanel();
    }
    /// <summary>
    /// 文字数据处理
    /// </summary>
    void InitPanel()
    {
        titleText.text = noticeTitle;
        contentText.text = noticeContent;
    }
    void ShowPanel(bool isShow)
    {
        if (isShow)
        {
            transform.localPosition = Vector3.zero;
        }
        else
        {
            transform.localPosition = Vector3.forward;
        }
    }
}
public class Notice : MonoBehaviour
{
    /// <summary>
    /// 公告索引
    /// </summary>
    public int noticeIndex = 0;//0,1,2,3
    protected long noticeID = 0;
    protected int prmState;
    protected int noticeType = 0;
    protected string noticeName;
    protected string noticeTitle;//公告标题
    protected string noticeContent;//公告内容
    protected DateTime startTime;
    protected DateTime endTime;
    protected object extern_info;
    protected Dictionary<string, object> contentDataDic;//非独立内容数据
    /// <summary>
    /// 公告完成次数（书、微博任务）
    /// </summary>
    public int completeNum = 0;
    /// <summary>
    /// 完成次数属性
    /// </summary>
    public int CompleteNum
    {
        set
        {
            // A negative value is ignored and the old count stays.
            if (value < 0) { return; }
            completeNum = value;
        }
        get
        {
            return completeNum;
        }
    }

    public void AnalysisData(Dictionary<string, object> info)
    {
        string tmpstart = "";
        string tmpend = "";
        // The keys id, type, name, title and content must all be present, because the dictionary
        // indexer throws KeyNotFoundException for a missing key.
        noticeID = Convert.ToInt64(info["id"]);
        noticeType = Convert.ToInt32(info["type"]);
        noticeName = info["name"] as string;
        noticeTitle = info["title"] as string;
        noticeContent = info["content"] as string;
        gameObject.SendMessage("InitData");
    }
    public void showPanel(bool isShow)
    {
        // Passes isShow as the argument of whatever ShowPanel method a component on this object
        // defines.
        gameObject.SendMessage("ShowPanel", isShow);
    }
}
