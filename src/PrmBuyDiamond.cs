/*
 * Builds a panel of cumulative diamond-purchase tasks and keeps it current. InitData parses
 * per-task targets, saved progress and reward lists from the inherited data dictionaries.
 * InitPanel then spawns one PrmBuyDiamondTaskBar per target and stacks them in a column. While
 * enabled, the panel listens to PrmDataSystem.UpdatePrmData, adds each matching amount to the
 * running total and re-clamps every unclaimed task. A bar's claim button calls back through the
 * static instance into GetAward, which marks the task with -1 and saves the comma-joined progress
 * under "taskCur".
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;
using System;

public class PrmBuyDiamond : PrmTask
{
    public Transform barContent;
    //bar 位置初始向量值
    private Vector3 barInitPos = new Vector3(0f, 1.08f, 0f);
    //bar 之间距离
    private Vector2 barOffset = new Vector2(0f, -0.93f);
    //奖励信息
    List<List<Award>> giftList = new List<List<Award>>();
    //任务个数
    public int taskCount;
    //任务目标值
    private int[] taskTargetValueArr;
    //任务当前值
    private int[] taskCurValueArr;
    //预设
    public PrmBuyDiamondTaskBar buyDiamondBarPre;
    /// <summary>
    /// Spawned bars in task order, indexed like taskTargetValueArr and giftList. InitPanel fills
    /// it, and UpdatePrmData and GetAward redraw through it.
    /// </summary>
    private PrmBuyDiamondTaskBar[] buyDiamondBarArr;
    //当前累计充值钻石值
    private int buyDiamondValue;

    public UIScrollableArea_zh scroll;

    public tk2dUIItem wantBuyBtn;

    public static PrmBuyDiamond instance;

    void Awake()
    {
        // Bars reach the panel only through this static reference, so their calls need Awake to
        // have run.
        instance = this;
    }

    void OnEnable()
    {
        // Each subscription here is undone in OnDisable, so re-enabling does not add a handler
        // twice.
        PrmDataSystem.UpdatePrmData += UpdatePrmData;
        wantBuyBtn.OnClick += BuyDiamoundBtnClick;
    }

    void OnDisable()
    {
        PrmDataSystem.UpdatePrmData -= UpdatePrmData;
        wantBuyBtn.OnClick -= BuyDiamoundBtnClick;
    }

    #region 数据刷新处理
    /// <summary>
    /// 更新预设类型的数据
    /// </summary>
    void UpdatePrmData(int type, float newData)
    {
        // Other promotion types share this event. Example: a total of 250 plus 100 gives 350; with
        // targets 300 and 500 the tasks become 300 (complete) and 350.
        if (type == prmType)
        {
            // Reset because each SetProgress below adds one for every task sitting exactly at its
            // target.
            CompleteNum = 0;
            buyDiamondValue += (int)newData;
            for (int i = 0; i < taskCount; i++)
            {
                //如果没有领取奖励
                if (taskCurValueArr[i] >= 0)
                {
                    // A value of -1 marks a claimed reward and is left alone. Other values are
                    // capped at the target, so a complete task matches it exactly.
                    if (buyDiamondValue >= taskTargetValueArr[i])
                    {
                        taskCurValueArr[i] = taskTargetValueArr[i];                        
                    }
                    else
                    {
                        taskCurValueArr[i] = buyDiamondValue;
                    }
                }
                // Claimed tasks are redrawn with -1. When the claimed one is the last bar,
                // SetProgress calls CompletePrm.
                buyDiamondBarArr[i].SetProgress(taskCurValueArr[i], taskTargetValueArr[i]);
            }
        }
    }

    protected override void InitData()
    {
        // "taskTgt" and "taskCur" are comma-separated integers. A non-numeric entry makes the
        // parse throw.
        buyDiamondValue = Convert.ToInt32(userDataDic["buyDiamondValue"]);

        string taskTargetValueStr = (prmDataDic["taskTgt"] as string);
        string taskCurValueStr = (userDataDic["taskCur"] as string);
        string[] taskTargetValueStrArr = taskTargetValueStr.Split(',');
        string[] taskCurValueStrArr = taskCurValueStr.Split(',');
        // The target list fixes the task count, and "taskCur" needs at least as many entries, e.g.
        // "300,800,1500" with "0,0,-1".
        taskCount = taskTargetValueStrArr.Length;
        taskTargetValueArr = new int[taskCount];
        taskCurValueArr = new int[taskCount];
        buyDiamondBarArr = new PrmBuyDiamondTaskBar[taskCount];
        for (int i = 0; i < taskCount; i++)
        {
            taskTargetValueArr[i] = int.Parse(taskTargetValueStrArr[i]);
            taskCurValueArr[i] = int.Parse(taskCurValueStrArr[i]);
        }

        // Each gift entry is reserialized to JSON and parsed into a dictionary of award-type keys
        // and amounts. Entry j becomes the rewards of task j, so at least taskCount entries are
        // needed.
        List<System.Object> ItemInfoList = prmDataDic["gift"] as List<System.Object>;
        string giftListInfoStr = null;
        System.Object infoObj = null;

        for (int j = 0; j < ItemInfoList.Count; j++)
        {
            infoObj = ItemInfoList[j];
            giftListInfoStr = Json.Serialize(infoObj);
            List<Award> giftList_j = new List<Award>();
            Dictionary<string, System.Object> giftListDic = Util_zh.JsonToDic(giftListInfoStr);

            foreach (string key in giftListDic.Keys)
            {
                Award award = new Award();
                // Parsing through float accepts keys written as "2" or "2.0"; both give award type
                // 2.
                award.awardType = (AwardType)(int)float.Parse(key);
                award.awardNum = Convert.ToInt32(giftListDic[key]);
                giftList_j.Add(award);
            }
            giftList.Add(giftList_j);
        }
        HandleData();
    }
    private void HandleData()
    {
        InitPanel();

    }

    /// <summary>
    /// 刷新任务面板
    /// </summary>
    private void InitPanel()
    {
        PrmBuyDiamondTaskBar barMod = null;
        string curStr = string.Empty;
        CompleteNum = 0;
        for (int i = 0; i < taskCount; i++)
        {
            barMod = buyDiamondBarPre.Spawn();
            barMod.transform.SetParent(barContent);
            // Bars stack downward as y = 1.08 + i × -0.93, so the third bar (i = 2) sits at -0.78.
            barMod.transform.localPosition = barInitPos + (float)i * Vector3.up * barOffset.y;
            barMod.attribute.taskName = "累计充值 " + taskTargetValueArr[i] + " 钻石";
            //如果没有领取奖励
            if (taskCurValueArr[i] >= 0)
            {
                //任务完成
                if (buyDiamondValue >= taskTargetValueArr[i])
                {
                    taskCurValueArr[i] = taskTargetValueArr[i];
                }
                else
                {
                    taskCurValueArr[i] = buyDiamondValue;
                }
            }
            // SetIndex must come first: it sets payText from the panel's targets and the barIndex
            // that SetProgress uses to spot the last bar.
            barMod.SetIndex(i);
            barMod.SetProgress(taskCurValueArr[i], taskTargetValueArr[i]);
            // InitAward, run from the bar's Start, reads this list, so it must be set before that
            // Start runs.
            barMod.attribute.awardList = giftList[i];
            buyDiamondBarArr[i] = barMod;
        }
        // Up to three bars use a fixed length; each bar beyond three adds 0.93. For example, five
        // tasks give 0.67 + 2 × 0.93 = 2.53. ShowPanel repeats this formula.
        if (taskCount < 4)
        {
            scroll.ContentLength = 1.01f;
        }
        else
        {
            scroll.ContentLength = 0.67f - ((taskCount - 3) * barOffset.y);
        }
    }

    /// <summary>
    /// 领取某个任务的奖励
    /// </summary>
    public void GetAward(int index)
    {
        // With -1 stored, SetProgress called without a target reuses the stored one and takes its
        // claimed branch. CompleteNum drops by one because that branch does not count the task.
        taskCurValueArr[index] = -1;
        CompleteNum--;
        buyDiamondBarArr[index].SetProgress(taskCurValueArr[index]);
        PromotionManager.instance.OpenGetAwardPanel(giftList[index]);
        string cur = string.Empty;
        // Rebuilds the string InitData parses: {-1, 800, 1200} becomes "-1,800,1200" once the
        // trailing comma is removed.
        for (int i = 0; i < taskCount; i++)
        {
            cur += taskCurValueArr[i] + ",";
        }
        cur = cur.Remove(cur.Length - 1);
        PrmDataSystem.FreshUserOtherData(prmType, "taskCur", cur);
    }
    private void BuyDiamoundBtnClick()
    {
        // Closes the promotion panel before delegating to UpBarManager's purchase handler.
        PromotionManager.instance.ClosePanel();
        UpBarManager.instance.BuyDiamondBtnClick();
    }

    #endregion
    public override void ShowPanel(bool isShow)
    {
        // Shows by moving the panel to its parent's origin and hides by shifting it one unit along
        // z. The GameObject stays active, so the event subscriptions remain. The scroll length is
        // reapplied on every show.
        if (isShow)
        {
            transform.localPosition = Vector3.zero;
            if (taskCount < 4)
            {
                scroll.ContentLength = 1.01f;
            }
            else
            {
                scroll.ContentLength = 0.67f - ((taskCount - 3) * barOffset.y);
            }
        }
        else
        {
            transform.localPosition = Vector3.forward;
        }
    }

    public int[] GetTaskTargetValueArr()
    {
        // Returns the live array, not a copy; bars use it to label their target.
        return taskTargetValueArr;
    }

}

/// <summary>
/// BuyDiamond具体的某个任务条
/// </summary>
public class PrmBuyDiamondTaskBar : PrmTaskBarMod
{
    /// <summary>
    /// Shows the bar's target followed by "Y", set in SetIndex.
    /// </summary>
    public tk2dTextMesh payText;

    void OnEnable()
    {
        getAwardBtn.OnClick += GetAward;
    }

    void OnDisable()
    {
        getAwardBtn.OnClick -= GetAward;        
    }

    private void GetAward()
    {
        // Forwards the claim with this bar's index, which SetIndex must already have set.
        PrmBuyDiamond.instance.GetAward(barIndex);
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
        // Only coin, diamond and manual get a sprite here, and other types keep the prefab's
        // sprite. Every award's amount is written. awardSprites and awardNumTexts need as many
        // slots as there are awards.
        for (int i = 0; i < attribute.awardList.Count; i++)
        {
            if (attribute.awardList[i].awardType == AwardType.coin)
            {
                awardSprites[i].SetSprite("coin");
            }
            else if (attribute.awardList[i].awardType == AwardType.diamond)
            {
                awardSprites[i].SetSprite("diamond");
            }
            else if (attribute.awardList[i].awardType == AwardType.manual)
            {
                awardSprites[i].SetSprite("GiftBox_big");
            }
            awardNumTexts[i].text = attribute.awardList[i].awardNum.ToString();
        }
    }

    public void SetIndex(int index)
    {
        barIndex = index;
        // Example: a target of 300 reads "300Y".
        payText.text = PrmBuyDiamond.instance.GetTaskTargetValueArr()[barIndex] + "Y";
    }

    /// <summary>
    /// curVaule picks the state. A value from 0 up to below the target is in progress, exactly the
    /// target is complete but unclaimed, and any negative value is claimed. A value above the
    /// target matches no branch. A totalValue of 0 means reuse the stored target, so a configured
    /// target of 0 also falls back to it.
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
            // Only this branch raises the panel's CompleteNum, which is why callers zero it before
            // redrawing every bar.
            PrmBuyDiamond.instance.CompleteNum++;
        }
        //完成并且领取
        else if (curVaule < 0)
        {
            attribute.curValue = curVaule;
            attribute.completeState = PrmTaskState.CompleteGot;
            getAwardBtn.gameObject.SetActive(false);
            completeStateSprite.renderer.enabled = true;
            completeStateSprite.SetSprite("GetAwardState_1");
            // Claiming the last task ends the promotion through CompletePrm, whatever the state of
            // earlier tasks.
            if (barIndex == (PrmBuyDiamond.instance.taskCount - 1))
            {
                PrmBuyDiamond.instance.CompletePrm();
            }
        }
    }

}
