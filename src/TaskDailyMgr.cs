/*
 * Fills and maintains the daily task list, its overall activity meter and its gift box.
 * InitTaskBar spawns one row per daily task ID except the last. It loads each row's saved progress
 * and counts rows that are done or claimed into completeTask. DailyEvent refreshes rows still in
 * progress. A claim writes -1 into save data and uploads it. The gift box pays 20 diamonds and
 * becomes usable once completeTask reaches totalActivity.
 */
using UnityEngine;
using System.Collections.Generic;

public class TaskDailyMgr : TaskManagerBase
{
    public tk2dClippedSprite completeProgressClip;
    public TextMesh completeProgressText;

    public tk2dUIItem giftBoxBtn;

    /// <summary>
    /// The count of completed tasks that fills the meter and enables the gift box.
    /// </summary>
    private int totalActivity = 5;

    List<int> dailyTaskID;

    private int _completeTask;
    /// <summary>
    /// Once a negative value is stored, every later assignment is ignored. Non-negative values only
    /// raise the count; a lower value is dropped. Each accepted value is saved, shown as count/5
    /// and drawn on the meter, so 3 gives clip x -0.4; reaching 5 enables the gift box and makes it
    /// white. A negative value is saved and shows a full 5/5 meter, and the gift box is disabled
    /// and greyed.
    /// </summary>
    private int completeTask
    {
        set
        {
            if (_completeTask >= 0)
            {
                if (value >= 0)
                {
                    if (value >= _completeTask)
                    {
                        _completeTask = value;
                        LoadingSaveData.GetInstance().dailyTaskSaveData.completeTaskNumber = _completeTask;
                        completeProgressText.text = _completeTask + "/" + totalActivity;
                        completeProgressClip.ClipRect = new Rect(_completeTask * 1.0f / totalActivity * 1.0f - 1, 0, 1, 1);

                        if (_completeTask >= totalActivity)
                        {
                            giftBoxBtn.enabled = true;
                            giftBoxBtn.GetComponent<tk2dSprite>().color = Color.white;
                        }
                    }
                }
                else
                {
                    _completeTask = value;

                    LoadingSaveData.GetInstance().dailyTaskSaveData.completeTaskNumber = _completeTask;

                    completeProgressText.text = totalActivity + "/" + totalActivity;
                    completeProgressClip.ClipRect = new Rect(0, 0, 1, 1);

                    giftBoxBtn.enabled = false;
                    giftBoxBtn.GetComponent<tk2dSprite>().color = new Color(0.75f, 0.75f, 0.75f, 1);
                }
            }
        }

        get
        {
            return _completeTask;
        }
    }

    /// <summary>
    /// Draws the meter from the default count of 0 before any save data is read. InitPos and
    /// singlePageLine set the layout the base class uses.
    /// </summary>
    void Awake()
    {
        InitPos = new Vector3(0, 1.47f, 0);

        singlePageLine = 4.9f;

        completeProgressText.text = completeTask + "/" + totalActivity;
        completeProgressClip.ClipRect = new Rect(_completeTask * 1.0f / totalActivity * 1.0f - 1, 0, 1, 1);
    }

    void OnEnable()
    {
        DailyActiveManager.DailyEvent += FreshData;
        giftBoxBtn.OnClick += GiftBoxBtnClick;
    }

    void OnDisable()
    {
        DailyActiveManager.DailyEvent -= FreshData;
        giftBoxBtn.OnClick -= GiftBoxBtnClick;
    }

