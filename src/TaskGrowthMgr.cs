/*
 * Fills and maintains the growth task list, where each task moves through stages indexed by
 * taskSchedule. InitTaskBar builds one row per growth task, showing the current stage, or for
 * finished tasks the stage before it marked as claimed. GrowthEvent refreshes rows still in
 * progress. A claim passes the reward to GrowthTaskManager, then either reloads the row from
 * taskSchedule or sets it to Finish.
 */
using UnityEngine;

public class TaskGrowthMgr : TaskManagerBase
{
    /// <summary>
    /// Layout values for the base class: the first row sits at y 1.98, and 5.45 rows fit on a page.
    /// </summary>
    void Awake()
    {
        InitPos = new Vector3(0, 1.98f, 0);

        singlePageLine = 5.45f;
    }

    void OnEnable()
    {
        GrowthTaskManager.GrowthEvent += FreshData;
    }

    void OnDisable()
    {
        GrowthTaskManager.GrowthEvent -= FreshData;
    }

    public override void InitTaskBar()
    {
        taskBarTotalNum = GrowthTaskManager.instance.GetGrowthTaskLength();

        TaskBar tmpTaskBar = null;

        // Per-task stage indices, read once here and read again on each claim.
        taskSchedule = GrowthTaskManager.instance.GetGrowthTaskSchedule();
        bool isFinish = false;
        for (int i = 0; i < taskBarTotalNum; i++)
        {
            isFinish = GrowthTaskManager.instance.IsFinish(i);

            GrowthTaskData growthData = null;
            if (!isFinish)
            {
                growthData = GrowthTaskManager.instance.InitGrowthTask(i, taskSchedule[i]);
            }
            else
            {
                // The pre-decrement also changes the stored list entry, so a finished task's row
                // and taskSchedule both point one stage back.
                growthData = GrowthTaskManager.instance.InitGrowthTask(i, --taskSchedule[i]);
            }

            tmpTaskBar = taskPre.Spawn(transform.position + Vector3.forward);
            tmpTaskBar.transform.SetParent(Content);

            tmpTaskBar.taskTypeIndex = i;
            tmpTaskBar.taskType = taskType;
            tmpTaskBar.taskSchedule = taskSchedule[i];

            tmpTaskBar.taskGoalType = growthData.taskGoalType;
            tmpTaskBar.TaskNameStr = growthData.explain;
            tmpTaskBar.awardList = growthData.awardList;

            tmpTaskBar.goal = growthData.target;

            // Unfinished rows get their live progress. Finished rows get -1, which shows them as
            // claimed and sorts them last.
            if (!isFinish)
            {
                tmpTaskBar.completeValue = GrowthTaskManager.instance.ThisTaskSchedule(i);
            }
            else
            {
                tmpTaskBar.completeValue = -1;
            }

            taskBarList.Add(tmpTaskBar);
        }

        InitScroll();
    }

    /// <summary>
    /// Unlike the daily list there is no index guard. Every row whose taskTypeIndex matches and
    /// that is still below its goal reloads its stage text, goal type, awards, goal and progress,
    /// and then the list is re-sorted.
    /// </summary>
    void FreshData(int type)
    {
        for (int i = 0; i < taskBarList.Count; i++)
        {
            if (taskBarList[i].taskTypeIndex == type && taskBarList[i].completeValue >= 0 && taskBarList[i].completeValue < taskBarList[i].goal)
            {
                GrowthTaskData growthData = GrowthTaskManager.instance.InitGrowthTask(taskBarList[i].taskTypeIndex, taskBarList[i].taskSchedule);
                taskBarList[i].TaskNameStr = growthData.explain;
                taskBarList[i].taskGoalType = growthData.taskGoalType;
                taskBarList[i].awardList = growthData.awardList;
                taskBarList[i].SetAward();
                // Goal is updated before completeValue, so the new progress is judged against the
                // new target.
                taskBarList[i].goal = growthData.target;
                taskBarList[i].completeValue = GrowthTaskManager.instance.ThisTaskSchedule(taskBarList[i].taskTypeIndex);
            }
        }

        ListSort();
    }

    /// <summary>
    /// After ReceiveReward, an unfinished row takes its stage from taskSchedule again and reloads
    /// its name, goal type, awards, goal and progress. A finished one is set straight to Finish,
    /// which leaves progressValue unchanged.
    /// </summary>
    public override void TaskBarBtnClick(int TaskTypeIndex)
    {
        for (int i = 0; i < taskBarList.Count; i++)
        {
            if (taskBarList[i].taskTypeIndex == TaskTypeIndex)
            {
                GrowthTaskManager.instance.ReceiveReward(taskBarList[i].taskTypeIndex, taskBarList[i].taskSchedule);

                if (!GrowthTaskManager.instance.IsFinish(taskBarList[i].taskTypeIndex))
                {
                    taskBarList[i].taskSchedule = taskSchedule[taskBarList[i].taskTypeIndex];
                    GrowthTaskData growthData = GrowthTaskManager.instance.InitGrowthTask(taskBarList[i].taskTypeIndex, taskBarList[i].taskSchedule);
                    taskBarList[i].TaskNameStr = growthData.explain;
                    taskBarList[i].taskGoalType = growthData.taskGoalType;
                    taskBarList[i].awardList = growthData.awardList;
                    taskBarList[i].SetAward();
                    taskBarList[i].goal = growthData.target;
                    taskBarList[i].completeValue = GrowthTaskManager.instance.ThisTaskSchedule(taskBarList[i].taskTypeIndex);
                }
                else
                {
                    taskBarList[i].taskState = UITaskState.Finish;
                }

                ShowTaskBar();
                break;
            }
        }
    }


}
