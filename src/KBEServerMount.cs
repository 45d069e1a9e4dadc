/// <summary>
/// 房间名单里一名玩家出战宠物的数据。服务器转发的是客户端上传的宠物存档字符串，用 MountData 的字符串构造读回来。
/// </summary>
public class KBEServerMount
{
    public MOUNTID mountId;     //宠物类型
    public int level;           //宠物等级
    public int skillLevel;      //宠物技能等级

    public void ParseData(string info)
    {
        // info must be a MountData save string. Parsing follows that constructor's rules.
        MountData data = new MountData(info);
        mountId = data.mountId;
        level = data.level;
        skillLevel = data.skillLevel;
    }
}
