using System;
using System.Collections.Generic;

/// <summary>
/// 成长任务存档：每类成长任务（GrowThTaskType）当前所在阶段和累计进度。
/// 存档串（reqUpdateTaskInfo(2, 串) / onTaskInfo 的 growTask）是 JSON 对象，例如
/// {"schedule":[1,0,0,0,1,0,2],"value":[1350,0,0,0,1,0,12]}
/// </summary>
public class GrowthTaskSaveData
{
	/// <summary>
	/// 每类当前阶段（已领完的阶段数），等于阶段总数时该类全部完成
	/// </summary>
	public List<int> schedule = new List<int>();

	/// <summary>
	/// 每类的进度值
	/// </summary>
	public List<int> value = new List<int>();

	public GrowthTaskSaveData()
	{
		Shape();
	}

	/// <summary>
	/// 设置进度（如天梯分数、账号等级）：这类任务是“达到”某值，所以只记最高值。
	/// </summary>
	public void SetGrowthTaskData(GrowThTaskType type, int newValue)
	{
		int index = (int)type;
		if (newValue > value[index])
		{
			value[index] = newValue;
			Changed(index);
		}
	}

	/// <summary>
	/// 累加进度（如解锁角色、宠物的个数）
	/// </summary>
	public void AddGrowthTaskData(GrowThTaskType type, int addValue)
	{
		int index = (int)type;
		if (addValue != 0)
		{
			value[index] = Math.Max(0, value[index] + addValue);
			Changed(index);
		}
	}

	/// <summary>
	/// Moves a type on to its next stage after its reward was taken.
	/// </summary>
	public void NextStage(int type)
	{
		schedule[type]++;
		UploadData();
	}

	public void UploadData()
	{
		MonoSingleton<KBEMgr>.Instance.reqUpdateTaskInfo(LoadingSaveData.GrowthTaskGroup, ToSaveString());
	}

	private void Changed(int type)
	{
		UploadData();
		GrowthTaskManager.TriggerGrowthEvent(type);
	}

	/// <summary>
	/// Fills this object from a save string in place; types the string lacks start at stage 0
	/// with no progress.
	/// </summary>
	public void Load(string info)
	{
		schedule.Clear();
		value.Clear();
		Dictionary<string, object> dic = (Dictionary<string, object>)MiniJSON.Json.Deserialize(info);
		schedule.AddRange(LoadingSaveData.ReadIntList(dic, "schedule"));
		value.AddRange(LoadingSaveData.ReadIntList(dic, "value"));
		Shape();
	}

	/// <summary>
	/// Back to no stage taken and no progress.
	/// </summary>
	public void Reset()
	{
		schedule.Clear();
		value.Clear();
		Shape();
	}

	private string ToSaveString()
	{
		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic["schedule"] = new List<int>(schedule);
		dic["value"] = new List<int>(value);
		return MiniJSON.Json.Serialize(dic);
	}

	/// <summary>
	/// One entry per GrowThTaskType.
	/// </summary>
	private void Shape()
	{
		int count = Enum.GetValues(typeof(GrowThTaskType)).Length;
		while (schedule.Count < count)
		{
			schedule.Add(0);
		}
		while (value.Count < count)
		{
			value.Add(0);
		}
	}
}
