/*
 * Holds one player's end-of-match result and shows it as a row. PVPEndStat fills the public fields
 * and calls InitBar, which splits the reward string for the current mode into awards, experience,
 * cups, bonus values and ladder credit; InitBarShow then fills the labels and sprites. Normal mode
 * shows awards with the coin bonus folded in, while ladder mode also shows the resulting credit
 * and cups. The row's buttons request player info or send a friend request and tell the panel to
 * refresh its add-all button.
 */
using UnityEngine;
using System.Collections.Generic;

public class PVPPlayerResultBar : MonoBehaviour
{
    public long dbid; //该玩家的dbid
    public int rank; //该玩家的排名
    /// <summary>
    /// Shares its name with Unity's Object.name and hides it, so reads and writes through this type
    /// use this field, not the GameObject name.
    /// </summary>
    public string name; //玩家昵称
    public float spendTime; //该玩家所用时间
    public int winCount; //该玩家的胜利次数
    public bool isMe; //是否自己
    public bool isFriend; //是否好友
    public string awardInfo; //该局排位解析后数据

    /// <summary>
    /// Ladder credit before the match; set by key 8, then replaced by the value after the ampersand
    /// when one is present.
    /// </summary>
    int curPvpCredit;
    /// <summary>
    /// PVPEndStat adds this to the daily score and shows it when positive.
    /// </summary>
    public int changePvpCredit;

    private bool isFinish;
    public int EXPValue; //经验
    public int CupValue; //奖杯
    public int exCoinValue; //额外加成金币
    public int exCupValue; //额外加成奖杯
    public int ticket_1000g;    //1000金票
    public int ticket_10d;  //10宝石票

    GameModeType gameType; //游戏模式
    PVPLadderPay pvpPay;

    public TextMesh nameText; //玩家昵称
    public TextMesh timeText; //该玩家用时
    public TextMesh pvpCreditText; //该玩家pvp分数
    public TextMesh cupNumText; //该玩家pvp奖杯数

    public tk2dSprite[] awardSprite; //奖励
    public TextMesh[] awardNumText; //奖励数量
    public tk2dSprite rankSprite; //该玩家排名名次
    public tk2dSprite HeadFrame; //头像框
    public tk2dSprite HeadSprite; //头像
    public int characterIndex;
    public tk2dUIItem infoBtn; //该玩家信息按钮
    public tk2dUIItem addFriendBtn; //添加好友按钮

    /// <summary>
    /// Coin, diamond and manual awards in the order they appear in the reward string; PVPEndStat
    /// reads the local player's list to credit the account.
    /// </summary>
    public List<Award> awardList = new List<Award>();

    void OnEnable()
    {
        infoBtn.OnClick += InfoBtn_OnClick;
        addFriendBtn.OnClick += addFriendBtn_OnClick;
    }

    void OnDisable()
    {
        infoBtn.OnClick -= InfoBtn_OnClick;
        addFriendBtn.OnClick -= addFriendBtn_OnClick;
    }

    /// <summary>
    /// 初始化战绩信息
    /// </summary>
    public void InitBar()
    {
        gameType = GlobalData.gameModeType;
        string str = string.Empty;
        string strEX = string.Empty;
        string strPvpCredit = string.Empty;
        if (gameType == GameModeType.PVPNormal)
        {
            if (awardInfo.Contains("|"))
            {
                string[] str1 = awardInfo.Split('|');
                str = str1[0];
                strEX = str1[1];
            }
            else
            {
                str = awardInfo;
            }

        }
        else if (gameType == GameModeType.PVPLadder)
        {
            if (awardInfo.Contains("&"))
            {
                string[] str1 = awardInfo.Split('&');
                strPvpCredit = str1[1];
                if (str1[0].Contains("|"))
                {
                    string[] str2 = str1[0].Split('|');
                    str = str2[0];
                    strEX = str2[1];
                }
                else
                {
                    str = str1[0];
                }
            }
        }

        int key = 0;
        int value = 0;

        // Each base entry is key:value and goes to JudgeKey; e.g. 4:100 adds a coin award of 100.
        string[] str3 = str.Split(',');
        for (int i = 0; i < str3.Length; i++)
        {
            string[] ss = str3[i].Split(':');
            key = int.Parse(ss[0]);
            value = int.Parse(ss[1]);
            JudgeKey(key, value);
        }
        //额外加成数据
        if (strEX != string.Empty)
        {
            string[] exArray = strEX.Split(':');
            if (exArray[0] == "4")
            {
                exCoinValue = int.Parse(exArray[1]);
            }
            else if (exArray[0] == "16")
            {
                exCupValue = int.Parse(exArray[1]);
            }
        }

        //原PVP分数数据
        if (strPvpCredit != string.Empty)
        {
            string[] ssPvp = strPvpCredit.Split(',');
            curPvpCredit = int.Parse(ssPvp[0]);
            changePvpCredit = int.Parse(ssPvp[1]);
        }

        InitBarShow();
    }

