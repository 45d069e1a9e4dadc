using System;
using System.Collections.Generic;

/// <summary>
/// 玩家存档：角色、坐骑、蛋、装扮、每日和成长任务、关卡进度。
/// 存档保存在服务器：这里的改动用 KBEMgr 的 reqUpdate* 上传，服务器原样保存，下次登录在各列表回调里发回
/// （onCharacterList、onMountList、onMountEggsList、onCostumeList、onTaskInfo），由 Set* 读入。
/// 新账号（onFirstLogin(0)）用 Loading* 建立初始存档并上传。
/// 各集合在读入和删除时原地更新，界面持有的引用始终有效。
/// </summary>
public class LoadingSaveData
{
	/// <summary>
	/// reqUpdateTaskInfo 的任务组：1 每日任务，2 成长任务
	/// </summary>
	public const int DailyTaskGroup = 1;
	public const int GrowthTaskGroup = 2;

	/// <summary>
	/// CostumeDeal 的装扮种类
	/// </summary>
	private const int CostumeHead = 0;
	private const int CostumeFace = 1;
	private const int CostumeExhaust = 3;

	private static LoadingSaveData mInstance;

	/// <summary>
	/// 角色存档，键为角色ID
	/// </summary>
	public Dictionary<BaseCharacterID, RoleAttribute> roleDynamicData = new Dictionary<BaseCharacterID, RoleAttribute>();

	/// <summary>
	/// 拥有的坐骑，序号即 GlobalData.PetNum；服务器按序号保存（reqUpdateMountInfo(序号, 串)）
	/// </summary>
	public List<MountData> mountData = new List<MountData>();

	/// <summary>
	/// 窝里的蛋，序号即蛋的编号
	/// </summary>
	public List<EggSaveData> eggData = new List<EggSaveData>();

	public DailyTaskSaveData dailyTaskSaveData = new DailyTaskSaveData();

	public GrowthTaskSaveData growthTaskSaveData = new GrowthTaskSaveData();

	/// <summary>
	/// 拥有的装扮：值为 1 表示已拥有
	/// </summary>
	public Dictionary<HeadAccessoryID, int> costumeHeadSaveData = new Dictionary<HeadAccessoryID, int>();
	public Dictionary<FaceAccessoryID, int> costumeFaceSaveData = new Dictionary<FaceAccessoryID, int>();
	public Dictionary<ExhaustAccessoryID, int> costumeExhaustSaveData = new Dictionary<ExhaustAccessoryID, int>();

	/// <summary>
	/// 其他种类的装扮（如衣服，种类 2）：种类 → 装扮ID → 值。只为保持与服务器一致（删除存档时清掉）。
	/// </summary>
	private Dictionary<int, Dictionary<int, int>> otherCostumeSaveData = new Dictionary<int, Dictionary<int, int>>();

	/// <summary>
	/// How many mount slots the server holds, so a shorter list blanks the slots past its end.
	/// </summary>
	private int serverMountCount;

	public static LoadingSaveData GetInstance()
	{
		if (mInstance == null)
		{
			mInstance = new LoadingSaveData();
		}
		return mInstance;
	}

	#region 新账号初始化
	/// <summary>
	/// 初始关卡进度：第一关开放
	/// </summary>
	public void LoadingFristCheckPointDynamicData()
	{
		MonoSingleton<KBEMgr>.Instance.reqUpdateMissionInfo(0, "0");
	}

	/// <summary>
	/// 初始角色存档：每个角色 1 级，基础装扮；序号为 selectIndex 的角色（0 起）已拥有并出战。上传每个角色。
	/// 已有的角色原地重置。
	/// </summary>
	public void LoadingroleDynamicData(int selectIndex)
	{
		for (int i = 0; i < PlayableCharacterCount; i++)
		{
			BaseCharacterID id = (BaseCharacterID)(i + 1);
			RoleAttribute attribute = NewRole(id);
			attribute.isUnlock = i == selectIndex;
			attribute.isBattle = i == selectIndex;
			RoleAttribute held;
			if (roleDynamicData.TryGetValue(id, out held))
			{
				held.CopyFrom(attribute);
				attribute = held;
			}
			else
			{
				roleDynamicData.Add(id, attribute);
			}
			UploadRole(attribute);
		}
	}

	/// <summary>
	/// 初始每日任务存档：尚未抽任务（打开任务界面时抽），进度为 0。上传。
	/// </summary>
	public void LoadingDailyTask()
	{
		dailyTaskSaveData.Load("{}");
		dailyTaskSaveData.UploadData();
	}

	/// <summary>
	/// 初始成长任务存档：每类从第一阶段开始，进度为 0。上传。
	/// </summary>
	public void LoadingGrowthTask()
	{
		growthTaskSaveData.Reset();
		growthTaskSaveData.UploadData();
	}
	#endregion

	#region 读入服务器存档
	/// <summary>
	/// 关卡进度列表：每项 {"id": 关卡号, "info": 成绩}；客户端不读关卡进度
	/// </summary>
	public void SetCheckLevel(List<object> missions)
	{
	}

