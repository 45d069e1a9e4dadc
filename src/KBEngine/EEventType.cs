namespace KBEngine
{
    /// <summary>
    /// 客户端请求的比赛事件编号（房主替机器人发送时使用）。
    /// 跳跃、技能、道具与主角直接写的数字 1、3、4 相同；RUNFINISH 是冲线房间事件，参数 "dbid,pos,vel,spendTime"，
    /// 服务器以 ServerEventType.GameFinish 回复。
    /// </summary>
    public enum EEventType
    {
        EventType_Velocity = 1,     //速度变化（跳跃）
        EventType_SkillUse = 3,     //使用技能
        EventType_ItemUse = 4,      //使用道具（宠物）
        EventType_RUNFINISH = 13,   //到达终点
    }
}