    void InitBarShow()
    {
        nameText.text = name; //玩家昵称
        // Formats minutes:seconds:sixtieths, e.g. 125.5 gives 02:05:30; the third field is the
        // fraction of a second times 60.
        timeText.text = ((int)spendTime / 60).ToString("00") + ":" + ((int)spendTime % 60).ToString("00") + ":" + ((int)(spendTime % 1 * 60)).ToString("00"); //玩家时间

        // Zero or negative time replaces that text with the unfinished label.
        if (spendTime <= 0)
        {
            timeText.text = "未完成";
        }

        // Sprite names are built from the numbers, e.g. rank 2 uses PVPRank_2 and frame_2.
        rankSprite.SetSprite("PVPRank_" + rank); //排名

        HeadFrame.SetSprite("frame_" + rank); //头像框排名		
        HeadSprite.SetSprite("headSprite_" + characterIndex); //头像		

        if (isMe || isFriend) //自己或好友就不显示添加好友按钮
        {
            addFriendBtn.gameObject.SetActive(false);
        }
        else
        {
            addFriendBtn.gameObject.SetActive(true);
        }

        if (gameType == GameModeType.PVPNormal)
        {
            pvpCreditText.transform.parent.gameObject.SetActive(false);
            cupNumText.transform.parent.gameObject.SetActive(false);
            // Icons sit 0.66 apart starting at x 1.44 (the third at 2.76); awardSprite and
            // awardNumText need at least as many slots as there are awards.
            for (int i = 0; i < awardList.Count; i++)
            {
                awardSprite[i].gameObject.SetActive(true);
                awardSprite[i].transform.localPosition = Vector3.right * (1.44f + 0.66f * i);
                if (awardList[i].awardType == AwardType.coin)
                {
                    awardSprite[i].SetSprite("coin");
                    // The coin bonus is added to each coin award's amount, e.g. 100 with a bonus
                    // of 20 shows +120.
                    awardNumText[i].text = "+" + (exCoinValue + awardList[i].awardNum);
                }
                else if (awardList[i].awardType == AwardType.diamond)
                {
                    awardSprite[i].SetSprite("diamond");
                    awardNumText[i].text = "+" + awardList[i].awardNum;
                }
                else if (awardList[i].awardType == AwardType.manual)
                {
                    awardSprite[i].SetSprite("manual");
                    awardNumText[i].text = "+" + awardList[i].awardNum;
                }
            }
        }
        else if (gameType == GameModeType.PVPLadder)
        {
            pvpCreditText.transform.parent.gameObject.SetActive(true);

            // Shows the credit after the change, floored at 0, with a plus sign only for gains:
            // 1200 and 25 gives 1225(+25), 10 and -30 gives 0(-30), and no change gives 1200(0).
            int nPvpCredit = curPvpCredit + changePvpCredit;
            if (nPvpCredit < 0)
            {
                nPvpCredit = 0;
            }
            string symbol = string.Empty;
            if (changePvpCredit > 0)
            {
                symbol = "+";
            }
            pvpCreditText.text = string.Format("{0}(" + symbol + "{1})", nPvpCredit, changePvpCredit);

            // The cup bonus is shown in parentheses only when positive, e.g. 3 cups with a bonus
            // of 1 shows 3(+1).
            if (exCupValue > 0)
            {
                cupNumText.text = string.Format("{0}(+{1})", CupValue, exCupValue);
            }
            else
            {
                cupNumText.text = string.Format("{0}", CupValue);
            }

            for (int i = 0; i < awardList.Count; i++)
            {
                awardSprite[i].gameObject.SetActive(true);
                awardSprite[i].transform.localPosition = Vector3.right * (1.44f + 0.66f * i);
                // Ladder mode shows the plain award amount; the coin bonus is not added here.
                awardNumText[i].text = "+" + awardList[i].awardNum;

                if (awardList[i].awardType == AwardType.coin)
                {
                    awardSprite[i].SetSprite("coin");
                }
                else if (awardList[i].awardType == AwardType.diamond)
                {
                    awardSprite[i].SetSprite("diamond");
                }
                else if (awardList[i].awardType == AwardType.manual)
                {
                    awardSprite[i].SetSprite("manual");
                }
            }
        }
    }

    /// <summary>
    /// 数据分拣
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    void JudgeKey(int key, int value)
    {
        switch (key)
        {
            case 4:  //金币
                AddAward(AwardType.coin, value);
                break;
            case 5:  //宝石
                AddAward(AwardType.diamond, value);
                break;
            case 6:  //体力
                AddAward(AwardType.manual, value);
                break;
            case 7:  //经验
                EXPValue = value;
                break;
            case 8:  //pvp分数
                curPvpCredit = value;
                break;
            case 10:  //金票
                ticket_1000g = value;
                break;
            case 11:  //宝石票
                ticket_10d = value;
                break;
            case 16:  //奖杯
                CupValue = value;
                break;
            default:
                break;
        }
    }

    void AddAward(AwardType type, int value)
    {
        Award award;
        award = new Award();
        award.awardType = type;
        award.awardNum = value;
        awardList.Add(award);
    }

    void InfoBtn_OnClick()
    {
        ShowPlayerInfoMgr.ReqPlayerInfo(dbid);
    }

    /// <summary>
    /// The own button is hidden first, so FreshAddAllFriendBtn no longer counts this player when
    /// deciding whether the add-all button stays.
    /// </summary>
    void addFriendBtn_OnClick()
    {
        addFriendBtn.gameObject.SetActive(false);
        KBEMgr.Instance.reqFriendAdd(dbid);
        UIHintManager.instance.CreateHint("已发送加好友消息！", new Vector3(0, 0.5f, -5), Space.World);
        PVPEndStat.instance.FreshAddAllFriendBtn();
    }
}