	public void SetDailyTask(string dailyTask)
	{
		dailyTaskSaveData.Load(dailyTask);
	}

	public void SetGrowthTask(string growTask)
	{
		growthTaskSaveData.Load(growTask);
	}

	/// <summary>
	/// 角色列表：每项 {"id": 角色序号, "info": 角色存档串}。服务器没有的角色按未拥有的初始数据补上。
	/// 已有的角色原地更新。
	/// </summary>
	public void SetCharacter(List<object> characters)
	{
		Dictionary<BaseCharacterID, RoleAttribute> loaded = new Dictionary<BaseCharacterID, RoleAttribute>();
		for (int i = 0; i < characters.Count; i++)
		{
			Dictionary<string, object> character = (Dictionary<string, object>)characters[i];
			RoleAttribute attribute = new RoleAttribute((string)character["info"]);
			loaded[attribute.baseCharacterID] = attribute;
		}
		for (int i = 0; i < PlayableCharacterCount; i++)
		{
			BaseCharacterID id = (BaseCharacterID)(i + 1);
			if (!loaded.ContainsKey(id))
			{
				loaded[id] = NewRole(id);
			}
		}
		foreach (KeyValuePair<BaseCharacterID, RoleAttribute> pair in loaded)
		{
			RoleAttribute held;
			if (roleDynamicData.TryGetValue(pair.Key, out held))
			{
				held.CopyFrom(pair.Value);
			}
			else
			{
				roleDynamicData.Add(pair.Key, pair.Value);
			}
		}
	}

	/// <summary>
	/// 坐骑列表：每项 {"id": 序号, "info": 坐骑存档串}，按序号排成 mountData；空串的序号已删除。
	/// </summary>
	public void SetMount(List<object> mounts)
	{
		SortedDictionary<int, string> slots = new SortedDictionary<int, string>();
		for (int i = 0; i < mounts.Count; i++)
		{
			Dictionary<string, object> mount = (Dictionary<string, object>)mounts[i];
			int id = Convert.ToInt32(mount["id"]);
			slots[id] = (string)mount["info"];
			serverMountCount = Math.Max(serverMountCount, id + 1);
		}
		mountData.Clear();
		foreach (KeyValuePair<int, string> slot in slots)
		{
			if (slot.Value != string.Empty)
			{
				mountData.Add(new MountData(slot.Value));
			}
		}
	}

	/// <summary>
	/// 蛋窝：JSON 数组，每个蛋一个对象（见 EggSaveData）
	/// </summary>
	public void SetNest(string eggs)
	{
		eggData.Clear();
		List<object> list = (List<object>)MiniJSON.Json.Deserialize(eggs);
		for (int i = 0; i < list.Count; i++)
		{
			eggData.Add(new EggSaveData((Dictionary<string, object>)list[i]));
		}
	}

	/// <summary>
	/// 装扮列表：每项 {"type": 种类, "id": 装扮ID, "info": 值}，按上传顺序，后面的覆盖前面的；
	/// 值不大于 0 表示不再拥有。
	/// </summary>
	public void SetCostume(List<object> costumes)
	{
		for (int i = 0; i < costumes.Count; i++)
		{
			Dictionary<string, object> costume = (Dictionary<string, object>)costumes[i];
			int type = Convert.ToInt32(costume["type"]);
			int id = Convert.ToInt32(costume["id"]);
			int value = Convert.ToInt32(costume["info"]);
			switch (type)
			{
				case CostumeHead:
					SetOwned(costumeHeadSaveData, (HeadAccessoryID)id, value);
					break;
				case CostumeFace:
					SetOwned(costumeFaceSaveData, (FaceAccessoryID)id, value);
					break;
				case CostumeExhaust:
					SetOwned(costumeExhaustSaveData, (ExhaustAccessoryID)id, value);
					break;
				default:
					SetOwned(OtherCostume(type), id, value);
					break;
			}
		}
	}
	#endregion

	#region 上传
	/// <summary>
	/// 装扮交易：上传某装扮的拥有状态。type 0 帽子，1 脸饰，2 衣服，3 尾气特效；调用前装扮的存档值已设好，
	/// 没有存档值的按已拥有(1)处理。
	/// </summary>
	public void CostumeDeal(int type, int id)
	{
		int value;
		switch (type)
		{
			case CostumeHead:
				value = OwnedValue(costumeHeadSaveData, (HeadAccessoryID)id);
				break;
			case CostumeFace:
				value = OwnedValue(costumeFaceSaveData, (FaceAccessoryID)id);
				break;
			case CostumeExhaust:
				value = OwnedValue(costumeExhaustSaveData, (ExhaustAccessoryID)id);
				break;
			default:
				value = OwnedValue(OtherCostume(type), id);
				break;
		}
		MonoSingleton<KBEMgr>.Instance.reqUpdateCostumeInfo(type, id, value);
	}

