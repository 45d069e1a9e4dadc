using System.Collections.Generic;

/// <summary>
/// 成长任务某一阶段的数据（配表 Data/GrowthTask 的一行）
/// </summary>
public class GrowthTaskData
{
	/// <summary>
	/// 任务说明
	/// </summary>
	public string explain;

	/// <summary>
	/// 完成该阶段需要达到的值
	/// </summary>
	public int target;

	/// <summary>
	/// 前往完成时跳转的界面
	/// </summary>
	public TaskGoalType taskGoalType;

	/// <summary>
	/// 奖励（最多3项）
	/// </summary>
	public List<TaskAward> awardList = new List<TaskAward>();

	/// <summary>
	/// Row: type (GrowThTaskType name),stage,target,TaskGoalType name,explain,awards.
	/// Awards are ';'-separated "currency:amount" pairs like the daily task rows. Columns 0 and 1
	/// place the row and are read by LoadingResources.
	/// </summary>
	public GrowthTaskData(string str)
	{
		string[] strs = str.Split(',');
		target = int.Parse(strs[2]);
		taskGoalType = (TaskGoalType)System.Enum.Parse(typeof(TaskGoalType), strs[3]);
		explain = strs[4];
		string[] aw = strs[5].Split(';');
		for (int i = 0; i < aw.Length; i++)
		{
			string[] award = aw[i].Split(':');
			TaskAward task = new TaskAward();
			task.currency = (CurrencyType)System.Enum.Parse(typeof(CurrencyType), award[0]);
			task.num = int.Parse(award[1]);
			awardList.Add(task);
		}
	}
}
