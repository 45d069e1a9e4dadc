/*
 * Builds a panel of tasks counted in PVP first places, parsing targets, saved progress and rewards
 * in InitData and spawning one PrmFirstInPVPTaskBar per target in InitPanel. The count is read
 * once and not updated live. Each bar is stored right after its own SetProgress, because the next
 * bar looks at the previous one's state to decide whether to show real progress. GetAward marks a
 * claim with -1 and saves the joined progress under "taskCur". Each bar's gift button asks the
 * panel to show that task's rewards at the button's position.
 */
using UnityEngine;
using System;
using MiniJSON;
using System.Collections.Generic;

public class PrmFirstInPVP : PrmTask
{
    //bar 位置初始向量值
    private Vector3 barInitPos = new Vector3(0f, 0.9f, 0f);
    //bar 之间距离
    private Vector2 barOffset = new Vector2(0f, -0.93f);
    //奖励信息
    List<List<Award>> giftList = new List<List<Award>>();
    //容器父物体
    public Transform barContent;
    //任务个数
    public int taskCount;
    //任务目标值
    private int[] taskTargetValueArr;
    //任务当前值
    private int[] taskCurValueArr;
    //预设
    public PrmFirstInPVPTaskBar getFirstBarPre;
    /// <summary>
    /// Bars in task order. A slot is filled right after that bar's SetProgress, so bar i can read
    /// slot i - 1 but no later one.
    /// </summary>
    private PrmFirstInPVPTaskBar[] getFirstBarArr;
    //当前进度值
    private int getFirstValue;

    public UIScrollableArea_zh scroll;

    public static PrmFirstInPVP instance;

    void Awake()
    {
        instance = this;
    }

    protected override void InitData()
    {
        // No method in this class changes this after parsing.
        getFirstValue = Convert.ToInt32(userDataDic["getFirstValue"]);
        string taskTargetValueStr = (prmDataDic["taskTgt"] as string);
        string taskCurValueStr = (userDataDic["taskCur"] as string);
        string[] taskTargetValueStrArr = taskTargetValueStr.Split(',');
        string[] taskCurValueStrArr = taskCurValueStr.Split(',');
        // The target list fixes the task count, and "taskCur" needs at least as many
        // comma-separated entries or the parse loop throws.
        taskCount = taskTargetValueStrArr.Length;
        taskTargetValueArr = new int[taskCount];
        taskCurValueArr = new int[taskCount];
        getFirstBarArr = new PrmFirstInPVPTaskBar[taskCount];        
        for (int i = 0; i < taskCount; i++)
        {
            taskTargetValueArr[i] = int.Parse(taskTargetValueStrArr[i]);
            taskCurValueArr[i] = int.Parse(taskCurValueStrArr[i]);
        }

        // Gift entry j, reserialized to JSON, maps award-type keys to amounts and becomes task j's
        // rewards. Keys pass through float, so "3" and "3.0" both give type 3.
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
        PrmFirstInPVPTaskBar barMod = null;
        string curStr = string.Empty;
        CompleteNum = 0;
        for (int i = 0; i < taskCount; i++)
        {
            barMod = getFirstBarPre.Spawn();
            barMod.transform.SetParent(barContent);
            // Bars stack downward from 0.9 in steps of 0.93, e.g. the second bar (i = 1) sits at
            // -0.03.
            barMod.transform.localPosition = barInitPos + (float)i * Vector3.up * barOffset.y;
            barMod.attribute.taskName = "竞技模式获得 " + taskTargetValueArr[i] + " 次第一名";
            //如果没有领取奖励
            if (taskCurValueArr[i] >= 0)
            {
                //任务完成
                if (getFirstValue >= taskTargetValueArr[i])
                {
                    taskCurValueArr[i] = taskTargetValueArr[i];
                }
                else
                {
                    taskCurValueArr[i] = getFirstValue;
                }
            }
            // SetIndex must come first, because SetProgress uses barIndex to find the previous bar
            // and to detect the last one.
            barMod.SetIndex(i); 
            barMod.SetProgress(taskCurValueArr[i], taskTargetValueArr[i]);
            barMod.attribute.awardList = giftList[i];
            // Storing the bar after its SetProgress is what makes it visible to the next bar's
            // look-back.
            getFirstBarArr[i] = barMod;
        }

        // Fewer than three bars use a fixed length. From three up it is 1.07 plus 0.93 per bar
        // beyond three, e.g. five tasks give 2.93. ShowPanel uses the same formula.
        if (taskCount < 3)
        {
            scroll.ContentLength = 1.01f;
        }
        else
        {
            scroll.ContentLength = 1.07f - barOffset.y * (taskCount - 3);
        }
    }

    /// <summary>
    /// 领取某个任务的奖励
    /// </summary>
    public void GetAward(int index)
    {
        // -1 sends the target-less SetProgress call into its claimed branch. The joined result,
        // e.g. "-1,3,5", is saved under the key InitData reads.
        taskCurValueArr[index] = -1;
        CompleteNum--;
        getFirstBarArr[index].SetProgress(taskCurValueArr[index]);
        PromotionManager.instance.OpenGetAwardPanel(giftList[index]);
        string cur = string.Empty;
        for (int i = 0; i < taskCount; i++)
        {
            cur += taskCurValueArr[i] + ",";
        }
        cur = cur.Remove(cur.Length - 1);
        PrmDataSystem.FreshUserOtherData(prmType, "taskCur", cur);
    }