	/// <summary>
	/// 上传整个坐骑列表（增加、卖出、升级坐骑后调用）：序号 i 存 mountData[i]，之后服务器多出的序号存空串。
	/// </summary>
	public void SaveMount()
	{
		for (int i = 0; i < mountData.Count; i++)
		{
			MonoSingleton<KBEMgr>.Instance.reqUpdateMountInfo(i, mountData[i].ToString(), mountData[i]);
		}
		for (int i = mountData.Count; i < serverMountCount; i++)
		{
			MonoSingleton<KBEMgr>.Instance.reqUpdateMountInfo(i, string.Empty);
		}
		serverMountCount = mountData.Count;
	}

	/// <summary>
	/// 上传蛋窝（加蛋、孵化状态变化后调用）
	/// </summary>
	public void SaveNest()
	{
		List<object> list = new List<object>();
		for (int i = 0; i < eggData.Count; i++)
		{
			list.Add(eggData[i].ToDictionary());
		}
		MonoSingleton<KBEMgr>.Instance.reqUpdateMountEggs(MiniJSON.Json.Serialize(list));
	}
	#endregion

	/// <summary>
	/// 删除存档：所有存档回到新账号的初始状态，并把初始状态上传（已有的坐骑、蛋、装扮在服务器上清掉）。
	/// </summary>
	public void Delete()
	{
		LoadingFristCheckPointDynamicData();
		LoadingroleDynamicData(0);

		mountData.Clear();
		SaveMount();
		eggData.Clear();
		SaveNest();

		ClearCostume(costumeHeadSaveData, CostumeHead);
		ClearCostume(costumeFaceSaveData, CostumeFace);
		ClearCostume(costumeExhaustSaveData, CostumeExhaust);
		foreach (KeyValuePair<int, Dictionary<int, int>> other in otherCostumeSaveData)
		{
			ClearCostume(other.Value, other.Key);
		}

		LoadingDailyTask();
		LoadingGrowthTask();
	}

	#region 内部
	/// <summary>
	/// Characters ids 1..4 are playable; Star and later have no base costumes yet.
	/// </summary>
	private static int PlayableCharacterCount
	{
		get { return (int)BaseCharacterID.Star - 1; }
	}

	/// <summary>
	/// A new character: level 1, the first four skills at level 1 and the last two locked (they
	/// open at character level 5), wearing its own base costume.
	/// </summary>
	private static RoleAttribute NewRole(BaseCharacterID id)
	{
		RoleAttribute attribute = new RoleAttribute();
		attribute.baseCharacterID = id;
		attribute.level = 1;
		for (int i = 0; i < RoleAttribute.SkillCount; i++)
		{
			attribute.level_skill.Add(i < 4 ? 1 : 0);
		}
		attribute.currentCloth = BaseCostume<ClothID>(id);
		attribute.currentHead = BaseCostume<HeadAccessoryID>(id);
		attribute.currentFace = BaseCostume<FaceAccessoryID>(id);
		attribute.currentExhaust = ExhaustAccessoryID.None;
		attribute.currentMount = 0;
		return attribute;
	}

	/// <summary>
	/// The "<character>Base" member of a costume enum, or its first member when there is none.
	/// </summary>
	private static T BaseCostume<T>(BaseCharacterID id)
	{
		string name = id.ToString() + "Base";
		if (Enum.IsDefined(typeof(T), name))
		{
			return (T)Enum.Parse(typeof(T), name);
		}
		return default(T);
	}

	private static void UploadRole(RoleAttribute attribute)
	{
		MonoSingleton<KBEMgr>.Instance.reqUpdateCharacterInfo((int)attribute.baseCharacterID - 1, attribute.ConvertToSavedDictionary());
	}

	private Dictionary<int, int> OtherCostume(int type)
	{
		Dictionary<int, int> saveData;
		if (!otherCostumeSaveData.TryGetValue(type, out saveData))
		{
			saveData = new Dictionary<int, int>();
			otherCostumeSaveData.Add(type, saveData);
		}
		return saveData;
	}

	private static void SetOwned<T>(Dictionary<T, int> saveData, T id, int value)
	{
		if (value > 0)
		{
			saveData[id] = value;
		}
		else
		{
			saveData.Remove(id);
		}
	}

	private static int OwnedValue<T>(Dictionary<T, int> saveData, T id)
	{
		int value;
		if (!saveData.TryGetValue(id, out value))
		{
			value = 1;
			saveData.Add(id, value);
		}
		return value;
	}

	/// <summary>
	/// Uploads every owned costume of one kind as no longer owned, then empties the kind.
	/// </summary>
	private static void ClearCostume<T>(Dictionary<T, int> saveData, int type)
	{
		foreach (T id in saveData.Keys)
		{
			MonoSingleton<KBEMgr>.Instance.reqUpdateCostumeInfo(type, Convert.ToInt32(id), 0);
		}
		saveData.Clear();
	}

	public static List<int> ReadIntList(Dictionary<string, object> dic, string key)
	{
		List<int> result = new List<int>();
		foreach (object value in (List<object>)dic[key])
		{
			result.Add(Convert.ToInt32(value));
		}
		return result;
	}
	#endregion
}
