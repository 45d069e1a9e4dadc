/*
 * Tracks a running count of gifts given and shows a tiered list of reward tasks based on it.
 * InitData reads the stored count, the comma-separated targets, the saved per-task progress and
 * one award set per task, then InitPanel spawns one bar per task. Each PrmDataSystem.UpdatePrmData
 * event of this promotion's type adds to the count and refreshes every bar. A claim through
 * GetAward marks that task -1 and saves the progress list. Bars call back into the panel through
 * the static instance set in Awake.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DeviceUtil;
using MiniJSON;

public class PrmGiveGiftToFrd : PrmTask {

    public Transform barContent;
    public int taskCount;
    private int[] taskTargetValueArr;
    /// <summary>
    /// Per-task progress, clamped to its target; -1 marks a claimed reward, and every refresh loop
    /// skips negative entries so a claim is never overwritten.
    /// </summary>
    private int[] taskCurValueArr;
    public PrmGiveGiftToFrdTaskBar giveGiftBarPre;
    private PrmGiveGiftToFrdTaskBar[] giveGiftBarArr;
    private Vector3 barInitPos = new Vector3(0f, 0.9f, 0f);
    private Vector2 barOffset = new Vector2(0f, -0.93f);
    /// <summary>
    /// Running total of gifts given, seeded from saved user data and changed by each matching
    /// update event; every task is compared against this one total.
    /// </summary>
    private int giveGiftValue;
    /// <summary>
    /// One award list per task, in the same order as the targets, so giftList[i] belongs to bar i.
    /// </summary>
    private List<List<Award>> giftList = new List<List<Award>>(); 
    public UIScrollableArea_zh scroll;

    /// <summary>
    /// Set in Awake; the task bars use it to report claims, gift box clicks and completion counts.
    /// </summary>
    public static PrmGiveGiftToFrd instance;
    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        PrmDataSystem.UpdatePrmData += UpdatePrmData;
    }


    void OnDisable()
    {
        PrmDataSystem.UpdatePrmData -= UpdatePrmData;
    }

    void UpdatePrmData(int type, float newData)
    {
        if (type == prmType)
        {
            // Fractional amounts are truncated before they are added.
            giveGiftValue += (int)newData;
            // Reset so SetProgress can recount: each bar that lands in the complete-but-unclaimed
            // state adds one.
            CompleteNum = 0;
            for (int i = 0; i < taskCount; i++)
            {
                // Example with targets 5,10 and a total of 7: task 0 becomes 5 (claimable) and
                // task 1 becomes 7.
                if (taskCurValueArr[i] >= 0)
                {
                    if (giveGiftValue >= taskTargetValueArr[i])
                    {
                        taskCurValueArr[i] = taskTargetValueArr[i];
                    }
                    else
                    {
                        taskCurValueArr[i] = giveGiftValue;
                    }
                }
                giveGiftBarArr[i].SetProgress(taskCurValueArr[i], taskTargetValueArr[i]);
            }
        }
    }

    protected override void InitData()
    {
        // Expects taskCur to hold at least as many comma-separated integers as taskTgt; the target
        // string alone decides taskCount.
        giveGiftValue = Convert.ToInt32(userDataDic["giveGiftValue"]);

        string taskTgtValue = prmDataDic["taskTgt"] as string;
        string taskCurValue = userDataDic["taskCur"] as string;

        string[] taskTargetArr = taskTgtValue.Split(',');
        string[] taskCurArr = taskCurValue.Split(',');
        taskCount = taskTargetArr.Length;
        taskTargetValueArr = new int[taskCount];
        taskCurValueArr = new int[taskCount];
        giveGiftBarArr = new PrmGiveGiftToFrdTaskBar[taskCount];
        for (int i = 0; i < taskCount; i++)
        {
            taskTargetValueArr[i] = int.Parse(taskTargetArr[i]);
            taskCurValueArr[i] = int.Parse(taskCurArr[i]);
        }

        List<object> givegiftDataList = prmDataDic["gift"] as List<object>;

        string OneJsonStr = null;
        for (int i = 0; i < givegiftDataList.Count; i++)
        {
            // Each gift entry is turned back into JSON and reparsed into a dictionary whose keys
            // are award type numbers and whose values are amounts, e.g. key "2" with value 50
            // becomes AwardType 2 with amount 50.
            OneJsonStr = Json.Serialize(givegiftDataList[i]);
            List<Award> awardList = new List<Award>();
            Dictionary<string, object> awardDataDic = Util_zh.JsonToDic(OneJsonStr);
            foreach (string key in awardDataDic.Keys)
            {
                Award award;
                award = new Award();
                // Keys go through float first, so a key written as "3.0" still yields type 3.
                award.awardType = (AwardType)(int)float.Parse(key);
                award.awardNum = Convert.ToInt32(awardDataDic[key]);
                awardList.Add(award);
            }
            giftList.Add(awardList);
        }

        HandleData();
    }

    private void HandleData()
    {
        InitPanel();
    }



    private void InitPanel()
    {
        PrmGiveGiftToFrdTaskBar
            prmGiveGiftToFrdTaskBarTmp = null;
        CompleteNum = 0;
        for (int i = 0; i < taskCount; i++)
        {
            // Bars are spawned and stored in index order, which SetProgress relies on when bar i
            // reads bar i-1.
            prmGiveGiftToFrdTaskBarTmp = giveGiftBarPre.Spawn();
            prmGiveGiftToFrdTaskBarTmp.transform.SetParent(barContent);
            // Bars stack downward 0.93 apart starting at y 0.9, so bar 2 sits at y -0.96.
            prmGiveGiftToFrdTaskBarTmp.transform.localPosition =
                barInitPos + i * Vector3.up * barOffset.y;
            prmGiveGiftToFrdTaskBarTmp.attribute.taskName =
                "累计赠送 " + taskTargetValueArr[i] + " 礼包";

            // Same clamp as in UpdatePrmData; a saved -1 is left alone so the task stays claimed.
            if (taskCurValueArr[i] >= 0)
            {
                if (giveGiftValue >= taskTargetValueArr[i])
                {
                    taskCurValueArr[i] = taskTargetValueArr[i];
                }
                else
                {
                    taskCurValueArr[i] = giveGiftValue;
                }
            }

            prmGiveGiftToFrdTaskBarTmp.SetIndex(i);
            prmGiveGiftToFrdTaskBarTmp.SetProgress(taskCurValueArr[i],taskTargetValueArr[i]);
            prmGiveGiftToFrdTaskBarTmp.attribute.awardList = giftList[i];
            giveGiftBarArr[i] = prmGiveGiftToFrdTaskBarTmp;
        }
        // Fewer than three bars need no scrolling; from three on, each extra bar adds 0.93, e.g.
        // five tasks give 1.07 + 0.93 * 2 = 2.93.
        if (taskCount < 3)
        {
            scroll.ContentLength = 1.01f;
        }
        else
        {
            scroll.ContentLength = 1.07f - barOffset.y * (taskCount - 3);
        }
    }

    public void GetAward(int index)
    {
        // -1 is the claimed marker. SetProgress is called without a target, so the bar reuses its
        // stored one, shows the claimed state, and completes the promotion if it is the last bar.
        taskCurValueArr[index] = -1;
        // Removes the count this bar added when it entered the unclaimed state.
        CompleteNum--;

        giveGiftBarArr[index].SetProgress(taskCurValueArr[index]);

        PromotionManager.instance.OpenGetAwardPanel(giftList[index]);

        // Progress is saved as comma-joined values, e.g. 5,-1,7 for three tasks; the trailing
        // comma is removed below.
        string curValueStr = string.Empty;
        for (int i = 0; i < taskCount; i++)
        {
            curValueStr = curValueStr + taskCurValueArr[i] + ",";
        }
        curValueStr = curValueStr.Remove(curValueStr.Length - 1);

        PrmDataSystem.FreshUserOtherData(prmType, "taskCur", curValueStr);
    }

    public void GiftBoxBtnClick(int index, Vector3 pos)
    {
        PromotionManager.instance.
            ShowGiftBoxInfoPanel(pos, giftList[index]);
    }

    public override void ShowPanel(bool isShow)
    {
        if (isShow)
        {
            // Hiding moves the panel one unit along z instead of deactivating it, so OnDisable is
            // not called and the update subscription stays active.
            transform.localPosition = Vector3.zero;

            // Same content length rule as InitPanel, reapplied each time the panel is shown.
            if (taskCount < 3)
            {
                scroll.ContentLength = 1.01f;
            }
            else
            {
                scroll.ContentLength = 1.07f - barOffset.y * (taskCount - 3);
            }
        }
        else
        {
            transform.localPosition = Vector3.forward;
        }
    }
    /// <summary>
    /// Each bar uses this to read the state of the bar before it.
    /// </summary>
    public PrmGiveGiftToFrdTaskBar[] GetBarArr()
    {
        return giveGiftBarArr;
    }
}
