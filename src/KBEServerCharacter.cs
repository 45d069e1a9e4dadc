/*
 * Holds one roster player's battle character, read from its save string. ParseData builds a
 * RoleAttribute from the string and copies the character, looks, level and skill levels.
 */
using System.Collections.Generic;

/// <summary>
/// 房间名单里一名玩家出战角色的数据。服务器转发的是客户端自己上传的角色存档字符串
/// （RoleAttribute.ConvertToSavedDictionary 写出的格式），所以这里用 RoleAttribute 的字符串构造读回来。
/// </summary>
public class KBEServerCharacter
{
    public BaseCharacterID baseCharacterID;                 //角色
    public ClothID currentCloth;                            //衣服
    public FaceAccessoryID currentFace;                     //脸部装扮
    public HeadAccessoryID currentHead;                     //帽子
    public ExhaustAccessoryID currentExhaust;               //排气孔特效
    public int level;                                       //角色等级
    public List<int> level_skill = new List<int>();         //各技能等级

    public void ParseData(string info)
    {
        RoleAttribute attribute = new RoleAttribute(info);
        baseCharacterID = attribute.baseCharacterID;
        currentCloth = attribute.currentCloth;
        currentFace = attribute.currentFace;
        currentHead = attribute.currentHead;
        currentExhaust = attribute.currentExhaust;
        level = attribute.level;
        // The skill levels go into a new list, so later changes to the RoleAttribute's list do not
        // reach this one.
        level_skill = new List<int>(attribute.level_skill);
    }
}
