using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 成长任务规则：每类成长任务有若干阶段（配表 Data/GrowthTask），进度达到当前阶段的目标后可领奖，
/// 领奖后进入下一阶段，最后一个阶段领完即该类完成。进度和阶段存在 LoadingSaveData.growthTaskSaveData。
/// </summary>
public class GrowthTaskManager : MonoBehaviour
{
	public delegate void GrowthFresh(int type);

	/// <summary>
	/// 某类成长任务的进度变化
	/// </summary>
	public static event GrowthFresh GrowthEvent;

	public static GrowthTaskManager instance;

	/// <summary>
	/// The stage list handed to the task page. The page may change it (it steps a finished type
	/// back to show its last stage), so it is a copy of the saved stages, and ReceiveReward writes
	/// the new stage into it.
	/// </summary>
	private List<int> taskSchedule;

	private void Awake()
	{
		instance = this;
	}

	public static void TriggerGrowthEvent(int type)
	{
		if (GrowthEvent != null)
		{
			GrowthEvent(type);
		}
	}

	private GrowthTaskSaveData SaveData
	{
		get { return LoadingSaveData.GetInstance().growthTaskSaveData; }
	}

	private List<GrowthTaskData> Stages(int type)
	{
		List<GrowthTaskData> stages;
		if (!Singleton<LoadingResources>.Instance.growthTaskData.TryGetValue(type, out stages))
		{
			stages = new List<GrowthTaskData>();
		}
		return stages;
	}

	/// <summary>
	/// 成长任务的种类数（配表中从 0 起连续的类型）
	/// </summary>
	public int GetGrowthTaskLength()
	{
		Dictionary<int, List<GrowthTaskData>> table = Singleton<LoadingResources>.Instance.growthTaskData;
		int length = 0;
		while (table.ContainsKey(length) && table[length].Count > 0)
		{
			length++;
		}
		return length;
	}

	/// <summary>
	/// 每类当前所在的阶段
	/// </summary>
	public List<int> GetGrowthTaskSchedule()
	{
		taskSchedule = new List<int>(SaveData.schedule);
		return taskSchedule;
	}

	/// <summary>
	/// 该类的所有阶段都已领奖
	/// </summary>
	public bool IsFinish(int type)
	{
		return SaveData.schedule[type] >= Stages(type).Count;
	}

	/// <summary>
	/// 某类某阶段的任务数据；超出范围的阶段按最近的阶段取
	/// </summary>
	public GrowthTaskData InitGrowthTask(int type, int stage)
	{
		List<GrowthTaskData> stages = Stages(type);
		return stages[Mathf.Clamp(stage, 0, stages.Count - 1)];
	}

	/// <summary>
	/// 该类的当前进度
	/// </summary>
	public int ThisTaskSchedule(int type)
	{
		return SaveData.value[type];
	}

	/// <summary>
	/// Gives the reward of stage and moves the type on. Only the type's current stage can be
	/// claimed, and only once its progress reaches the target, so a repeated click gives nothing.
	/// </summary>
	public void ReceiveReward(int type, int stage)
	{
		if (IsFinish(type) || stage != SaveData.schedule[type])
		{
			return;
		}
		GrowthTaskData data = Stages(type)[stage];
		if (SaveData.value[type] < data.target)
		{
			return;
		}
		GiveAward(data.awardList);
		SaveData.NextStage(type);
		if (type < taskSchedule.Count)
		{
			taskSchedule[type] = SaveData.schedule[type];
		}
	}

	/// <summary>
	/// The award panel shows and adds the award, as for daily tasks.
	/// </summary>
	private void GiveAward(List<TaskAward> awardList)
	{
		GetAwardManager.instance.ShowAward(awardList, true);
	}
}
