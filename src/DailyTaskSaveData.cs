using System;
using System.Collections.Generic;

/// <summary>
/// 每日任务存档：抽到的任务、各任务进度。
/// dailyTaskData[类型][任务序号] 是进度，-1 表示已领奖；最后一类（活跃宝箱）只有一格，存完成的任务数。
/// 存档串（reqUpdateTaskInfo(1, 串) / onTaskInfo 的 dailyTask）是 JSON 对象，例如
/// {"dateTime":"2024-05-01","dailyTask":[1,0,0,2,5,0],"dailyTaskData":[[0,300,0],[1,1],[2],[0,0,1,0],[0,0,0,0,0,1,0,0],[2]]}
/// 下面的计数属性对应配表 Data/DailyTask 的类型和序号，修改后立即上传并通知任务界面刷新。
/// </summary>
public class DailyTaskSaveData
{
	#region 配表中的类型与序号
	private const int TypeLadder = 0;           //天梯：积分、金币、钻石
	private const int KeyLadderScore = 0;
	private const int KeyLadderCoin = 1;
	private const int KeyLadderDiamond = 2;
	private const int TypeUpgrade = 1;          //升级：角色、角色或宠物
	private const int KeyRoleUpgrade = 0;
	private const int KeyRoleOrMountUpgrade = 1;
	private const int TypeGame = 2;             //比赛：释放宠物技能
	private const int KeyMountSkill = 0;
	private const int TypeUseRole = 3;          //使用某角色比赛，序号 = 角色ID - 1
	private const int TypeUseMount = 4;         //携带某宠物比赛，序号 = 坐骑ID - 1
	private const int TypeActivity = 5;         //活跃宝箱：完成的任务数
	private const int KeyActivity = 0;
	#endregion

	/// <summary>
	/// 任务日期（"yyyy-MM-dd"，服务器时间），与今天不同时重新抽任务
	/// </summary>
	public string dateTime = string.Empty;

	/// <summary>
	/// 今天每类抽到的任务序号
	/// </summary>
	public List<int> dailyTask = new List<int>();

	/// <summary>
	/// 每类每个任务的进度
	/// </summary>
	public List<List<int>> dailyTaskData = new List<List<int>>();

	public DailyTaskSaveData()
	{
		Shape();
	}

	/// <summary>
	/// 新的一天：清空进度，日期记为今天并上传。抽任务由调用者随后进行。
	/// </summary>
	public void Initial()
	{
		dateTime = Util_zh.GetTimer(MonoSingleton<KBEMgr>.Instance.NetTime).ToString("yyyy-MM-dd");
		dailyTask.Clear();
		dailyTaskData.Clear();
		Shape();
		UploadData();
	}

	public void UploadData()
	{
		MonoSingleton<KBEMgr>.Instance.reqUpdateTaskInfo(LoadingSaveData.DailyTaskGroup, ToSaveString());
	}

	#region 任务计数
	public int getScores_PVPLadder
	{
		get { return Get(TypeLadder, KeyLadderScore); }
		set { Set(TypeLadder, KeyLadderScore, value); }
	}

	public int getCoins_PVPLadder
	{
		get { return Get(TypeLadder, KeyLadderCoin); }
		set { Set(TypeLadder, KeyLadderCoin, value); }
	}

	public int getDiamonds_PVPLadder
	{
		get { return Get(TypeLadder, KeyLadderDiamond); }
		set { Set(TypeLadder, KeyLadderDiamond, value); }
	}

	public int roleUpgrade
	{
		get { return Get(TypeUpgrade, KeyRoleUpgrade); }
		set { Set(TypeUpgrade, KeyRoleUpgrade, value); }
	}

	public int roleOrMountUpgrade
	{
		get { return Get(TypeUpgrade, KeyRoleOrMountUpgrade); }
		set { Set(TypeUpgrade, KeyRoleOrMountUpgrade, value); }
	}

	public int mountSkill_Game
	{
		get { return Get(TypeGame, KeyMountSkill); }
		set { Set(TypeGame, KeyMountSkill, value); }
	}

	/// <summary>
	/// 完成的任务数（活跃宝箱的进度），-1 表示宝箱已领取
	/// </summary>
	public int completeTaskNumber
	{
		get { return Get(TypeActivity, KeyActivity); }
		set
		{
			if (dailyTaskData.Count > TypeActivity && dailyTaskData[TypeActivity].Count > KeyActivity && dailyTaskData[TypeActivity][KeyActivity] != value)
			{
				dailyTaskData[TypeActivity][KeyActivity] = value;
				UploadData();
			}
		}
	}

