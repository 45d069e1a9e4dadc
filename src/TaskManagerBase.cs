/*
 * Base for task list panels. Subclasses override InitTaskBar and TaskBarBtnClick, Start runs
 * InitTaskBar once, and ListSort keeps the rows ordered and stacked 0.9 apart from InitPos.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TaskManagerBase : MonoBehaviour
{
    public TaskBar taskPre;

    public TaskType taskType;

    protected Vector3 InitPos;
    private Vector3 barOffset = Vector3.down * 0.9f;
    private float scrollInitLength = 1.01f;
    private Vector3 tmpPos;

    public Transform Content;

    protected int taskBarTotalNum;

    protected List<TaskBar> taskBarList = new List<TaskBar>();

    protected List<int> taskSchedule;

    protected List<int> taskID;

    private myComparer_Task TaskBarComparer = new myComparer_Task();

    public UIScrollableArea_zh scroll;

    protected float singlePageLine;

    void Start()
    {
        InitTaskBar();
    }

    public virtual void InitTaskBar()
    {
    }

    /// <summary>
    /// The scroll length grows by 0.9 for each row beyond singlePageLine. For example, 8 rows with
    /// 4.9 per page give (8 - 4.9) * 0.9 + 1.01 = 3.8.
    /// </summary>
    protected void InitScroll()
    {
        if (taskBarTotalNum > singlePageLine)
        {
            scroll.ContentLength = (taskBarTotalNum - singlePageLine) * -barOffset.y + scrollInitLength;
        }
        else
        {
            scroll.ContentLength = scrollInitLength;
        }

        ListSort();
    }

    public void ShowTaskBar()
    {
        ListSort();
    }

    /// <summary>
    /// Sorts the rows, then places row i at InitPos + i * (0, -0.9, 0). With InitPos y at 1.47, row
    /// 2 lands at -0.33.
    /// </summary>
    protected void ListSort()
    {
        taskBarList.Sort(TaskBarComparer);

        for (int i = 0; i < taskBarList.Count; i++)
        {
            tmpPos = InitPos + i * barOffset;
            taskBarList[i].transform.localPosition = tmpPos;
        }
    }

    public virtual void TaskBarBtnClick(int TaskTypeIndex)
    {
    }
}

internal class myComparer_Task : IComparer<TaskBar>
{
    /// <summary>
    /// Sorts in descending order by progressValue, then completeValue, then taskTypeIndex. Rows
    /// ready for reward (1) come first and claimed rows (-1) come last.
    /// </summary>
    public int Compare(TaskBar x, TaskBar y)
    {
        if (y.progressValue.CompareTo(x.progressValue) != 0)
        {
            return y.progressValue.CompareTo(x.progressValue);
        }
        else if (y.completeValue.CompareTo(x.completeValue) != 0)
        {
            return y.completeValue.CompareTo(x.completeValue);
        }
        else
        {
            return y.taskTypeIndex.CompareTo(x.taskTypeIndex);
        }
    }
}
