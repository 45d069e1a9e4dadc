using System;
using System.Collections.Generic;

/// <summary>
/// 窝里的一个宠物蛋（存档）。整个窝存成一个 JSON 数组（reqUpdateMountEggs / onMountEggsList），
/// 每个蛋例如 {"quality":0,"state":2,"time":1714550400}：time 是孵化完成的服务器时间（秒）。
/// </summary>
public class EggSaveData
{
	public EggQuality quality;

	/// <summary>
	/// 蛋的状态（EggItem 的状态号，例如 2 为孵化中、3 为孵化完成）
	/// </summary>
	public int state;

	/// <summary>
	/// 孵化完成的时间（本地时间，与 Util_zh.GetTimer(KBEMgr.NetTime) 可直接比较）
	/// </summary>
	public DateTime time;

	public EggSaveData(EggQuality quality, int state, DateTime time)
	{
		this.quality = quality;
		this.state = state;
		this.time = time;
	}

	public EggSaveData(Dictionary<string, object> dic)
	{
		quality = (EggQuality)Convert.ToInt32(dic["quality"]);
		state = Convert.ToInt32(dic["state"]);
		time = Util_zh.GetTimer(Convert.ToInt32(dic["time"]));
	}

	/// <summary>
	/// The egg as saved: time goes out as server seconds, the inverse of Util_zh.GetTimer.
	/// </summary>
	public Dictionary<string, object> ToDictionary()
	{
		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic["quality"] = (int)quality;
		dic["state"] = state;
		dic["time"] = (long)Math.Round((time - Util_zh.GetTimer(0)).TotalSeconds);
		return dic;
	}
}
