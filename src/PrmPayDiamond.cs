/*
 * Shows tiered reward tasks for diamonds spent since the promotion started. The first time, shown
 * by a negative saved value, InitData fixes a baseline from the account's used-diamond count;
 * after that, progress is the current count minus that baseline. InitPanel spawns one bar per
 * target. Every change to the account's used-diamond value recomputes all bars from the account.
 * GetAward marks a tier claimed with -1 and saves the progress list, and bars call back through
 * the static instance set in Awake.
 */
using UnityEngine;
using System;
using DeviceUtil;
using MiniJSON;
using System.Collections.Generic;

public class PrmPayDiamond : PrmTask {
    public Transform barContent;
    public int taskCount;
    private int[] taskTargetValueArr;
    /// <summary>
    /// -1 marks a claimed tier; the clamp loops skip negative entries so claims survive refreshes.
    /// </summary>
    private int[] taskCurValueArr;
    public PrmPayDiamondTaskBar payDiamondBarPre;
    private PrmPayDiamondTaskBar[] payDiamondBarArr;
    private Vector3 barInitPos = new Vector3(0f, 0.9f, 0f);
    private Vector2 barOffset = new Vector2(0f, -0.93f);
    private List<List<Award>> giftList = new List<List<Award>>();
    public UIScrollableArea_zh scroll;
    /// <summary>
    /// Used-diamond count at the moment the promotion first ran; a negative saved value means it
    /// has not been captured yet.
    /// </summary>
    private int payDiamondInitValue;
    /// <summary>
    /// Diamonds spent since the baseline, e.g. a baseline of 120 and a current count of 170 give
    /// 50.
    /// </summary>
    private int payDiamondValue;

