/*
 * Runs a 28-day sign-in calendar promotion. InitData parses gift packs and the per-day award and
 * re-sign cost lists from prmDataDic, and the per-day sign-in and re-sign states from userDataDic.
 * HandleData then counts those states and sets both buttons and the info texts, and InitPanel
 * spawns the grid of day cells. Claiming or re-signing sends a request through SvrEventReceiver
 * and opens an award panel when the flag is 1. New user data pushed through PrmDataSystem reaches
 * FreshData, which re-parses the states and repaints the existing cells, buttons, marker circle
 * and texts.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SafeObject;

public class PrmSignIn : Promotion 
{
    /// <summary>
    /// Every per-day array has this length, and each comma list parsed into them must have at least
    /// this many entries or int.Parse indexing throws.
    /// </summary>
    const int cycleDays = 28;
    int[] signIns = new int[cycleDays];
    int[] reSignIns = new int[cycleDays];
    int[] awardTypes = new int[cycleDays];
    int[] awardValues = new int[cycleDays];
    int[] payTypes = new int[cycleDays];
    int[] payValues = new int[cycleDays];
    /// <summary>
    /// Index of the last day whose state is 1, found by the state scans; it is sent as the day to
    /// claim and stays -1 if no such day has been seen.
    /// </summary>
    int signIndex = -1;
    /// <summary>
    /// Index of the first day whose re-sign state is 1, picked in ReSignBtnClick and sent by the
    /// confirm button.
    /// </summary>
    int resignIndex = -1;
    DateTime firstDay;
    DateTime today;
    TimeSpan timeSpan;
    int offDays = 0;
    public PrmSignInBtn cubeBtnPre;
    List<PrmSignInBtn> cubeBtnList = new List<PrmSignInBtn>();
    /// <summary>
    /// Grid layout: cell i sits in column i % 7 and row i / 7. For example, i = 9 gives column 2
    /// and row 1, so its position is (-2.59 + 2 * 0.86, 2.4 - 0.78, 0) = (-0.87, 1.62, 0).
    /// </summary>
    Vector3 cubeInitPos = new Vector3(-2.59f,2.4f,0);
    Vector2 cubeOffset = new Vector2(0.86f,-0.78f);
    int cubeWidth = 7;
    public Transform cubeContent;
    public Transform selectCircle;
    public TextMesh infoPanelResetText;
    public TextMesh infoPanelReSignText;
    /// <summary>
    /// Re-sign counters: days with re-sign state 1 or 2, those with 1 (pending), and those with 2
    /// (done).
    /// </summary>
    int totalReSignNum = 0;
    int reSignNum = 0;
    int hasReSignNum = 0;
    public tk2dUIItem getSignInAwardBtn;
    public tk2dUIItem reSignInBtn;
    /// <summary>
    /// Each entry is one gift pack, looked up by award type minus 10, so award type 12 maps to
    /// giftList[2].
    /// </summary>
    List<List<Award>> giftList = new List<List<Award>>();
    public Transform reSignPanel;
    public tk2dUIItem reSignPanelConfirmBtn;
    public tk2dUIItem reSignPanelCancelBtn;

    /// <summary>
    /// Set in Awake so that the day cells can reach this panel without holding a reference.
    /// </summary>
    public static PrmSignIn instance;
    /// <summary>
    /// Count of days with state 0, shown in the reset text; only FreshData zeroes it before
    /// recounting.
    /// </summary>
    int resetDays = 0;

    void Awake()
    {
        instance = this;
        // Prepares the pool that InitPanel's Spawn calls take cells from.
        cubeBtnPre.CreatePool();
    }
    void OnEnable()
    {
        getSignInAwardBtn.OnClick += SignInBtnClick;
        reSignInBtn.OnClick += ReSignBtnClick;
        reSignPanelConfirmBtn.OnClick += ReSignPanelConfirmBtnClick;
        reSignPanelCancelBtn.OnClick += ReSignPanelCancelBtnClick;
    }
    void OnDisable()
    {
        getSignInAwardBtn.OnClick -= SignInBtnClick;
        reSignInBtn.OnClick -= ReSignBtnClick;
        reSignPanelConfirmBtn.OnClick -= ReSignPanelConfirmBtnClick;
        reSignPanelCancelBtn.OnClick -= ReSignPanelCancelBtnClick;
    }

    /// <summary>
    /// Called from Promotion.AnalysisData after prmDataDic and userDataDic are filled.
    /// </summary>
    protected override void InitData()
    {
        List<object> gift = prmDataDic["gift"] as List<object>;
        string json = null;
        for (int i = 0; i < gift.Count; i++)
        {
            // Each gift entry is re-serialized and read back as a key-to-count map. Keys go
            // through float.Parse and then to int, so a key of "2" gives award type 2.
            json = MiniJSON.Json.Serialize(gift[i]);
            List<Award> newGift = new List<Award>();
            Dictionary<string, object> dic = Util_zh.JsonToDic(json);
            foreach (string key in dic.Keys)
            {
                Award a = new Award();
                a.awardType = (AwardType)(int)float.Parse(key);
                a.awardNum = Convert.ToInt32(dic[key]);
                newGift.Add(a);
            }
            giftList.Add(newGift);
        }

        // Only the first 28 entries of each list are read; extra entries are ignored.
        string[] awardTypesStr = (prmDataDic["awardType"] as string).Split(',');
        string[] awardValuesStr = (prmDataDic["awardValue"] as string).Split(',');
        string[] payTypesStr = (prmDataDic["payType"] as string).Split(',');
        string[] payValuesStr = (prmDataDic["payValue"] as string).Split(',');
        string[] signInValuesStr = (userDataDic["signIn"] as string).Split(',');
        string[] reSignValuesStr = (userDataDic["reSignIn"] as string).Split(',');
        for (int i = 0; i < cycleDays; i++)
        {
            awardTypes[i] = int.Parse(awardTypesStr[i]);
            awardValues[i] = int.Parse(awardValuesStr[i]);
            payTypes[i] = int.Parse(payTypesStr[i]);
            payValues[i] = int.Parse(payValuesStr[i]);
            signIns[i] = int.Parse(signInValuesStr[i]);
            reSignIns[i] = int.Parse(reSignValuesStr[i]);
        }

        HandleData();
    }

    void HandleData()
    {
        // The claim button starts disabled and greyed, and the scan below re-enables it only if
        // some day has state 1.
        getSignInAwardBtn.enabled = false;
        getSignInAwardBtn.transform.FindChild("TextSprite").renderer.enabled = false;
        getSignInAwardBtn.GetComponent<tk2dSprite>().SetSprite("GetAwardBtnSprite_0");
        // Every write to CompleteNum goes through the base setter, which refreshes the new-hint
        // markers, so the count below fires it once per counted day. For example, states [2, 2, 1,
        // 0, ...] end with CompleteNum 3 and signIndex 2.
        CompleteNum = 0;
        for(int i=0;i<cycleDays;i++)
        {
            if(signIns[i] == 0)
            {
                resetDays++;
            }
            else
            {
                if(signIns[i]==1)
                {
                    signIndex = i;
                    getSignInAwardBtn.enabled = true;
                    getSignInAwardBtn.transform.FindChild("TextSprite").renderer.enabled = true;
                    getSignInAwardBtn.GetComponent<tk2dSprite>().SetSprite("GetAwardBtnSprite");
                }
                
                if(signIns[i]==1||signIns[i]==2)
                {
                    CompleteNum ++;
                }
            }
        }
        for (int i = 0; i < cycleDays; i++)
        {
            // States other than 1 and 2 are left out of all three counts. For example, re-sign
            // states [1, 2, 0, 1, ...] give total 3, pending 2 and done 1.
            if (reSignIns[i] == 1 || reSignIns[i] == 2)
            {
                totalReSignNum++;
                if (reSignIns[i] == 1)
                {
                    reSignNum++;
                }
                else if (reSignIns[i] == 2)
                {
                    hasReSignNum++;
                }
            }
        }
        // Re-signing is offered only while at least one day is pending.
        if (reSignNum <= 0)
        {
            reSignInBtn.enabled = false;
            reSignInBtn.transform.FindChild("TextSprite").renderer.enabled = false;
            reSignInBtn.GetComponent<tk2dSprite>().SetSprite("ResignBtnSprite_0");
        }
        else
        {
            reSignInBtn.enabled = true;
            reSignInBtn.transform.FindChild("TextSprite").renderer.enabled = true;
            reSignInBtn.GetComponent<tk2dSprite>().SetSprite("ResignBtnSprite");
        }
        infoPanelResetText.text = resetDays + " 天后重置签到";
        infoPanelReSignText.text = "已补签 " +hasReSignNum + "/" + totalReSignNum;
        InitPanel();
    }

    /// <summary>
    /// Must run only once per instance, since each call spawns 28 more cells into cubeBtnList. The
    /// circle check relies on its renderer starting disabled.
    /// </summary>
    void InitPanel()
    {
        PrmSignInBtn tmpCubeBtn = null;
        for (int i = 0; i < cycleDays; i++)
        {
            tmpCubeBtn = cubeBtnPre.Spawn();
            tmpCubeBtn.transform.SetParent(cubeContent);
            tmpCubeBtn.transform.localPosition = cubeInitPos + (i % cubeWidth) * Vector3.right * cubeOffset.x + (i / cubeWidth) * Vector3.up * cubeOffset.y;
            // The first day with state 1 gets the marker circle. Because the renderer is then
            // enabled, later days skip this check.
            if(!selectCircle.renderer.enabled)
            {
                if(signIns[i]==1)
                {
                    selectCircle.renderer.enabled = true;
                    // Offset 0.01 along negative z so the circle does not share the cell's depth.
                    selectCircle.position = tmpCubeBtn.transform.position + Vector3.back * 0.01f;
                }
            }
            tmpCubeBtn.SetState(signIns[i]);
            tmpCubeBtn.SetIndex(i);
            tmpCubeBtn.SetAward(awardTypes[i], awardValues[i]);
            cubeBtnList.Add(tmpCubeBtn);
        }
        // When no day has state 1, the marker falls back to the first day with state 2.
        if (!selectCircle.renderer.enabled)
        {
            for (int i = 0; i < cycleDays; i++)
            {
                if (signIns[i] == 2)
                {
                    selectCircle.renderer.enabled = true;
                    selectCircle.position = cubeBtnList[i].transform.position + Vector3.back * 0.01f;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Reached through Promotion.JudgeFreshData with new user data. Only the user state arrays are
    /// re-read, and the cells already in cubeBtnList are reused, so InitPanel must have run first.
    /// </summary>
    protected override void FreshData()
    {
        Debug.Log(MiniJSON.Json.Serialize(userDataDic));
      
        string[] signInValuesStr = (userDataDic["signIn"] as string).Split(',');
        string[] reSignValuesStr = (userDataDic["reSignIn"] as string).Split(',');
        for (int i = 0; i < cycleDays; i++)
        {
            signIns[i] = int.Parse(signInValuesStr[i]);
            reSignIns[i] = int.Parse(reSignValuesStr[i]);
            cubeBtnList[i].SetState(signIns[i]);
        }

        getSignInAwardBtn.enabled = false;
        getSignInAwardBtn.transform.FindChild("TextSprite").renderer.enabled = false;
        getSignInAwardBtn.GetComponent<tk2dSprite>().SetSprite("GetAwardBtnSprite_0");
        // All counters are zeroed before recounting, because the loops below only add to them.
        resetDays = 0;
        CompleteNum = 0;
        reSignNum = 0;
        hasReSignNum = 0;
        totalReSignNum = 0;
        for (int i = 0; i < cycleDays; i++)
        {
            if (signIns[i] == 0)
            {
                resetDays++;
            }
            else
            {
                if (signIns[i] == 1)
                {
                    signIndex = i;
                    getSignInAwardBtn.enabled = true;
                    getSignInAwardBtn.transform.FindChild("TextSprite").renderer.enabled = true;
                    getSignInAwardBtn.GetComponent<tk2dSprite>().SetSprite("GetAwardBtnSprite");
                }

                if (signIns[i] == 1 || signIns[i] == 2)
                {
                    CompleteNum ++;
                }
            }
        }
        for (int i = 0; i < cycleDays; i++)
        {
            if (reSignIns[i] == 1 || reSignIns[i] == 2)
            {
                totalReSignNum++;
                if (reSignIns[i] == 1)
                {
                    reSignNum++;
                }
                else if (reSignIns[i] == 2)
                {
                    hasReSignNum++;
                }
            }
        }
        if (reSignNum <= 0)
        {
            reSignInBtn.enabled = false;
            reSignInBtn.transform.FindChild("TextSprite").renderer.enabled = false;
            reSignInBtn.GetComponent<tk2dSprite>().SetSprite("ResignBtnSprite_0");
        }
        else
        {
            reSignInBtn.enabled = true;
            reSignInBtn.transform.FindChild("TextSprite").renderer.enabled = true;
            reSignInBtn.GetComponent<tk2dSprite>().SetSprite("ResignBtnSprite");
        }
        // Hiding the circle first lets the search below place it afresh. The break makes the first
        // day with state 1 win, then the first with state 2.
        selectCircle.renderer.enabled = false;
        for (int i = 0; i < cycleDays; i++)
        {
            if (!selectCircle.renderer.enabled)
            {
                if (signIns[i] == 1)
                {
                    selectCircle.renderer.enabled = true;
                    selectCircle.position = cubeBtnList[i].transform.position + Vector3.back * 0.01f;
                    break;
                }
            }
        }
        if (!selectCircle.renderer.enabled)
        {
            for (int i = 0; i < cycleDays; i++)
            {
                if (signIns[i] == 2)
                {
                    selectCircle.renderer.enabled = true;
                    selectCircle.position = cubeBtnList[i].transform.position + Vector3.back * 0.01f;
                    break;
                }
            }
        }
        infoPanelResetText.text = resetDays + " 天后重置签到";
        infoPanelReSignText.text = "已补签 " + hasReSignNum + "/" + totalReSignNum;
    }

    /// <summary>
    /// Shows or hides the panel by moving it one unit along z rather than deactivating it, so the
    /// handlers hooked in OnEnable stay attached.
    /// </summary>
    public override void ShowPanel(bool isShow)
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

    public void SignInCubeBtnClick(int index)
    {
        // Award types of 4 and up are treated as gift packs and shown from giftList at type minus
        // 10.
        if (awardTypes[index] >= 4)
        {
            PromotionManager.instance.ShowGiftBoxInfoPanel(cubeBtnList[index].transform.position, giftList[awardTypes[index] - 10]);
        }
    }

    void SignInBtnClick()
    {
        UISoundMgr.instance.PlayerBtnSound();
        // The request reads "4:" + id + ":" + day + ":0", for example "4:1001:5:0"; the re-sign
        // request ends in 1 instead. The day index is also passed as the parameter that comes back
        // to the callback.
        SvrEventReceiver.ReqEvent("4:" + prmID + ":" + signIndex + ":" + 0, SignInBtnClickCallBack, signIndex.ToString());
    }

    void SignInBtnClickCallBack(int flag,string param)
    {
        Debug.Log("flag:" + flag);
        // Flag 1 opens the award for the echoed day, and flag 0 shows an error hint; any other
        // flag does nothing.
        if (flag == 1)
        {
            int index = int.Parse(param);
            if(index >= 0)
            {
                // Types below 4 are a single currency-like award with a count; the rest open the
                // gift pack's award list.
                if (awardTypes[index] < 4)
                {
                    PromotionManager.instance.OpenGetAwardPanel(awardTypes[index], awardValues[index]);
                }
                else
                {
                    PromotionManager.instance.OpenGetAwardPanel(giftList[awardTypes[index] - 10]);
                }
            }
            
        }
        else if (flag == 0)
        {
            UIHintManager.instance.CreateHint("签到数据有误！！！");
        }
    }

    /// <summary>
    /// Picks the first pending re-sign day and fills the cost panel from its pay type and value.
    /// Pay type 1 shows the coin icon and 2 the diamond icon, while any other value keeps the icon
    /// already set. With no pending day, the panel is hidden.
    /// </summary>
    void ReSignBtnClick()
    {
        UISoundMgr.instance.PlayerBtnSound();
        resignIndex = -1;
        for (int i = 0; i < cycleDays; i++)
        {
            if (reSignIns[i] == 1)
            {
                resignIndex = i;
                break;
            }
        }
        if (resignIndex >= 0)
        {
            if (payTypes[resignIndex] == 1)
            {
                reSignPanel.FindChild("Info/PayTypeSprite").GetComponent<tk2dSprite>().SetSprite("coin");
            }
            else if (payTypes[resignIndex] == 2)
            {
                reSignPanel.FindChild("Info/PayTypeSprite").GetComponent<tk2dSprite>().SetSprite("diamond");
            }
            reSignPanel.FindChild("Info/PayTypeSprite/PayValueText").GetComponent<TextMesh>().text = payValues[resignIndex].ToString();
            reSignPanel.FindChild("Info/ReSignTextSprite/ReSignText").GetComponent<TextMesh>().text = "" + hasReSignNum + "/" + totalReSignNum;
            reSignPanel.gameObject.SetActive(true);
        }
        else
        {
            reSignPanel.gameObject.SetActive(false);
        }
    }

    void ReSignPanelConfirmBtnClick()
    {
        UISoundMgr.instance.PlayerBtnSound();
        SvrEventReceiver.ReqEvent("4:" + prmID + ":" + resignIndex + ":" + 1, ReSignPanelConfirmBtnClickCallBack,resignIndex.ToString());
    }

    void ReSignPanelConfirmBtnClickCallBack(int flag, string param)
    {
        if (flag == 1)
        {
            // Re-runs the panel setup so that it shows the next pending day or closes, based on
            // reSignIns as they stand when the callback runs.
            ReSignBtnClick();
            int index = int.Parse(param);
            if(index >= 0)
            {
                if (awardTypes[index] < 4)
                {
                    PromotionManager.instance.OpenGetAwardPanel(awardTypes[index], awardValues[index]);
                }
                else
                {
                    PromotionManager.instance.OpenGetAwardPanel(giftList[awardTypes[index] - 10]);
                }
            }
            
        }
        else if (flag == 0)
        {
            UIHintManager.instance.CreateHint("补签数据有误！！！");
        }
    }

    /// <summary>
    /// Closes the panel without sending anything; resignIndex keeps its value.
    /// </summary>
    void ReSignPanelCancelBtnClick()
    {
        UISoundMgr.instance.PlayerBtnSound();
        reSignPanel.gameObject.SetActive(false);
    }

}
