/*
 * Drives one task row: its name, progress text, clipped progress bar, state widgets and up to
 * three award icons. Managers set goal first and then completeValue. That setter derives
 * progressValue and picks the taskState. The first time the goal is reached, it also raises the
 * daily or growth hint counter on TaskSenceManager. The row's two buttons forward to
 * TaskSenceManager, which either navigates toward the task or passes the reward claim to the
 * owning manager.
 */
using UnityEngine;
using System.Collections.Generic;

public class TaskBar : MonoBehaviour
{
    private UITaskState _taskState;
    /// <summary>
    /// On a real change, hides the go button, the reward button and the finished sprite, then shows
    /// only the one that matches the new state. InProgress shows nothing for Dialog goals.
    /// Assigning the current state is ignored, so the widgets are not refreshed.
    /// </summary>
    public UITaskState taskState
    {
        set
        {
            if (_taskState != value)
            {
                _taskState = value;
                goFinishBtn.gameObject.SetActive(false);
                getWardBtn.gameObject.SetActive(false);
                finishedSprite.renderer.enabled = false;
                switch (_taskState)
                {
                    case UITaskState.InProgress:
                        if (taskGoalType == TaskGoalType.Dialog)
                        { }
                        else
                        {
                            goFinishBtn.gameObject.SetActive(true);
                        }
                        break;
                    case UITaskState.GetReward:
                        getWardBtn.gameObject.SetActive(true);
                        break;
                    case UITaskState.Finish:
                        finishedSprite.renderer.enabled = true;
                        break;
                }
            }
        }
        get
        {
            return _taskState;
        }
    }

    /// <summary>
    /// Starts at -1, so the first value at or above goal counts as newly reached.
    /// </summary>
    private float _completeValue = -1;

    /// <summary>
    /// A value below goal is kept and marks the row InProgress. A value at or past goal is clamped
    /// to goal; only when the previous value was below goal does the row move to GetReward and bump
    /// its hint counter. A negative value marks the task claimed: Finish state, progressValue -1, a
    /// full bar and goal/goal text, without storing the negative value. Goal 5 with value 3 gives
    /// text 3/5, progressValue 0.6 and clip x -0.4.
    /// </summary>
    public float completeValue
    {
        set
        {
            if (value >= 0)
            {
                if (value < goal)
                {
                    taskState = UITaskState.InProgress;
                }
                else if (value >= goal && _completeValue < goal)
                {
                    value = goal;
                    taskState = UITaskState.GetReward;

                    if (taskType == TaskType.Daily)
                    {
                        TaskSenceManager.instance.dailyTaskMsgValue++;
                    }
                    else if (taskType == TaskType.Growth)
                    {
                        TaskSenceManager.instance.growthTaskMsgValue++;
                    }
                }
                else
                {
                    // Already past goal: clamped the same way, without counting the task again.
                    value = goal;
                }

                _completeValue = value;
                // Rounded to two decimals. The sort comparer orders rows by this value first, so
                // rows ready for reward (1) come first.
                progressValue = (float)System.Math.Round(_completeValue / goal, 2);

                progressText.text = _completeValue + "/" + goal;

                // The clip rect is shifted left by the missing fraction, so progress 0.6 gives x =
                // -0.4.
                progressClip.ClipRect = new Rect(progressValue - 1, 0, 1, 1);
            }
            else
            {
                progressValue = -1;
                taskState = UITaskState.Finish;
                progressText.text = goal + "/" + goal;

                progressClip.ClipRect = new Rect(0, 0, 1, 1);
            }
        }
        get
        {
            return _completeValue;
        }
    }

    public int taskTypeIndex;
    public TaskType taskType;
    public int taskSchedule;

    public TaskGoalType taskGoalType;

    private string taskNameStr;
    public string TaskNameStr
    {
        set
        {
            taskNameStr = value;
            taskNameText.text = taskNameStr;
        }

        get
        {
            return taskNameStr;
        }
    }

    /// <summary>
    /// Must be set before completeValue, because that setter compares against goal and divides by
    /// it.
    /// </summary>
    public float goal = 1;
    public float progressValue;
    public List<TaskAward> awardList;

