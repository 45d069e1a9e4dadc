/*
 * Tracks the daily tasks. When the saved date differs from the server date, one task is drawn at
 * random from each category. Saved progress for each category is compared with its task's target
 * to find finished tasks and total the day's activity. Task definitions and saved progress are
 * both read in Awake, so other calls must come after it. A static event passes an int key to any
 * subscribers.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
public class DailyActiveManager : MonoBehaviour
{
    public delegate void DateFresh(int key);
    public static event DateFresh DailyEvent;

    public static DailyActiveManager instance;

    //每天改变，读取各天任务
    private Dictionary<int, Daily> dailyTaskData;
    private DailyTaskSaveData dailyTaskSaveData;
    private int activity;

    private void Awake()
    {
        instance = this;
        dailyTaskData = Singleton<LoadingResources>.Instance.dailyTaskData;
        dailyTaskSaveData = LoadingSaveData.GetInstance().dailyTaskSaveData;         
    }

    public static void TriggerDailyEvent(int key)
    {
        if (DailyEvent != null)
        {          
            DailyEvent.Invoke(key);
        }
    }

    /// <summary>
    /// 读取时间，初始化每日任务，
    /// </summary>
    public List<int> InitDailyTaskID()
    {
        // The saved date string is compared with server time formatted as yyyy-MM-dd, so tasks are
        // redrawn whenever that calendar day changes.
        if (dailyTaskSaveData.dateTime != Util_zh.GetTimer(MonoSingleton<KBEMgr>.Instance.NetTime).ToString("yyyy-MM-dd"))
        {
            dailyTaskSaveData.Initial();
            dailyTaskSaveData.dailyTask.Clear();
            // Assumes category keys run from 0 to Count-1. Random.Range with ints excludes the
            // upper bound, so a category with 4 tasks gives an index from 0 to 3.
            for (int i = 0; i < dailyTaskData.Count; i++)
            {
                int key = Random.Range(0, dailyTaskData[i].taskDailyDatas.Count);
                dailyTaskSaveData.dailyTask.Add(key);               //获得单日 每类任务的随机任务ID
                
            }
        }
        // Returns the saved list itself, so changes made by the caller change the saved selection.
        return dailyTaskSaveData.dailyTask;
    }

    public TaskDailyData InitDailyTask(int type, int key)
    { 
       return dailyTaskData[type].taskDailyDatas[key];
    }
    public List<int> CheckDailyTask()
    {
        activity = 0;
        List<int> key = new List<int>();
        for (int i = 0; i < dailyTaskSaveData.dailyTask.Count; i++)
        {
            // Progress is stored by category and task index. If category 1 selected task 2 with a
            // target of 5, progress of 5 or more marks category 1 as finished and adds its goal
            // type's integer value to activity.
            if (dailyTaskSaveData.dailyTaskData[i][dailyTaskSaveData.dailyTask[i]] >= dailyTaskData[i].taskDailyDatas[dailyTaskSaveData.dailyTask[i]].taskTarget)
            {
                key.Add(i);
                activity += (int)dailyTaskData[i].taskDailyDatas[dailyTaskSaveData.dailyTask[i]].taskGoalType;
            }
        }        
        return key;
    }

    public int ThisTaskSchedule(int type, int key)
    {
       return dailyTaskSaveData.dailyTaskData[type][key];
    }

    /// <summary>
    /// Returns the total from the most recent CheckDailyTask call, or 0 before one has run.
    /// </summary>
    public int GetActivity()
    {
        return activity;
    }

 
}


public class DailyTaskDataInfo : ScriptableObject
{
    public List<Daily> dailyTaskData;
}


public class Daily
{
    public List<TaskDailyData> taskDailyDatas;


    public Daily()
    {
    }

    public Daily(string[] str)
    {

        taskDailyDatas = new List<TaskDailyData>();
        // Element 0 of the row array is skipped; each later row becomes one task, in order.
        for (int i = 1; i < str.Length; i++)
        {
            TaskDailyData data = new TaskDailyData(str[i]);
            taskDailyDatas.Add(data);
        }
    }
}

public class TaskDailyData
{
    public List<TaskAward> awardList = new List<TaskAward>();
    public int taskTarget;
    public string taskIntro;
    public TaskGoalType taskGoalType;
    public TaskDailyData()
    {

    }
    public TaskDailyData(string str)
    {
        string[] strs = str.Split(',');
        taskTarget = int.Parse(strs[1]);
        taskIntro = strs[2];
        taskGoalType = (TaskGoalType)System.Enum.Parse(typeof(TaskGoalType), strs[3]);
        // Rewards are written as currency:count pairs separated by semicolons, so two pairs give
        // two TaskAward entries. A pair without a colon throws.
        string[] aw = strs[4].Split(';');
        for (int i = 0; i < aw.Length; i++)
        {
            string[] award = aw[i].Split(':');
            TaskAward task;
            task = new TaskAward();
            task.currency =  (CurrencyType)System.Enum.Parse(typeof(CurrencyType), award[0]);
            task.num = int.Parse(award[1]);
            awardList.Add(task);
        }       
    }
}
