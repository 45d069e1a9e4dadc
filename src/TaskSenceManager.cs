/*
 * Runs the task screen. Header buttons choose which task panel sits in front. Three hint dots show
 * the reward counts for daily tasks, growth tasks and their sum. Task rows reach this class
 * through the static instance for navigation, reward claims and counter changes; the counter
 * setters clamp at zero and keep the total in step.
 */
using UnityEngine;

public class TaskSenceManager : SenceModuleMove
{
    public TaskManagerBase[] TaskObjs;
    public tk2dUIItem[] TaskHeadBtns;

    /// <summary>
    /// Starts at 0, so pressing the first header before any other is ignored.
    /// </summary>
    int currentPanelNum;

    private int _dailyTaskMsgValue;
    public int dailyTaskMsgValue
    {
        get
        {
            return _dailyTaskMsgValue;
        }
        // Clamps at zero and updates dot 0. It then recomputes the total from both counters, which
        // also updates dot 2.
        set
        {
            if (value < 0) value = 0;

            _dailyTaskMsgValue = value;
            newHints[0].ValueOfMsg = _dailyTaskMsgValue;
            totalTaskMsgValue = _dailyTaskMsgValue + growthTaskMsgValue;
        }
    }

    private int _growthTaskMsgValue;
    public int growthTaskMsgValue
    {
        get
        {
            return _growthTaskMsgValue;
        }
        // Works like the daily counter but drives dot 1.
        set
        {
            if (value < 0)
            {
                value = 0;
            }

            _growthTaskMsgValue = value;
            newHints[1].ValueOfMsg = _growthTaskMsgValue;
            totalTaskMsgValue = dailyTaskMsgValue + _growthTaskMsgValue;
        }
    }

    private int _totalTaskMsgValue;
    public int totalTaskMsgValue
    {
        get
        {
            return _totalTaskMsgValue;
        }
        set
        {
            if (value < 0)
            {
                value = 0;
            }

            _totalTaskMsgValue = value;
            newHints[2].ValueOfMsg = _totalTaskMsgValue;
        }
    }

    /// <summary>
    /// Needs at least three dots: 0 daily, 1 growth, 2 total.
    /// </summary>
    public NewMsgHintDot[] newHints;

    /// <summary>
    /// Panels are never deactivated here. Hidden ones move to z 1, behind the shown one at the
    /// origin.
    /// </summary>
    Vector3 ShowPos = Vector3.zero;
    Vector3 HidePos = new Vector3(0, 0, 1);

    public static TaskSenceManager instance;
    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        for (int i = 0; i < TaskHeadBtns.Length; i++)
        {
            TaskHeadBtns[i].OnClickUIItem += TaskBtnHeadClick;
        }
    }

    void OnDisable()
    {
        for (int i = 0; i < TaskHeadBtns.Length; i++)
        {
            TaskHeadBtns[i].OnClickUIItem -= TaskBtnHeadClick;
        }
    }

    public void TaskBtnHeadClick(int index)
    {
        TaskBtnHeadClick(TaskHeadBtns[index]);
    }

    /// <summary>
    /// Highlights the pressed header, brings its panel forward and re-sorts its rows. Every other
    /// header is reset and its panel pushed back. Pressing the header that is already current
    /// returns at once.
    /// </summary>
    void TaskBtnHeadClick(tk2dUIItem btn)
    {
        for (int i = 0; i < TaskHeadBtns.Length; i++)
        {
            if (btn == TaskHeadBtns[i])
            {
                if (currentPanelNum == i) return;

                currentPanelNum = i;

                TaskHeadBtns[i].GetComponent<tk2dSprite>().SetSprite("MenuBtn_1");
                TaskObjs[i].transform.localPosition = ShowPos;

                TaskObjs[i].ShowTaskBar();
            }
            else
            {
                TaskHeadBtns[i].GetComponent<tk2dSprite>().SetSprite("MenuBtn_0");
                TaskObjs[i].transform.localPosition = HidePos;
            }
        }
    }

    /// <summary>
    /// Navigates toward where a task of this goal type can be done. Egg opens the pet screen and
    /// then its egg view, and any type not listed does nothing.
    /// </summary>
    public void GoToFinishTask(TaskGoalType type)
    {
        switch (type)
        {
            case TaskGoalType.PVPLadder:
                UISceneManager.Instance.SwitchSence(EScene.main);
                PVPOptionMgr.instance.OpenPanel();
                break;
            case TaskGoalType.PVPNormal:
                MainSceneManager.instance.NormalModeBtnClick();
                break;
            case TaskGoalType.PVP:
                UISceneManager.Instance.SwitchSence(EScene.main);
                break;
            case TaskGoalType.Level:
                MainSceneManager.instance.LevelModeBtnClick();
                break;
            case TaskGoalType.Game:
                UISceneManager.Instance.SwitchSence(EScene.main);
                break;
            case TaskGoalType.Character:
                MainSceneManager.instance.CharacterBtnClick();
                break;
            case TaskGoalType.Mount:
                MainSceneManager.instance.PetBtnClick();
                break;
            case TaskGoalType.Egg:
                MainSceneManager.instance.PetBtnClick();
                CharacterSenceManager.instance.EggBtnClick();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Only the first panel whose taskType matches receives the claim.
    /// </summary>
    public void BarGetBtnClick(TaskType taskType, int taskTypeIndex)
    {
        for (int i = 0; i < TaskObjs.Length; i++)
        {
            if (TaskObjs[i].taskType == taskType)
            {
                TaskObjs[i].TaskBarBtnClick(taskTypeIndex);
                break;
            }
        }
    }
}