    /// <summary>
    /// 礼物按钮被点击时在该位置显示礼物信息
    /// </summary>
    public void GiftBoxBtnClick(int index, Vector3 pos)
    {
        // pos is the world position of the bar's gift button, so the info panel opens beside it.
        PromotionManager.instance.ShowGiftBoxInfoPanel(pos, giftList[index]);
    }

    public override void ShowPanel(bool isShow)
    {
        // Hides by moving one unit along z instead of deactivating; the scroll length is reapplied
        // on each show.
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

    public PrmFirstInPVPTaskBar[] GetBarArr()
    {
        // Returns the live array so a bar can inspect its neighbour; slots not yet filled are
        // null.
        return getFirstBarArr;
    }

}

/// <summary>
/// FirstInPVP具体的某个任务条
/// </summary>
public class PrmFirstInPVPTaskBar : PrmTaskBarMod
{
    public TextMesh taskNameText;
    public tk2dClippedSprite clip;
    public TextMesh progressText;
    public tk2dUIItem GiftBoxBtn;

    void OnEnable()
    {
        getAwardBtn.OnClick += GetAward;
        GiftBoxBtn.OnClick += GiftBoxBtnClick;
    }

    void OnDisable()
    {
        getAwardBtn.OnClick -= GetAward;
        GiftBoxBtn.OnClick -= GiftBoxBtnClick;
    }

    private void GetAward()
    {
        PrmFirstInPVP.instance.GetAward(barIndex);
    }

    void Start()
    {
        InitAward();
    }

    /// <summary>
    /// 初始化任务名称
    /// </summary>
    void InitAward()
    {
        // Runs from Start and shows the name InitPanel set right after spawning.
        taskNameText.text = attribute.taskName;
    }

    public void SetIndex(int index)
    {
        barIndex = index;
    }

    /// <summary>
    /// 设置进度条
    /// </summary>
    public void SetProgress(float curVaule, float totalValue = 0)
    {
        //如果target不是0那么说明这不是初始化不用更新值用原来的值
        if (totalValue == 0)
        {
            // A totalValue of 0 reuses the stored target, which GetAward relies on when redrawing
            // a claimed task.
            totalValue = attribute.targetValue;
        }
        else
        {
            attribute.targetValue = totalValue;
        }

        //还没完成
        if (curVaule >= 0 && curVaule < totalValue)
        {
            // A value from 0 up to below the target is in progress, exactly the target is complete
            // but unclaimed, and a negative value is claimed. A value above the target matches no
            // branch.
            attribute.curValue = curVaule;
            // While the previous task is still in progress, this one shows 0, so progress appears
            // one task at a time. Example: targets 1, 3 and 5 with 2 firsts give 1/1 complete,
            // then 2/3, then 0/5.
            if (barIndex > 0 && PrmFirstInPVP.instance.GetBarArr()[barIndex - 1].attribute.completeState == PrmTaskState.InProgress)
            {
                attribute.curValue = 0;
            }
            // curValue over targetValue, from 0 to 1; 2 of 3 gives about 0.67.
            attribute.progessValue = attribute.curValue / attribute.targetValue;
            progressText.text = attribute.curValue + "/" + attribute.targetValue;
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
            attribute.progessValue = 1;
            progressText.text = attribute.targetValue + "/" + attribute.targetValue;
            attribute.completeState = PrmTaskState.CompleteNoGet;
            getAwardBtn.gameObject.SetActive(true);
            completeStateSprite.renderer.enabled = false;
            // Only this branch raises CompleteNum, which InitPanel zeroes before drawing.
            PrmFirstInPVP.instance.CompleteNum++;
        }
        //完成并且领取
        else if (curVaule < 0)
        {
            attribute.curValue = curVaule;
            attribute.progessValue = 1;
            progressText.text = attribute.targetValue + "/" + attribute.targetValue;
            attribute.completeState = PrmTaskState.CompleteGot;
            getAwardBtn.gameObject.SetActive(false);
            completeStateSprite.renderer.enabled = true;
            completeStateSprite.SetSprite("GetAwardState_1");
            // Claiming the last task ends the promotion via CompletePrm.
            if (barIndex == (PrmFirstInPVP.instance.taskCount - 1))
            {
                PrmFirstInPVP.instance.CompletePrm();
            }
        }

        // The clip's x is progress minus one: 0 gives -1, 0.67 gives -0.33, and full gives 0. This
        // runs after every branch, so a value above the target reapplies the previous fraction.
        clip.ClipRect = new Rect(attribute.progessValue - 1, 0, 1, 1);
    }

    private void GiftBoxBtnClick()
    {
        PrmFirstInPVP.instance.GiftBoxBtnClick(barIndex, GiftBoxBtn.transform.position);
    }
}
