/// <summary>
/// 装扮、账号等级带来的属性加成种类
/// </summary>
[System.Serializable]
public enum AttributeBounsType
{
	/// <summary>
	/// Costume tables name these members in their bonus columns, and TemporaryData keeps one
	/// running total per member.
	/// </summary>
	GoldBouns,      //金币加成
	ATSCBouns,      //攻击技能出现概率加成
	ASCBouns,       //加速技能出现概率加成
	DSCBouns,       //减速技能出现概率加成
	DLBouns,        //减速减免
	RTBouns,        //复活时间缩短
	PTBouns,        //宠物能量加成
}
