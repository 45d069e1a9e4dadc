/// <summary>
/// 电脑对手当前的技能状态：Silent 刚放过技能、暂时安静；Null 没有特别的状态；Lively 活跃，不再按距离调速。
/// </summary>
public enum AIState
{
    Silent,     //安静（刚释放技能）
    Null,       //普通
    Lively,     //活跃
}