	/// <summary>
	/// 用某角色完成了一场比赛
	/// </summary>
	public void setUseRole_Game(BaseCharacterID roleID)
	{
		int key = (int)roleID - 1;
		Set(TypeUseRole, key, Get(TypeUseRole, key) + 1);
	}

	/// <summary>
	/// 携带某宠物完成了一场比赛
	/// </summary>
	public void setUseMount_Game(MOUNTID mountID)
	{
		int key = (int)mountID - 1;
		Set(TypeUseMount, key, Get(TypeUseMount, key) + 1);
	}

	/// <summary>
	/// Progress of one task; 0 for a task the table does not have.
	/// </summary>
	private int Get(int type, int key)
	{
		if (type < 0 || type >= dailyTaskData.Count || key < 0 || key >= dailyTaskData[type].Count)
		{
			return 0;
		}
		return dailyTaskData[type][key];
	}

	/// <summary>
	/// A claimed task (-1) keeps its value, so counting on after the claim cannot make it claimable
	/// again. A change is uploaded and the task page refreshes that type.
	/// </summary>
	private void Set(int type, int key, int value)
	{
		if (type < 0 || type >= dailyTaskData.Count || key < 0 || key >= dailyTaskData[type].Count)
		{
			return;
		}
		int old = dailyTaskData[type][key];
		if (old < 0 || value < 0 || old == value)
		{
			return;
		}
		dailyTaskData[type][key] = value;
		UploadData();
		DailyActiveManager.TriggerDailyEvent(type);
	}
	#endregion

	#region 存档串
	/// <summary>
	/// Fills this object from a save string in place, so holders of it see the loaded data; a new
	/// account's save is "{}". Initial saves the day before the task page draws, so a draw that
	/// does not give every task type one task of the table counts as not drawn: dateTime is
	/// cleared so the task page draws again.
	/// </summary>
	public void Load(string info)
	{
		Dictionary<string, object> dic = (Dictionary<string, object>)MiniJSON.Json.Deserialize(info);
		dailyTask.Clear();
		dailyTaskData.Clear();
		dateTime = string.Empty;
		if (dic.ContainsKey("dateTime"))
		{
			dateTime = (string)dic["dateTime"];
			dailyTask.AddRange(LoadingSaveData.ReadIntList(dic, "dailyTask"));
			foreach (object row in (List<object>)dic["dailyTaskData"])
			{
				List<int> cells = new List<int>();
				foreach (object cell in (List<object>)row)
				{
					cells.Add(Convert.ToInt32(cell));
				}
				dailyTaskData.Add(cells);
			}
		}
		Shape();
		bool drawn = dailyTask.Count == dailyTaskData.Count;
		for (int i = 0; drawn && i < dailyTask.Count; i++)
		{
			drawn = dailyTask[i] >= 0 && dailyTask[i] < dailyTaskData[i].Count;
		}
		if (!drawn)
		{
			dateTime = string.Empty;
		}
	}

	private string ToSaveString()
	{
		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic["dateTime"] = dateTime;
		dic["dailyTask"] = new List<int>(dailyTask);
		List<object> data = new List<object>();
		for (int i = 0; i < dailyTaskData.Count; i++)
		{
			data.Add(new List<int>(dailyTaskData[i]));
		}
		dic["dailyTaskData"] = data;
		return MiniJSON.Json.Serialize(dic);
	}

	/// <summary>
	/// Gives dailyTaskData one list per task type of the table and one cell per task, keeping the
	/// values already there and cutting off cells the table no longer has.
	/// </summary>
	private void Shape()
	{
		Dictionary<int, Daily> table = Singleton<LoadingResources>.Instance.dailyTaskData;
		while (dailyTaskData.Count < table.Count)
		{
			dailyTaskData.Add(new List<int>());
		}
		if (dailyTaskData.Count > table.Count)
		{
			dailyTaskData.RemoveRange(table.Count, dailyTaskData.Count - table.Count);
		}
		for (int type = 0; type < dailyTaskData.Count; type++)
		{
			int count = table.ContainsKey(type) ? table[type].taskDailyDatas.Count : 0;
			List<int> cells = dailyTaskData[type];
			while (cells.Count < count)
			{
				cells.Add(0);
			}
			if (cells.Count > count)
			{
				cells.RemoveRange(count, cells.Count - count);
			}
		}
	}
	#endregion
}
