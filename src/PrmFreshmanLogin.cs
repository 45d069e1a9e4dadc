/*
 * Shows a seven-day login reward panel. InitData parses a per-day status list from "loginArr" and
 * seven reward lists from "gift", and InitPanel spawns one PrmFreshmanLoginTaskBar per day. Bars
 * show status 0 as in progress, 1 as complete and unclaimed, and a negative status as claimed.
 * Claims go to the server through SvrEventReceiver; the reply only opens the award panel or a
 * hint. The bars change when FreshData rereads "loginArr" and redraws the existing bars. The panel
 * counts CompleteNum itself, since this bar's SetProgress never touches it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MiniJSON;

public class PrmFreshmanLogin : PrmTask
{
    /// <summary>
    /// Fixes both the days parsed and the bars spawned; "loginArr" and "gift" each need at least
    /// seven entries.
    /// </summary>
    private const int cycleDays = 7;

    //bar 位置初始向量值
    private Vector3 barInitPos = new Vector3(0f, 1.76f, 0f);
    //bar 之间距离
    private Vector2 barOffset = new Vector2(0f, -0.83f);
    //奖励信息
    List<List<Award>> giftList = new List<List<Award>>();
    //容器父物体
    public Transform barContent;
    //登录数数据
    private int[] loginsArr = new int[cycleDays];
    //预设
    public PrmFreshmanLoginTaskBar loginBarPre;
    /// <summary>
    /// Filled by InitPanel. FreshData reuses these bars, so InitPanel must run first.
    /// </summary>
    private PrmFreshmanLoginTaskBar[] loginBarArr = new PrmFreshmanLoginTaskBar[cycleDays];

    public UIScrollableArea_zh scroll;

    private DateTime today;
    private DateTime loginDay;

    public static PrmFreshmanLogin instance;

    void Awake()
    {
        instance = this;
    }

    protected override void InitData()
    {
        string loginsStr = (userDataDic["loginArr"] as string);
        string[] loginsStrArr = loginsStr.Split(',');
        for (int i = 0; i < cycleDays; i++)
        {
            loginsArr[i] = int.Parse(loginsStrArr[i]);
        }

        List<System.Object> ItemInfoList = prmDataDic["gift"] as List<System.Object>;
        string giftListInfoStr = null;
        System.Object infoObj = null;

        // Entry i, reserialized to JSON, maps award-type keys to amounts or item numbers and
        // becomes day i's rewards. Keys pass through float, so "5" and "5.0" both give type 5.
        for (int i = 0; i < ItemInfoList.Count; i++)
        {
            infoObj = ItemInfoList[i];
            giftListInfoStr = Json.Serialize(infoObj);
            List<Award> giftList_i = new List<Award>();
            Dictionary<string, System.Object> giftListDic = Util_zh.JsonToDic(giftListInfoStr);

            foreach (string key in giftListDic.Keys)
            {
                Award award = new Award();
                award.awardType = (AwardType)(int)float.Parse(key);
                award.awardNum = Convert.ToInt32(giftListDic[key]);
                giftList_i.Add(award);
            }
            giftList.Add(giftList_i);
        }

        HandleData();
    }
    private void HandleData()
    {      
        InitPanel();
    }

    /// <summary>
    /// 进行面板的初始化
    /// </summary>
    private void InitPanel()
    {
        PrmFreshmanLoginTaskBar barMod = null;
        CompleteNum = 0;
        for (int i = 0; i < cycleDays; i++)
        {
            barMod = loginBarPre.Spawn();
            barMod.transform.SetParent(barContent);
            // Days stack downward from 1.76 in steps of 0.83, so the seventh day (i = 6) sits at
            // -3.22.
            barMod.transform.localPosition = barInitPos + (float)i * Vector3.up * barOffset.y;
            barMod.SetIndex(i);
            // A target of 1 turns each day status into a bar state. SetIndex comes first so the
            // last-day check sees the right index.
            barMod.SetProgress(loginsArr[i], 1);
            barMod.attribute.awardList = giftList[i];
            loginBarArr[i] = barMod;
            // Counts days that are complete but unclaimed, since the bar does not count them.
            if (loginsArr[i] == 1)
            {
                CompleteNum++;
            }
        }
        // Seven bars give a fixed length of 0.68 + 2 × 0.83 = 2.34; FreshData and ShowPanel set
        // the same value.
        scroll.ContentLength = 0.68f - barOffset.y * 2;
    }

    public void ReceiveBtnClick(int index)
    {
        // The request joins 4, prmID and the day index with colons, e.g. "4:12:3" for day index 3
        // in promotion 12. The index comes back as the callback parameter.
        SvrEventReceiver.ReqEvent(string.Format("{0}:{1}:{2}", 4, prmID, index), ReceiveBtnClickCallBack, index.ToString());
    }

    private void ReceiveBtnClickCallBack(int flag, string param)
    {
        // A flag of 1 opens the award panel for the day in param, 0 shows an error hint, and any
        // other flag does nothing. No day status changes here.
        if (flag == 1)
        {
            PromotionManager.instance.OpenGetAwardPanel(giftList[int.Parse(param)]);
        }
        else if (flag == 0)
        {
            UIHintManager.instance.CreateHint("领取数据错误！！！");
        }
    }

    /// <summary>
    /// Redraws the existing bars in place rather than spawning new ones, and rebuilds CompleteNum
    /// from zero with the same count as InitPanel.
    /// </summary>
    protected override void FreshData()
    {
        string loginsStr = (userDataDic["loginArr"] as string);
        string[] loginsStrArr = loginsStr.Split(',');
        for (int i = 0; i < cycleDays; i++)
        {
            loginsArr[i] = int.Parse(loginsStrArr[i]);
        }        
        
        CompleteNum = 0;       
        for (int i = 0; i < cycleDays; i++)
        {
            loginBarArr[i].SetIndex(i);
            loginBarArr[i].SetProgress(loginsArr[i], 1);

            if (loginsArr[i] == 1)
            {
                CompleteNum++;
            }
        }
        scroll.ContentLength = 0.68f - barOffset.y * 2;
    }

    public override void ShowPanel(bool isShow)
    {
        // Hides by moving one unit along z rather than deactivating; the content length is
        // reapplied on each show.
        if (isShow)
        {
            transform.localPosition = Vector3.zero;
            scroll.ContentLength = 0.68f - barOffset.y * 2;
        }
        else
        {
            transform.localPosition = Vector3.forward;
        }
    }

}

/// <summary>
/// FreshmanLogin具体的某个任务条
/// </summary>
public class PrmFreshmanLoginTaskBar : PrmTaskBarMod
{
    /// <summary>
    /// Must match the panel's seven days; the bar at index 6 counts as the last.
    /// </summary>
    private const int cycleDays = 7;

    public TextMesh DayIndexText;
    
    void OnEnable()
    {
        getAwardBtn.OnClick += GetAward;
    }

    void OnDisable()
    {
        getAwardBtn.OnClick -= GetAward;
    }

    void GetAward()
    {
        // The panel asks the server; this bar stays unchanged until the panel redraws it.
        PrmFreshmanLogin.instance.ReceiveBtnClick(barIndex);
    }

    void Start()
    {
        InitAward();
    }

    /// <summary>
    /// 初始化任务的具体奖励数量
    /// </summary>
    void InitAward()
    {
        // Runs from Start, so awardList must be set before then. Each award switches on one sprite
        // slot, and slots beyond the award count keep their prefab state. For coin, diamond and
        // manual, awardNum is an amount; for the other types it selects the item, its sprite and
        // the shown name.
        for (int i = 0; i < attribute.awardList.Count; i++)
        {
            awardSprites[i].gameObject.SetActive(true);
            if (attribute.awardList[i].awardType == AwardType.coin)
            {
                awardSprites[i].SetSprite("coin");
                awardNumTexts[i].text = attribute.awardList[i].awardNum.ToString();
            }
            else if (attribute.awardList[i].awardType == AwardType.diamond)
            {
                awardSprites[i].SetSprite("diamond");
                awardNumTexts[i].text = attribute.awardList[i].awardNum.ToString();
            }
            else if (attribute.awardList[i].awardType == AwardType.manual)
            {
                awardSprites[i].SetSprite("manual");
                awardNumTexts[i].text = attribute.awardList[i].awardNum.ToString();
            }
            else if (attribute.awardList[i].awardType == AwardType.pet)
            {
                // Pet icons borrow the pet prefab's sprite collection at scale 1.18. The name
                // lookup adds one, so awardNum 2 reads the entry for MOUNTID 3.
                awardSprites[i].Collection = PetManager.instance.petItemPre.petSprite.Collection;
                awardSprites[i].scale = new Vector3(1.18f, 1.18f, 1f);
                awardSprites[i].SetSprite("PetHead_" + attribute.awardList[i].awardNum);
                awardNumTexts[i].text = Singleton<LoadingResources>.Instance.MountInfoData[(MOUNTID)(attribute.awardList[i].awardNum + 1)].Name;
            }
            else if (attribute.awardList[i].awardType == AwardType.cloth)
            {
                awardSprites[i].Collection = ClothesManager.instance.ClothesPrefab.img.Collection;
                awardSprites[i].scale = new Vector3(0.84f, 0.84f, 1f);
                awardSprites[i].SetSprite("Clothes_" + attribute.awardList[i].awardNum);
                // Clothes count from 1: awardNum 3 goes through assort index 2 to a cloth ID and
                // then a table ID whose name is shown, while the sprite is "Clothes_3".
                ClothID _id = ClothesManager.instance.GetClothIDFromAssort(attribute.awardList[i].awardNum - 1);
                ClothID id = (ClothID)ClothesManager.instance.GetTableDataId((int)_id);                
                awardNumTexts[i].text = ClothesManager.instance.costumeBodyData[id].name;
            }
            else if (attribute.awardList[i].awardType == AwardType.hat)
            {
                awardSprites[i].Collection = ClothesManager.instance.ClothesPrefab.img.Collection;
                awardSprites[i].scale = new Vector3(0.84f, 0.84f, 1f);
                awardSprites[i].SetSprite("Hat_" + attribute.awardList[i].awardNum);
                // Hats and faces likewise index their ID lists with awardNum - 1, so awardNum 1
                // reads the first entry.
                awardNumTexts[i].text = Singleton<LoadingResources>.Instance.costumeHeadData[HatsManager.instance.headIDs[attribute.awardList[i].awardNum - 1]].name;
            }
            else if (attribute.awardList[i].awardType == AwardType.face)
            {
                awardSprites[i].Collection = ClothesManager.instance.ClothesPrefab.img.Collection;
                awardSprites[i].scale = new Vector3(0.84f, 0.84f, 1f);
                awardSprites[i].SetSprite("HeadWear_" + attribute.awardList[i].awardNum);
                awardNumTexts[i].text = Singleton<LoadingResources>.Instance.costumeFaceData[FacesManager.instance.faceIDs[attribute.awardList[i].awardNum - 1]].name;
            }
            else if (attribute.awardList[i].awardType == AwardType.effect)
            {
                awardSprites[i].Collection = ClothesManager.instance.ClothesPrefab.img.Collection;
                awardSprites[i].scale = new Vector3(0.84f, 0.84f, 1f);
                awardSprites[i].SetSprite("Effect_" + attribute.awardList[i].awardNum);
                // Effects cast awardNum straight to an ID, with no offset.
                awardNumTexts[i].text = Singleton<LoadingResources>.Instance.costumeExhaustData[(ExhaustAccessoryID)attribute.awardList[i].awardNum].name;
            }
        }
    }

    /// <summary>
    /// 传入索引号
    /// </summary>
    public void SetIndex(int index)
    {
        barIndex = index;
        // Days are shown from 1, so index 0 reads day 1.
        DayIndexText.text = string.Format("登录第{0}天奖励 !", barIndex + 1);
    }

    /// <summary>
    /// A value from 0 up to below the target is in progress, exactly the target is complete but
    /// unclaimed, and a negative value is claimed. A totalValue of 0 reuses the stored target.
    /// </summary>
    public void SetProgress(float curVaule, float totalValue = 0)
    {
        //如果target不是0那么说明这不是初始化不用更新值用原来的值
        if (totalValue == 0)
        {
            totalValue = attribute.targetValue;
        }
        else
        {
            attribute.targetValue = totalValue;
        }

        //还没完成
        if (curVaule >= 0 && curVaule < totalValue)
        {
            attribute.curValue = curVaule;
            attribute.completeState = PrmTaskState.InProgress;
            getAwardBtn.gameObject.SetActive(false);
            completeStateSprite.renderer.enabled = true;
            //触发窗口的已完成图片
            completeStateSprite.SetSprite("GetAwardState_-1");
        }
        //完成了 没有领取
        else if (curVaule == totalValue)
        {
            attribute.curValue = curVaule;
            attribute.completeState = PrmTaskState.CompleteNoGet;
            getAwardBtn.gameObject.SetActive(true);
            completeStateSprite.renderer.enabled = false;            
        }
        //完成并且领取
        else if (curVaule < 0)
        {
            attribute.curValue = curVaule;
            attribute.completeState = PrmTaskState.CompleteGot;
            getAwardBtn.gameObject.SetActive(false);
            completeStateSprite.renderer.enabled = true;
            completeStateSprite.SetSprite("GetAwardState_1");
            // Claiming the seventh day ends the promotion through CompletePrm, whatever the state
            // of earlier days.
            if (barIndex + 1 == cycleDays)
            {
                PrmFreshmanLogin.instance.CompletePrm();
            }
        }
    }

}