    private TextMesh taskNameText;
    private TextMesh progressText;

    private tk2dUIItem getWardBtn;
    private tk2dUIItem goFinishBtn;
    private tk2dSprite finishedSprite;

    private Vector3 targetLocalPos;

    private tk2dClippedSprite progressClip;

    private tk2dSprite[] wardSprites;
    private TextMesh[] wardNumTexts;

    /// <summary>
    /// Looks up child widgets by fixed paths. The three Award_ slots found here are the only award
    /// slots SetAward can fill.
    /// </summary>
    void Awake()
    {
        taskNameText = transform.FindChild("TaskNameText").GetComponent<TextMesh>();

        progressText = transform.FindChild("Progress/ProgressText").GetComponent<TextMesh>();

        getWardBtn = transform.FindChild("State/GetAwardBtn").GetComponent<tk2dUIItem>();
        goFinishBtn = transform.FindChild("State/GoFinishBtn").GetComponent<tk2dUIItem>();
        finishedSprite = transform.FindChild("State/FinishedSprite").GetComponent<tk2dSprite>();

        progressClip = transform.FindChild("Progress/ProgressClip").GetComponent<tk2dClippedSprite>();

        wardSprites = new tk2dSprite[3];
        wardNumTexts = new TextMesh[wardSprites.Length];
        for (int i = 0; i < wardSprites.Length; i++)
        {
            wardSprites[i] = transform.FindChild("AwardPanel/Award_" + i).GetComponent<tk2dSprite>();
            wardNumTexts[i] = wardSprites[i].transform.FindChild("NumText").GetComponent<TextMesh>();
        }
    }

    /// <summary>
    /// Subscribed on each enable and removed on disable to avoid duplicate handlers.
    /// </summary>
    void OnEnable()
    {
        goFinishBtn.OnClick += GoFinishBtnClick;
        getWardBtn.OnClick += GetWardBtnClick;
    }

    void OnDisable()
    {
        goFinishBtn.OnClick -= GoFinishBtnClick;
        getWardBtn.OnClick -= GetWardBtnClick;
    }

    void GoFinishBtnClick()
    {
        UISoundMgr.instance.PlayerBtnSound();
        TaskSenceManager.instance.GoToFinishTask(taskGoalType);
    }

    /// <summary>
    /// Forwards the claim to TaskSenceManager, then lowers the hint counter that was raised when
    /// the goal was reached. The counter setters stop at zero.
    /// </summary>
    void GetWardBtnClick()
    {
        UISoundMgr.instance.PlayerBtnSound();
        TaskSenceManager.instance.BarGetBtnClick(taskType, taskTypeIndex);

        if (taskType == TaskType.Daily)
        {
            TaskSenceManager.instance.dailyTaskMsgValue--;
        }
        else if (taskType == TaskType.Growth)
        {
            TaskSenceManager.instance.growthTaskMsgValue--;
        }
    }

    /// <summary>
    /// Start runs after the spawning manager has already assigned awardList right after Spawn.
    /// </summary>
    void Start()
    {
        SetAward();
    }

    /// <summary>
    /// Hides slots past the award count and right-aligns the rest at x = 1.63 - (count - 1 - i) *
    /// 0.62. Two awards sit at 1.01 and 1.63. Each sprite name is Award followed by the currency
    /// value.
    /// </summary>
    public void SetAward()
    {
        for (int i = awardList.Count; i < wardSprites.Length; i++)
            wardSprites[i].gameObject.SetActive(false);
        for (int i = 0; i < awardList.Count; i++)
        {
            wardSprites[i].SetSprite("Award" + awardList[i].currency);

            wardNumTexts[i].text = awardList[i].num.ToString();
            wardSprites[i].transform.localPosition = new Vector3(1.63f - (awardList.Count - 1 - i) * 0.62f, wardSprites[i].transform.localPosition.y, wardSprites[i].transform.localPosition.z);

            wardSprites[i].gameObject.SetActive(true);
        }
    }

}
