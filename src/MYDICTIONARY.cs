/// <summary>
/// 道具字典：服务器道具表(reqUpdateHasPropInfo)的道具ID
/// </summary>
public enum MYDICTIONARY
{
	/// <summary>
	/// The server answers onHasPropInfo with one string per id, in id order, so these values are
	/// also the indices of that list.
	/// </summary>
	Ticket_1000g = 0,       //中级抽卡券
	Ticket_10d = 1,         //高级抽卡券
	Vouchers_common = 2,    //普通vip卡片
	Vouchers_senior = 3,    //高级vip卡片
	CharacterPieces = 4,    //人物碎片（逗号分隔，每个人物一个数）
	MountPieces = 5,        //坐骑金币碎片
}
