using System;
using System.Collections.Generic;

/// <summary>
/// 坐骑动态数据（存档）。存档串是 JSON 对象，例如 {"mountId":3,"level":2,"skillLevel":1}，
/// ToString() 返回这个串（上传 reqUpdateMountInfo 和日志都用它）。
/// </summary>
public class MountData
{
	public MOUNTID mountId;

	/// <summary>
	/// 坐骑等级，从1开始
	/// </summary>
	public int level = 1;

	/// <summary>
	/// 坐骑技能等级，从1开始
	/// </summary>
	public int skillLevel = 1;

	public MountData()
	{
	}

	/// <summary>
	/// Reads a save string. A sold pet's slot is saved empty (a player card lists it too): that is
	/// logged and leaves mountId at Null.
	/// </summary>
	public MountData(string info)
	{
		Dictionary<string, object> dic = MiniJSON.Json.Deserialize(info) as Dictionary<string, object>;
		if (dic == null)
		{
			Debuger.LogError("MountData: bad save data " + info);
			return;
		}
		mountId = (MOUNTID)Convert.ToInt32(dic["mountId"]);
		level = Convert.ToInt32(dic["level"]);
		skillLevel = Convert.ToInt32(dic["skillLevel"]);
	}

	/// <summary>
	/// The save string: MiniJSON writes an object it does not know as this text.
	/// </summary>
	public override string ToString()
	{
		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic["mountId"] = (int)mountId;
		dic["level"] = level;
		dic["skillLevel"] = skillLevel;
		return MiniJSON.Json.Serialize(dic);
	}
}
