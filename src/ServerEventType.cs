/// <summary>
/// 服务器转发的比赛事件编号（onTriggerRoomEvent / onTriggerEvent 的 eventID）。
/// 房间事件：PVPLoading 载入进度，Ready = 11 与 ReadyFinish = 12 是 GameEnterInitialize 发送的准备握手，
/// GameFinish 是服务器对冲线（EEventType.EventType_RUNFINISH）的回复 "dbid,pos,vel,distance,rank,winCount"，
/// OnEffect 转发受击效果 "pos,heartStyle,num,num2,id"（法术 1007）。
/// 角色事件：OnDeath 转发死亡 "pos,deathStyle,rebornPos,onlyID,skillName,attackerID"（死亡 1001）。
/// </summary>
public enum ServerEventType
{
    PVPLoading = 10,        //载入进度
    Ready = 11,             //准备
    ReadyFinish = 12,       //准备完成
    GameFinish = 13,        //到达终点（服务器给出名次）
    OnDeath = 1001,         //死亡
    OnEffect = 1007,        //法术效果（受击状态）
}
