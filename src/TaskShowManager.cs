/*
 * Tracks the per-level goals of practice mode. Awake loads the level's checkpoint data, and Start
 * shows the goal list and hooks race, kill, skill and pet events. Clicking start swaps the list
 * for live progress and begins the countdown. Between StartRun and EndRun the handlers count
 * kills, deaths, skills and pets, and Update redraws the progress every frame. EndRun then judges
 * each goal and hands the results to LevelEndStat.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 关卡（练习）模式的任务显示：开赛前显示本关的任务说明，点击开始后开始比赛并显示任务进度；
/// 比赛结束时判定每个任务是否完成，交给结算界面（每完成一个任务得一颗星）。
/// 任务是本关的小目标：isUpper 的任务数值不超过条件即完成，其余达到条件即完成。非练习模式没有任务，面板不显示。
/// </summary>
public class TaskShowManager : MonoBehaviour
{
	/// <summary>
	/// 任务说明面板（开赛前）
	/// </summary>
	public GameObject taskPanel;
	public tk2dUIItem startBtn;
	public TextMesh[] taskTexts;

	/// <summary>
	/// 任务进度（比赛中）
	/// </summary>
	public GameObject taskProgress;
	public TextMesh[] progressTexts;

	public CheckPointData checkPointData;

	/// <summary>
	/// Until something sets a rank, rank goals are judged as first place.
	/// </summary>
	private int _mainRoleRank = 1;
	/// <summary>
	/// 主角当前名次（从1开始）
	/// </summary>
	public int mainRoleRank
	{
		get { return _mainRoleRank; }
		set
		{
			_mainRoleRank = value;
			// Setting the rank redraws the progress at once, even outside the race.
			FreshProgress();
		}
	}

	private bool isRunning;
	private bool isStarted;
	private float startTime;
	private float raceTime;
	private int killNum;
	private int beKilledNum;
	private int skillNum;
	private int mountNum;

	public static TaskShowManager instance;

	void Awake()
	{
		instance = this;

		// Only practice mode loads goals; in other modes checkPointData is left as is, and when it
		// is null TaskCount is 0 and both panels stay hidden.
		if (GlobalData.gameModeType == GameModeType.Practice)
		{
			checkPointData = Singleton<LoadingResources>.Instance.checkPoint[GlobalData.levelDifficulty][GlobalData.levelIndex];
		}
	}

	void OnEnable()
	{
		// Subscribed in OnEnable and removed in OnDisable, so a disabled panel ignores clicks.
		startBtn.OnClick += ClickStart;
	}

	void OnDisable()
	{
		startBtn.OnClick -= ClickStart;
	}

	void Start()
	{
		GameManager.intance.StartRun += StartRun;
		GameManager.intance.EndRun += EndRun;
		CharacterAttributeOfMainPlayer.KillEvent += CharacterKillEvent;
		CharacterMainPlayrtInputAndOutput.intance.SkillRelease += SkillRelease;
		CharacterMainPlayrtInputAndOutput.intance.PetRelease += PetRelease;

		ShowTaskInfo();
		taskPanel.SetActive(TaskCount > 0 && !isStarted);
		taskProgress.SetActive(isStarted && TaskCount > 0);
	}

	void OnDestroy()
	{
		// The other objects may already be destroyed at teardown, so their instances are checked
		// before unsubscribing.
		if (GameManager.intance != null)
		{
			GameManager.intance.StartRun -= StartRun;
			GameManager.intance.EndRun -= EndRun;
		}
		CharacterAttributeOfMainPlayer.KillEvent -= CharacterKillEvent;
		if (CharacterMainPlayrtInputAndOutput.intance != null)
		{
			CharacterMainPlayrtInputAndOutput.intance.SkillRelease -= SkillRelease;
			CharacterMainPlayrtInputAndOutput.intance.PetRelease -= PetRelease;
		}
	}

	void Update()
	{
		if (isRunning)
		{
			raceTime = Time.time - startTime;
			FreshProgress();
		}
	}

	/// <summary>
	/// 点击开始：关闭任务说明，显示任务进度，开始比赛倒计时
	/// </summary>
	public void ClickStart()
	{
		// A second click would call OnReadyRun again, so later clicks are ignored.
		if (isStarted)
		{
			return;
		}
		isStarted = true;
		taskPanel.SetActive(false);
		taskProgress.SetActive(TaskCount > 0);
		FreshProgress();
		GameManager.intance.OnReadyRun();
	}

	public void HideTaskProgress()
	{
		taskProgress.SetActive(false);
	}

	int TaskCount
	{
		get
		{
			if (checkPointData == null)
			{
				return 0;
			}
			// Uses the shorter of the type and condition lists so neither is indexed past its end;
			// isUpper must have at least this many entries.
			return Mathf.Min(checkPointData.minorCompetitionType.Count, checkPointData.minorCompetitionTypeCondition.Count);
		}
	}

	bool IsUpper(int index)
	{
		return checkPointData.isUpper[index];
	}

	float GetTaskValue(MinorCompetitionType type)
	{
		switch (type)
		{
			case MinorCompetitionType.Rank:
				return mainRoleRank;
			case MinorCompetitionType.RaceTime:
				return raceTime;
			case MinorCompetitionType.StrikeKill:
				return killNum;
			case MinorCompetitionType.Score:
				return CharacterAttributeOfMainPlayer.instance.getStar;
			case MinorCompetitionType.BeHit:
				return beKilledNum;
			case MinorCompetitionType.SkillThrow:
				return skillNum;
			case MinorCompetitionType.MountThrow:
				return mountNum;
		}
		// A type without a case counts as 0.
		return 0f;
	}

	bool IsTaskComplete(int index)
	{
		float value = GetTaskValue(checkPointData.minorCompetitionType[index]);
		float condition = checkPointData.minorCompetitionTypeCondition[index];
		// Example: a rank goal with isUpper and condition 3 at rank 2 gives 2 <= 3, complete; a
		// kill goal with condition 2 and one kill gives 1 >= 2, not complete.
		return IsUpper(index) ? value <= condition : value >= condition;
	}

	static string GetTaskName(MinorCompetitionType type)
	{
		switch (type)
		{
			case MinorCompetitionType.Rank:
				return "比赛名次";
			case MinorCompetitionType.RaceTime:
				return "到达终点用时(秒)";
			case MinorCompetitionType.StrikeKill:
				return "击败对手";
			case MinorCompetitionType.Score:
				return "获得星星";
			case MinorCompetitionType.BeHit:
				return "被击败";
			case MinorCompetitionType.SkillThrow:
				return "释放技能";
			case MinorCompetitionType.MountThrow:
				return "召唤宠物";
		}
		return type.ToString();
	}

	/// <summary>
	/// 任务说明，如“比赛名次 不超过 3”
	/// </summary>
	void ShowTaskInfo()
	{
		int count = TaskCount;
		for (int i = 0; i < taskTexts.Length; i++)
		{
			if (i < count)
			{
				taskTexts[i].text = GetTaskName(checkPointData.minorCompetitionType[i]) + (IsUpper(i) ? " 不超过 " : " 达到 ") + checkPointData.minorCompetitionTypeCondition[i];
				taskTexts[i].gameObject.SetActive(true);
			}
			else
			{
				taskTexts[i].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// 任务进度，如“击败对手 1/2”，已完成的显示为绿色
	/// </summary>
	void FreshProgress()
	{
		int count = TaskCount;
		for (int i = 0; i < progressTexts.Length; i++)
		{
			if (i < count)
			{
				MinorCompetitionType type = checkPointData.minorCompetitionType[i];
				float value = GetTaskValue(type);
				// Race time shows one decimal, so 12.34 seconds reads "12.3"; other values are
				// whole numbers.
				string valueStr = type == MinorCompetitionType.RaceTime ? value.ToString("f1") : value.ToString("f0");
				progressTexts[i].text = GetTaskName(type) + " " + valueStr + "/" + checkPointData.minorCompetitionTypeCondition[i];
				progressTexts[i].color = IsTaskComplete(i) ? Color.green : Color.white;
				progressTexts[i].gameObject.SetActive(true);
			}
			else
			{
				progressTexts[i].gameObject.SetActive(false);
			}
		}
	}

	void StartRun()
	{
		// Race time counts from this event, not from the start click.
		startTime = Time.time;
		raceTime = 0f;
		isRunning = true;
	}

	/// <summary>
	/// 比赛结束：判定任务完成情况并交给结算界面
	/// </summary>
	void EndRun()
	{
		// When the race never started, raceTime keeps its last value instead of being taken from a
		// stale startTime.
		if (isRunning)
		{
			raceTime = Time.time - startTime;
		}
		isRunning = false;
		FreshProgress();

		int count = TaskCount;
		// Without goals LevelEndStat is not told anything.
		if (count == 0)
		{
			return;
		}
		bool[] isComplete = new bool[count];
		for (int i = 0; i < count; i++)
		{
			isComplete[i] = IsTaskComplete(i);
		}
		LevelEndStat.instance.OnEnd(isComplete);
	}

	void CharacterKillEvent(Transform killer, Transform deather)
	{
		if (!isRunning)
		{
			return;
		}
		Transform mainPlayer = CharacterAttributeOfMainPlayer.instance.mainPlayer.transform;
		// A self-kill is not counted as a kill but still counts as a death.
		if (killer == mainPlayer && deather != mainPlayer)
		{
			killNum++;
		}
		if (deather == mainPlayer)
		{
			beKilledNum++;
		}
	}

	void SkillRelease(int skillIndex)
	{
		// Skills and pets used before StartRun or after EndRun are not counted.
		if (isRunning)
		{
			skillNum++;
		}
	}

	void PetRelease()
	{
		if (isRunning)
		{
			mountNum++;
		}
	}
}
