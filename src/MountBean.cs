using System.Globalization;

/// <summary>
/// 坐骑某一等级的静态数据（配表 Data/MountLevel 的一行）
/// </summary>
public class MountBean
{
	public MOUNTID mountID;

	public int level;

	/// <summary>
	/// 释放坐骑技能需要的星星数
	/// </summary>
	public int starNeed;

	/// <summary>
	/// 坐骑技能持续时间（秒）
	/// </summary>
	public float lastTime;

	/// <summary>
	/// 骑乘时的速度加成（单位/秒）
	/// </summary>
	public float speedPlus;

	/// <summary>
	/// 从本级升到下一级的价格
	/// </summary>
	public CurrencyType currencyType;
	public int currencyNumber;

	/// <summary>
	/// Row: mount (MOUNTID name),level,starNeed,skillTime,speedPlus,currency name,price.
	/// </summary>
	public MountBean(string str)
	{
		string[] strs = str.Split(',');
		mountID = (MOUNTID)System.Enum.Parse(typeof(MOUNTID), strs[0]);
		level = int.Parse(strs[1]);
		starNeed = int.Parse(strs[2]);
		lastTime = float.Parse(strs[3], CultureInfo.InvariantCulture);
		speedPlus = float.Parse(strs[4], CultureInfo.InvariantCulture);
		currencyType = (CurrencyType)System.Enum.Parse(typeof(CurrencyType), strs[5]);
		currencyNumber = int.Parse(strs[6]);
	}
}
