using System.Globalization;

/// <summary>
/// 角色某一等级的静态数据（配表 Data/RoleData 的一行）。
/// 值为 -1 表示该角色没有这项属性，界面不显示；每个角色最多4项不为 -1。
/// </summary>
public class RoleDataManager
{
	/// <summary>
	/// Fields left at -1 are hidden in the UI, so -1 must stay the only "absent" marker in the
	/// table.
	/// </summary>
	public float velocityFront;         //前进速度（单位/秒）
	public float maxVelocityFront;      //最大前进速度（单位/秒）
	public float expPlus;               //经验加成（%）
	public float goldBouns;             //金币加成（%）
	public float pieceChance;           //碎片获得加成（%）
	public float decAvoidVelocityPlus;  //减速减免（%）
	public float invincibleTime;        //无敌时间加成（秒）
	public float mountStarNeed;         //星星能量加成（%）
	public float reviveTime;            //复活时间缩短（秒）

	/// <summary>
	/// 从本级升到下一级的价格
	/// </summary>
	public CurrencyType currencyName;
	public int currencyNumber;

	/// <summary>
	/// Row: character,level,velocityFront,maxVelocityFront,expPlus,goldBouns,pieceChance,
	/// decAvoidVelocityPlus,invincibleTime,mountStarNeed,reviveTime,currency name,price.
	/// Columns 0 and 1 (character and level) are read by LoadingResources to place the row.
	/// </summary>
	public RoleDataManager(string str)
	{
		// Columns are read by fixed position, so a row with fewer than 13 fields throws
		// IndexOutOfRangeException.
		string[] strs = str.Split(',');
		velocityFront = ParseFloat(strs[2]);
		maxVelocityFront = ParseFloat(strs[3]);
		expPlus = ParseFloat(strs[4]);
		goldBouns = ParseFloat(strs[5]);
		pieceChance = ParseFloat(strs[6]);
		decAvoidVelocityPlus = ParseFloat(strs[7]);
		invincibleTime = ParseFloat(strs[8]);
		mountStarNeed = ParseFloat(strs[9]);
		reviveTime = ParseFloat(strs[10]);
		// Enum.Parse is case-sensitive and throws on a name not in CurrencyType; it also accepts a
		// plain number.
		currencyName = (CurrencyType)System.Enum.Parse(typeof(CurrencyType), strs[11]);
		currencyNumber = int.Parse(strs[12]);
	}

	/// <summary>
	/// Invariant culture makes "1.5" parse the same on devices whose locale uses a decimal comma.
	/// </summary>
	private static float ParseFloat(string str)
	{
		return float.Parse(str, CultureInfo.InvariantCulture);
	}
}
