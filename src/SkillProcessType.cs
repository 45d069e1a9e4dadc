/// <summary>
/// 角色操作同步事件编号（reqTriggerEvent / onTriggerEvent 的 eventID）。
/// Jump = 1（参数 "1" 一段跳 / "2" 二段跳）、Skill = 3（参数为技能编号）、Pet = 4 与主角发送的数字一致；
/// JumpFinish 在落地时发送落点 "x|y|z"；RebornStart 是复活（1002）。
/// </summary>
public enum SkillProcessType
{
    Jump = 1,           //跳跃
    JumpFinish = 2,     //跳跃落地
    Skill = 3,          //释放技能
    Pet = 4,            //释放宠物
    RebornStart = 1002, //复活
}