    public static PrmPayDiamond instance;
    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        // Subscribed only while enabled; ShowPanel hides by moving along z, so hiding keeps this
        // subscription.
        AccountInformation.Instance.ValueUpdateEvent += OnValueUpdateEventArgs;
    }


    void OnDisable()
    {
        AccountInformation.Instance.ValueUpdateEvent -= OnValueUpdateEventArgs;
    }

    protected override void InitData()
    {
        payDiamondInitValue = Convert.ToInt32(userDataDic["payDiamondInitValue"]);
        

        // First run: capture the current count and save it, so later sessions measure from the
        // same point.
        if (payDiamondInitValue < 0)
        {
            payDiamondInitValue = AccountInformation.Instance.Diamonds_used;
            PrmDataSystem.FreshUserOtherData(prmType, "payDiamondInitValue", payDiamondInitValue);
        }

        payDiamondValue = AccountInformation.Instance.Diamonds_used - payDiamondInitValue;

        string taskTgtValue = prmDataDic["taskTgt"] as string;
        string taskCurValue = userDataDic["taskCur"] as string;

        // Expects taskCur to have at least as many entries as taskTgt; the targets alone set
        // taskCount.
        string[] taskTargetArr = taskTgtValue.Split(',');
        string[] taskCurArr = taskCurValue.Split(',');
        taskCount = taskTargetArr.Length;
        taskTargetValueArr = new int[taskCount];
        taskCurValueArr = new int[taskCount];
        payDiamondBarArr = new PrmPayDiamondTaskBar[taskCount];
        for (int i = 0; i < taskCount; i++)
        {
            taskTargetValueArr[i] = int.Parse(taskTargetArr[i]);
            taskCurValueArr[i] = int.Parse(taskCurArr[i]);
        }

        List<object> givegiftDataList = prmDataDic["gift"] as List<object>;

        string OneJsonStr = null;
        for (int i = 0; i < givegiftDataList.Count; i++)
        {
            // Each gift entry is reserialized and parsed so its keys become award type numbers
            // (read through float, so "3" and "3.0" both yield 3) and its values become amounts.
            OneJsonStr = Json.Serialize(givegiftDataList[i]);
            List<Award> awardList = new List<Award>();
            Dictionary<string, object> awardDataDic = Util_zh.JsonToDic(OneJsonStr);
            foreach (string key in awardDataDic.Keys)
            {
                Award award;
                award = new Award();
                award.awardType = (AwardType)(int)float.Parse(key);
                award.awardNum = Convert.ToInt32(awardDataDic[key]);
                awardList.Add(award);
            }
            // giftList[i] belongs to tier i and is used by InitPanel, GetAward and the gift box
            // preview.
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
        PrmPayDiamondTaskBar
            prmPayDiamondTaskBarTmp = null;
        CompleteNum = 0;
        for (int i = 0; i < taskCount; i++)
        {
            // Bars are spawned and stored in order, so bar i can read bar i-1 in SetProgress.
            prmPayDiamondTaskBarTmp = payDiamondBarPre.Spawn();
            prmPayDiamondTaskBarTmp.transform.SetParent(barContent);
            prmPayDiamondTaskBarTmp.transform.localPosition =
                barInitPos + i * Vector3.up * barOffset.y;
            prmPayDiamondTaskBarTmp.attribute.taskName =
                "累计消耗 " + taskTargetValueArr[i] + " 钻石";

            // Clamp progress to the target, e.g. 50 spent against targets 30 and 100 gives 30
            // (claimable) and 50; claimed -1 entries are skipped.
            if (taskCurValueArr[i] >= 0)
            {
                if (payDiamondValue >= taskTargetValueArr[i])
                {
                    taskCurValueArr[i] = taskTargetValueArr[i];
                }
                else
                {
                    taskCurValueArr[i] = payDiamondValue;
                }
            }

            prmPayDiamondTaskBarTmp.SetIndex(i);
            prmPayDiamondTaskBarTmp.SetProgress(taskCurValueArr[i], taskTargetValueArr[i]);
            prmPayDiamondTaskBarTmp.attribute.awardList = giftList[i];
            payDiamondBarArr[i] = prmPayDiamondTaskBarTmp;
        }
        // Up to two rows need no scrolling; each row past three adds 0.93 to 1.07, so four rows
        // give 2.0.
        if (taskCount < 3)
        {
            scroll.ContentLength = 1.01f;
        }
        else
        {
            scroll.ContentLength = 1.07f - barOffset.y * (taskCount - 3);
        }
    }


    private void OnValueUpdateEventArgs(object obj, ValueUpdateEventArgs valueUpdateEventArgs)
    {
        // Only a real change of the used-diamond key triggers a refresh; the event's values
        // themselves are not used.
        if (valueUpdateEventArgs.key == "Diamond_used" && valueUpdateEventArgs.oldValue != valueUpdateEventArgs.newValue)
        {
            FreshPanelData();
        }
    }

    private void FreshPanelData()
    {
        // Recomputed from the account rather than added to, so progress always equals spending
        // since the baseline.
        payDiamondValue = AccountInformation.Instance.Diamonds_used - payDiamondInitValue;
        // Reset so that bars entering the unclaimed state recount it.
        CompleteNum = 0;
        for (int i = 0; i < taskCount; i++)
        {
            if (taskCurValueArr[i] >= 0)
            {
                if (payDiamondValue >= taskTargetValueArr[i])
                {
                    taskCurValueArr[i] = taskTargetValueArr[i];
                }
                else
                {
                    taskCurValueArr[i] = payDiamondValue;
                }
            }

            payDiamondBarArr[i].SetProgress(taskCurValueArr[i], taskTargetValueArr[i]);
        }
    }


    public void GetAward(int index)
    {

        // SetProgress without a target reuses the bar's stored one and shows the claimed state;
        // claiming the last tier completes the promotion.
        taskCurValueArr[index] = -1;
        // Removes the count the bar added when it became claimable.
        CompleteNum--;

        payDiamondBarArr[index].SetProgress(taskCurValueArr[index]);

        PromotionManager.instance.OpenGetAwardPanel(giftList[index]);

        // Saved as comma-joined values, e.g. 30,-1,50; the trailing comma is stripped below.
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

    /// <summary>
    /// Shown at the origin with the same content length rule as InitPanel; hidden by moving one
    /// unit along z.
    /// </summary>
    public override void ShowPanel(bool isShow)
    {
        if (isShow)
        {
            transform.localPosition = Vector3.zero;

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

    public PrmPayDiamondTaskBar[] GetBarArr()
    {
        return payDiamondBarArr;
    }
}
