/*
 * Keeps the system and friend mail lists in step with MailSystem and with two MailManagerBase
 * panels, and runs the detail popup and the read flow. Mail that arrives through
 * MailSystem.ReceiveMail is added to the matching panel and counter, and the counters push their
 * values into the hint dots and the "no mail" hints. Opening a system mail fills InfoPanelOfSys
 * and keeps the bar in tempMail. Closing the popup has the panel send a read request, and the
 * server reply through MailReadReq grants the awards of tempMail and drops the entry from the
 * shared list. Friend mail skips the popup and is read as soon as the gift step ends. OpenMail
 * must therefore set tempMail before the read reply arrives.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 系统信息操作（包含邮箱、商城消息、好友消息等信息）
/// </summary>
public class MailManager : MonoBehaviour
{
    /// <summary>
    /// Set by OpenMail for both sources. SysInfoPanelGetBtnClick and ReadMailCallBack read it
    /// later, so it must still hold the opened mail when the server reply comes.
    /// </summary>
    private MailBarBase tempMail;//用于存Mail的引用数据
    /// <summary>
    /// After InitMail this and mailFrd refer to MailSystem's own lists, so the RemoveAt calls in
    /// ReadMailCallBack change those lists as well.
    /// </summary>
    private List<MailData> mailSys;//系统信息邮箱
    private List<MailData> mailFrd;//好友信息邮箱
    public delegate void OpenMailCallBack(GameObject Mail);//打开邮件中
    OpenMailCallBack GetMail = null;
    //邮箱面板
    public MailManagerBase[] MailPanels;//1:邮箱面板脚本列表
    /// <summary>
    /// Paired by index with MailPanels; PanelSwitchBtnClick builds each button's icon name from
    /// (MailSource)i.
    /// </summary>
    public tk2dUIItem[] MailPanelSwitchBtns;
    public tk2dUIItem MailPanelCloseBtn;
    public GameObject MaskBG;
    public GameObject MailPanel;
    public tk2dUIItem maskBGBtn;
    //系统信息显示面板
    public GameObject InfoPanelOfSys;
    public tk2dUIItem SysInfoPanelGetBtn;

    private int _totalMailCount = 0;
    /// <summary>
    /// The setter ignores the assigned value and recomputes the total from the two counters. It
    /// then writes the total to dot 0, the system count to dot 1 and the friend count to dot 2. For
    /// example, with 3 system and 2 friend mails, dot 0 shows 5. mailHintDots needs at least three
    /// entries.
    /// </summary>
    int TotalMailCount
    {
        get
        {
            return _totalMailCount;
        }
        set
        {
            _totalMailCount = SysMailCount + FrdMailCount;
            mailHintDots[0].GetComponent<NewMsgHintDot>().ValueOfMsg = _totalMailCount;
            mailHintDots[1].GetComponent<NewMsgHintDot>().ValueOfMsg = SysMailCount;
            mailHintDots[2].GetComponent<NewMsgHintDot>().ValueOfMsg = FrdMailCount;
        }
    }
    private int _sysMailCount = 0;
    int SysMailCount
    {
        get
        {
            return _sysMailCount;
        }
        set
        {
            _sysMailCount = value;
            // hasNoMailHints[0] is shown while there is no system mail, and hasNoMailHints[1] does
            // the same for friend mail.
            hasNoMailHints[0].SetActive(_sysMailCount <= 0);
            // Assigning any value runs the TotalMailCount setter, which refreshes all three dots.
            TotalMailCount = _totalMailCount;
        }
    }
    private int _frdMailCount = 0;
    int FrdMailCount
    {
        get
        {
            return _frdMailCount;
        }
        set
        {
            _frdMailCount = value;
            hasNoMailHints[1].SetActive(_frdMailCount <= 0);
            TotalMailCount = _totalMailCount;
        }
    }
    public GameObject[] mailHintDots;//邮箱消息提示点
    public GameObject[] hasNoMailHints;
    //领取消息提示
    public GameObject getAwardHint;
    public tk2dUIItem getAwardHintBtn;
    private bool isReading = false;

    /// <summary>
    /// 邮箱单例
    /// </summary>
    public static MailManager instance;
    private void Awake()
    {
        // MailManagerBase.ReadMail reaches back to this object through this field.
        instance = this;
    }
    private void OnEnable()
    {
        // Each subscription is removed in OnDisable, so re-enabling does not attach a handler
        // twice.
        MailSystem.ReceiveMail += ReceiveMail;
        MailSystem.MailReadReq += CompleteReadMail;
        MailPanelCloseBtn.OnClick += CloseMailPanel;
        maskBGBtn.OnClick += CloseMailPanel;
        SysInfoPanelGetBtn.OnClick += SysInfoPanelGetBtnClick;
        getAwardHintBtn.OnClick += GetAwardHintBtnClick;
        for (int i = 0; i < MailPanelSwitchBtns.Length; i++)
        {
            // OnDownUIItem passes the pressed item, which PanelSwitchBtnClick matches by
            // reference.
            MailPanelSwitchBtns[i].OnDownUIItem += PanelSwitchBtnClick;
        }
    }
    private void OnDisable()
    {
        MailSystem.ReceiveMail -= ReceiveMail;
        MailSystem.MailReadReq -= CompleteReadMail;
        MailPanelCloseBtn.OnClick -= CloseMailPanel;
        maskBGBtn.OnClick -= CloseMailPanel;
        SysInfoPanelGetBtn.OnClick -= SysInfoPanelGetBtnClick;
        getAwardHintBtn.OnClick -= GetAwardHintBtnClick;
        for (int i = 0; i < MailPanelSwitchBtns.Length; i++)
        {
            MailPanelSwitchBtns[i].OnDownUIItem -= PanelSwitchBtnClick;
        }
    }
    // Use this for initialization
    void Start()
    {
        InitMail();
    }
    /// <summary>
    /// 邮箱内容初始化
    /// </summary>
    private void InitMail()
    {
        mailSys = new List<MailData>();
        mailFrd = new List<MailData>();

        // Both lists are taken from MailSystem. The panels are built before the counters are set,
        // and setting the counters then drives the hints and dots.
        mailSys = MailSystem.sysMailList;
        mailFrd = MailSystem.frdMailList;

        MailPanels[0].InitMailBar(mailSys);
        MailPanels[1].InitMailBar(mailFrd);

        SysMailCount = mailSys.Count;
        FrdMailCount = mailFrd.Count;
    }

    //邮箱收取
    private void ReceiveMail(MailData mailData)
    {
        //发送消息
        MsgHintManager.instance.CreateMsg("您有新的邮件!", null);
        // Only sys and frd mail reach a panel. Mail from any other source still shows the popup
        // message but changes no panel or counter.
        if (mailData.mailSource == MailSource.sys)
        {
            MailPanels[0].InsertMail(mailData);
            // The ++ operator reads and then writes the property, so the setter updates the hint
            // and the dots.
            SysMailCount++;
        }
        else if (mailData.mailSource == MailSource.frd)
        {
            MailPanels[1].InsertMail(mailData);
            FrdMailCount++;
        }
    }
    //邮箱读取
    public void ReqReadMail(long mailID)
    {
        //回调“已读邮件ID”
        KBEMgr.Instance.reqMailRead(mailID);
        // Shows the network-wait hint. CompleteReadMail hides it when the reply comes, whatever
        // the error code.
        NetworkConnection.HasNetHint(true);
    }
    /// <summary>
    /// 邮件读取请求的回调
    /// </summary>
    /// <param name="mailID"></param>
    private void CompleteReadMail(long mailID,int errorcode)
    {
        NetworkConnection.HasNetHint(false);
        if (errorcode == 0)
        {
            ReadMailCallBack(mailID);
        }
        else
        {
            UIHintManager.instance.CreateHint("邮件读取错误！");
        }
    }
    public void OpenMailPanel()
    {
        isOpen = true;
        // Vector3.back * 0.6f puts the manager at local z -0.6 before the panel animation starts.
        transform.localPosition = Vector3.back * 0.6f;
        PanelMoveCtrl.instance.OpenPanel(MailPanel, 0.3f, MaskBG);
    }
    public bool isOpen = false;
    public void CloseMailPanel()
    {
        isOpen = false;
        // If the system detail popup is still open, closing runs the same step as its button, so
        // the opened mail is read instead of left open.
        if (InfoPanelOfSys.activeSelf)
        {
            SysInfoPanelGetBtnClick();
        }
        PanelMoveCtrl.instance.ClosePanel(MailPanel, 0.2f, MaskBG, transform);
    }
    /// <summary>
    /// The pressed button gets the "_1" frame sprite and an icon named after its MailSource value
    /// plus "_1", and its panel moves to z -0.02. Every other button gets the "_0" sprites and its
    /// panel goes back to z 1. For example, pressing button 1 brings MailPanels[1] to the front.
    /// </summary>
    private void PanelSwitchBtnClick(tk2dUIItem btn)
    {
        for (int i = 0; i < MailPanelSwitchBtns.Length; i++)
        {
            if (btn == MailPanelSwitchBtns[i])
            {
                MailPanelSwitchBtns[i].GetComponent<tk2dSprite>().SetSprite("SwitchBtn_1");
                MailPanelSwitchBtns[i].transform.FindChild("Sprite").GetComponent<tk2dSprite>().SetSprite((MailSource)i + "_1");
                Util_zh.SetLocalZ(MailPanels[i].transform, -0.02f);
                // Skips the "_0" branch below for the pressed button.
                continue;
            }
            MailPanelSwitchBtns[i].GetComponent<tk2dSprite>().SetSprite("SwitchBtn_0");
            MailPanelSwitchBtns[i].transform.FindChild("Sprite").GetComponent<tk2dSprite>().SetSprite((MailSource)i + "_0");
            Util_zh.SetLocalZ(MailPanels[i].transform, 1);
        }
    }
    //隐藏系统信息阅读面板
    private void SysInfoPanelGetBtnClick()
    {
        // The panel's ReadMail sends the read request, removes the bar and destroys it. The awards
        // are granted later, in ReadMailCallBack.
        MailPanels[(int)tempMail.mailSource].ReadMail(tempMail);
        InfoPanelOfSys.SetActive(false);
        // The coroutine is started by its string name, so the name must match the method
        // ShowReadHint.
        StartCoroutine("ShowReadHint");
    }
    #region/*邮箱处理*/
    /// <summary>
    /// Runs only after a successful reply. Coin and diamond awards of tempMail are added to
    /// AccountInformation; for example, [coin 100, diamond 5] adds 100 coins and 5 diamonds. The
    /// list to search is chosen by tempMail's source, but the entry is found by the mailID from the
    /// reply. Only the first match is removed and its counter lowered. If no entry has that ID,
    /// nothing changes.
    /// </summary>
    private void ReadMailCallBack(long mailID)
    {
        //领取邮箱内奖励
        if (tempMail.awardList.Count > 0)
        {
            for (int i = 0; i < tempMail.awardList.Count; i++)
            {
                if (tempMail.awardList[i].awardType == AwardType.coin)
                {
                    AccountInformation.Instance.Coin += tempMail.awardList[i].awardNum;
                }
                else if (tempMail.awardList[i].awardType == AwardType.diamond)
                {
                    AccountInformation.Instance.Diamond += tempMail.awardList[i].awardNum;
                }
                else if (tempMail.awardList[i].awardType == AwardType.manual)
                {

                }
            }
        }
        if (tempMail.mailSource == MailSource.sys)
        {
            for (int i = 0; i < mailSys.Count; i++)
            {
                if (mailSys[i].mailID == mailID)
                {
                    mailSys.RemoveAt(i);
                    SysMailCount--;
                    break;
                }
            }
        }
        else if (tempMail.mailSource == MailSource.frd)
        {
            for (int i = 0; i < mailFrd.Count; i++)
            {
                if (mailFrd[i].mailID == mailID)
                {
                    mailFrd.RemoveAt(i);
                    FrdMailCount--;
                    break;
                }
            }
        }
    }
    #endregion/*邮箱处理*/

    /// <summary>
    /// 点击邮箱条处理
    /// </summary>
    /// <param name="mail"></param>
    public void OpenMail(MailBarBase mail)
    {
        // A system mail fills and shows the popup and waits for its button. A friend mail sends a
        // gift request at most once per friend flag and is read at once.
        tempMail = mail;
        if (mail.mailSource == MailSource.sys)
        {
            InfoPanelOfSys.SetActive(true);//展示系统信息显示面板
            //初始化领取奖励部分
            //隐藏三个奖励
            InfoPanelOfSys.transform.FindChild("InfoPanel/AwardPanel/Award_0").gameObject.SetActive(false);
            InfoPanelOfSys.transform.FindChild("InfoPanel/AwardPanel/Award_1").gameObject.SetActive(false);
            InfoPanelOfSys.transform.FindChild("InfoPanel/AwardPanel/Award_2").gameObject.SetActive(false);

            InfoPanelOfSys.transform.FindChild("InfoPanel/TextContent/Title").GetComponent<TextMesh>().text = mail.title;
            TextMesh contentText = InfoPanelOfSys.transform.FindChild("InfoPanel/TextContent/Content").GetComponent<TextMesh>();
            // Passes the content through Util_zh.TextOfNewline with a width of 350.
            contentText.text = Util_zh.TextOfNewline(contentText, mail.content, 350);
            //如果没有附带物品
            if (mail.awardList.Count <= 0)
            {
                // The button shows a different sprite depending on whether the mail carries
                // awards.
                SysInfoPanelGetBtn.transform.FindChild("Sprite").GetComponent<tk2dSprite>().SetSprite("_0021_确认");
            }
            else
            {
                SysInfoPanelGetBtn.transform.FindChild("Sprite").GetComponent<tk2dSprite>().SetSprite("_0021_领取");
                //奖励位置
                for (int i = 0; i < mail.awardList.Count; i++)
                {
                    // Centres the slots at x = i - (n-1)/2. Three awards sit at -1, 0 and 1, two
                    // at -0.5 and 0.5, and one at 0.
                    InfoPanelOfSys.transform.FindChild("InfoPanel/AwardPanel/Award_" + i).localPosition = Vector3.right * (i - (mail.awardList.Count - 1) / 2f);
                }
                //初始化奖励
                for (int i = 0; i < mail.awardList.Count; i++)
                {
                    InfoPanelOfSys.transform.FindChild("InfoPanel/AwardPanel/Award_" + i).gameObject.SetActive(true);
                    if (mail.awardList[i].awardType == AwardType.coin)
                    {
                        InfoPanelOfSys.transform.FindChild("InfoPanel/AwardPanel/Award_" + i).GetComponent<tk2dSprite>().SetSprite("coin");
                    }
                    else if (mail.awardList[i].awardType == AwardType.diamond)
                    {
                        InfoPanelOfSys.transform.FindChild("InfoPanel/AwardPanel/Award_" + i).GetComponent<tk2dSprite>().SetSprite("diamond");
                    }
                    else if (mail.awardList[i].awardType == AwardType.manual)
                    {
                        InfoPanelOfSys.transform.FindChild("InfoPanel/AwardPanel/Award_" + i).GetComponent<tk2dSprite>().SetSprite("manual");
                    }
                    // The label is "x" followed by the amount, for example "x100".
                    InfoPanelOfSys.transform.FindChild("InfoPanel/AwardPanel/Award_" + i + "/Num").GetComponent<TextMesh>().text = "x" + mail.awardList[i].awardNum;
                }
            }
        }
        else if(mail.mailSource == MailSource.frd)
        {
            // The gift is requested only while that friend's bar has HasGiveGift false. The flag
            // is set right away, so the next open shows the other hint.
            if(!FriendManager.instance.GetFriendBarByDBID(mail.dbid).HasGiveGift)
            {
                FriendManager.instance.ReqFriendBless(mail.dbid);
                FriendManager.instance.GetFriendBarByDBID(mail.dbid).HasGiveGift = true;
                UIHintManager.instance.CreateHint("已发送好友礼包！");
            }
            else
            {
                UIHintManager.instance.CreateHint("今日已送礼包，明天再来吧！");
            }
            // The read request is sent right after the gift step, so tempMail is already set when
            // the reply arrives.
            MailPanels[1].ReadMail(mail);
            StartCoroutine("ShowReadHint");
        }
    }
    
    private void GetAwardHintBtnClick()
    {
        // Tapping the hint starts the fade before the one-second timer ends. isReading keeps the
        // two starts from overlapping.
        StartCoroutine("HindReadHint");
    }
    /// <summary>
    /// Resets the colours, scales the panel up with OutBack over 0.3 s, waits one second and then
    /// starts the fade.
    /// </summary>
    IEnumerator ShowReadHint()
    {
        Transform panel = getAwardHint.transform.FindChild("Panel");

        panel.transform.localScale = Vector3.zero * 0.2f;

        // Restores the alpha that HindReadHint faded to 0: the mask goes back to 0.5 and the
        // sprites to opaque white.
        getAwardHint.transform.FindChild("MaskBG").GetComponent<tk2dSlicedSprite>().color = new Color(1, 1, 1, 0.5f);
        panel.transform.FindChild("BG").GetComponent<tk2dSprite>().color = Color.white;
        panel.transform.FindChild("Text").GetComponent<tk2dSprite>().color = Color.white;
        panel.transform.FindChild("Dot").GetComponent<tk2dSprite>().color = Color.white;

        getAwardHint.SetActive(true);

        Util_zh.DoTweenHandle(mITweenType.ScaleTo, DG.Tweening.Ease.OutBack, 0.3f, Vector3.one, panel.gameObject);
        //进行倒计时，倒计时结束则隐藏领取提示
        yield return new WaitForSeconds(1);
        StartCoroutine("HindReadHint");
    }
    IEnumerator HindReadHint()
    {
        // While a fade is running, a second call does nothing. After 0.3 s, the same length as the
        // tweens, the flag is cleared and the hint is hidden.
        if (!isReading)
        {
            isReading = true;
            Util_zh.AlphaTo(getAwardHint.transform.FindChild("MaskBG").gameObject, 0.5f, 0, 0.3f);
            Util_zh.AlphaTo(getAwardHint.transform.FindChild("Panel/BG").gameObject, 1, 0, 0.3f);
            Util_zh.AlphaTo(getAwardHint.transform.FindChild("Panel/Text").gameObject, 1, 0, 0.3f);
            Util_zh.AlphaTo(getAwardHint.transform.FindChild("Panel/Dot").gameObject, 1, 0, 0.3f);
            yield return new WaitForSeconds(0.3f);
            isReading = false;
            getAwardHint.SetActive(false);
        }
    }
}
