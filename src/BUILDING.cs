/// <summary>
/// 关卡存档字段：CheckPointAttribute 把关卡的解锁状态和星数按这两个编号（转成字符串）存进字典。
/// </summary>
public enum BUILDING
{
    CPSType = 0,    //关卡状态：1 为已解锁
    CPStar = 1,     //关卡获得的星星数
}
