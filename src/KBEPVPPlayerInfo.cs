using System;
using KBEngine;

/// <summary>
/// PVP 房间里一名玩家（或机器人，dbid 小于 0）的信息：KBEPVP.AddPlayerInfo 按服务器的房间名单填写，
/// SortPlayers 按匹配结果给出座位号 mPlotID，准备阶段记下对应的 Account。
/// </summary>
public class KBEPVPPlayerInfo
{
    public Int64 mDbid;                     //数据库ID，机器人为负数
    public string mName = string.Empty;     //玩家名字
    public int mLevel;                      //玩家等级
    public int mPlotID = -1;                //座位号（0~3），未排座位时为 -1
    public int mPoint;                      //天梯积分
    /// <summary>
    /// Stays null for robots, so any use must check it first.
    /// </summary>
    public Account mAccount;                //对应的服务器实体（机器人没有）
    public KBEServerCharacter mCharacter;   //出战角色
    public KBEServerMount mMount;           //出战宠物
}