    public override void InitTaskBar()
    {
        dailyTaskID = DailyActiveManager.instance.InitDailyTaskID();

        TaskBar tmpTaskBar = null;
        // The final ID gets no row, so the loop and the rows cover Count - 1 tasks.
        taskBarTotalNum = dailyTaskID.Count - 1;

        int count = 0;
        // Slot [5][0] of the save data holds the meter count. If it was saved as -1, the later
        // completeTask = count is ignored.
        completeTask = LoadingSaveData.GetInstance().dailyTaskSaveData.dailyTaskData[5][0];

        for (int i = 0; i < taskBarTotalNum; i++)
        {
            TaskDailyData dailyData = DailyActiveManager.instance.InitDailyTask(i, dailyTaskID[i]);

            tmpTaskBar = taskPre.Spawn(transform.position + Vector3.forward);
            tmpTaskBar.transform.SetParent(Content);

            tmpTaskBar.taskTypeIndex = i;
            tmpTaskBar.taskType = taskType;
            tmpTaskBar.taskGoalType = dailyData.taskGoalType;
            tmpTaskBar.TaskNameStr = dailyData.taskIntro;

            // Goal is set before completeValue, so the setter clamps and classifies against the
            // right target.
            tmpTaskBar.goal = dailyData.taskTarget;
            tmpTaskBar.completeValue = LoadingSaveData.GetInstance().dailyTaskSaveData.dailyTaskData[i][dailyTaskID[i]];
            tmpTaskBar.awardList = dailyData.awardList;

            // Counts rows that reached their goal or read as negative, meaning claimed.
            if (tmpTaskBar.completeValue >= tmpTaskBar.goal || tmpTaskBar.completeValue < 0)
            {
                count++;
            }

            taskBarList.Add(tmpTaskBar);
        }

        completeTask = count;

        InitScroll();
    }

    /// <summary>
    /// Acts only for indices below taskBarTotalNum. Rows at their goal or claimed are skipped, so
    /// each task adds to completeTask at most once through this path. A row that reaches its goal
    /// here adds one to the meter, and then the list is re-sorted.
    /// </summary>
    void FreshData(int type)
    {
        if (type < taskBarTotalNum)
        {
            for (int i = 0; i < taskBarTotalNum; i++)
            {
                if (taskBarList[i].taskTypeIndex == type && taskBarList[i].completeValue >= 0 && taskBarList[i].completeValue < taskBarList[i].goal)
                {
                    TaskDailyData dailyData = DailyActiveManager.instance.InitDailyTask(type, dailyTaskID[type]);

                    taskBarList[i].TaskNameStr = dailyData.taskIntro;
                    taskBarList[i].goal = dailyData.taskTarget;
                    taskBarList[i].completeValue = DailyActiveManager.instance.ThisTaskSchedule(type, dailyTaskID[type]);

                    if (taskBarList[i].completeValue >= taskBarList[i].goal)
                    {
                        completeTask++;
                    }
                }
            }

            ListSort();
        }
    }

    /// <summary>
    /// Setting completeValue to -1 puts the row in Finish state with progressValue -1, which sorts
    /// it last. The award is then shown, the saved slot for that task and ID becomes -1, and the
    /// save data is uploaded before the list is re-sorted.
    /// </summary>
    public override void TaskBarBtnClick(int TaskTypeIndex)
    {
        for (int i = 0; i < taskBarList.Count; i++)
        {
            if (taskBarList[i].taskTypeIndex == TaskTypeIndex)
            {
                taskBarList[i].completeValue = -1;

                GetAwardManager.instance.ShowAward(taskBarList[i].awardList, true);

                LoadingSaveData.GetInstance().dailyTaskSaveData.dailyTaskData[TaskTypeIndex][dailyTaskID[TaskTypeIndex]] = -1;

                LoadingSaveData.GetInstance().dailyTaskSaveData.UploadData();

                ShowTaskBar();
                break;
            }
        }
    }

    /// <summary>
    /// Adds 20 diamonds, then locks the gift box by storing -1 in completeTask and in save slot
    /// [5][0]. It uploads the save data and shows a one-entry award list for those 20 diamonds.
    /// </summary>
    public void GiftBoxBtnClick()
    {
        AccountInformation.Instance.Diamond += 20;
         completeTask = -1;
         LoadingSaveData.GetInstance().dailyTaskSaveData.dailyTaskData[5][0] = -1;

         LoadingSaveData.GetInstance().dailyTaskSaveData.UploadData();

         List<TaskAward> tmpList = new List<TaskAward>();
         
         TaskAward tmpAward;
         tmpAward = new TaskAward();
         tmpAward.currency = CurrencyType.Diamonds;
         tmpAward.num = 20;
         tmpList.Add(tmpAward);

         GetAwardManager.instance.ShowAward(tmpList,false);
    }
}
