/*
 * Holds one player's identity, appearance and level data and moves it between three forms.
 * RefreshData fills it from local game state. RefreshServerData fills it from a dictionary, and
 * ToDic writes one back using the same keys. exhaustAccessoryID travels under the key "effectID".
 * playerName is Unicode-encoded in the dictionary form and decoded on read, so ToDic followed by
 * RefreshServerData round-trips every field.
 */
using KBEngine;
using System.Collections.Generic;
using System;
using MiniJSON;

/// <summary>
/// 玩家服务器数据
/// </summary>
public class ServerPlayerData
{
    public Int64 dbID;                               //玩家数据库ID
    public Int32 characterID;                        //存储器占用，暂时无用
    public Int32 roleID;                             //角色类型
    public Int32 playerLevel = 1;                    //玩家等级
    public string playerName = string.Empty;         //玩家名称
    public Int32 clothID;                            //角色皮肤
    public Int32 faceAccessoryID;                    //角色面部装饰
    public Int32 headAccessoryID;                    //角色头部装饰
    public Int32 mountID;                            //宠物类型
    public Int32 roleLevel;                          //角色等级
    public Int32 mountLevel;                         //宠物等级
    public Int32 mountRank;                          //宠物品质
    public Int32 exhaustAccessoryID;                 //尾气编号
    public Int32 roomID;                            //房间编号， 0未匹配，x有匹配

    public ServerPlayerData()
    {

    }

    /// <summary>
    /// 刷新本地数据
    /// </summary>
    public void RefreshData()
    {
        // dbID, mountRank and roomID are reset to 0 and characterID is fixed at 1, because local
        // data has no source for them.
        dbID = 0;
        characterID = 1;
        roleID = GlobalData.CharacterTypeNum ;
        clothID = GlobalData.ClothID;
        faceAccessoryID = GlobalData.FaceID;
        headAccessoryID = GlobalData.HatID;
        mountID = GlobalData.PetType;
        playerLevel = AccountInformation.Instance.Level;
        playerName = GlobalData.mainPlayerName;
        roleLevel = GlobalData.CharacterLevel;
        // The save data is indexed by GlobalData.PetNum while mountID comes from
        // GlobalData.PetType; an index outside mountData throws.
        mountLevel = LoadingSaveData.GetInstance().mountData[GlobalData.PetNum].level;
        mountRank = 0;
        exhaustAccessoryID = GlobalData.EffectID;
        roomID = 0;
    }

    /// <summary>
    /// 刷新服务器数据
    /// </summary>
    /// <param name="dic"></param>
    public void RefreshServerData(Dictionary<string, object> dic)
    {
        // Every key must be present or the indexer throws KeyNotFoundException. Convert accepts
        // any boxed numeric type, such as a long from a JSON parser, and throws OverflowException
        // if the value does not fit.
        dbID = Convert.ToInt64(dic["dbID"]);
        characterID = Convert.ToInt32(dic["characterID"]);
        roleID = Convert.ToInt32(dic["roleID"]);
        clothID = Convert.ToInt32(dic["clothID"]);
        faceAccessoryID = Convert.ToInt32(dic["faceAccessoryID"]);
        headAccessoryID = Convert.ToInt32(dic["headAccessoryID"]);
        mountID = Convert.ToInt32(dic["mountID"]);
        playerLevel = Convert.ToInt32(dic["playerLevel"]);
        playerName = StringToUniCode.FromUnicodeString(Convert.ToString(dic["playerName"]));
        roleLevel = Convert.ToInt32(dic["roleLevel"]);
        mountLevel = Convert.ToInt32(dic["mountLevel"]);
        mountRank = Convert.ToInt32(dic["mountRank"]);
        exhaustAccessoryID = Convert.ToInt32(dic["effectID"]);
        roomID = Convert.ToInt32(dic["roomID"]);
    }

    /// <summary>
    /// 转化成dic结构
    /// </summary>
    /// <returns></returns>
    public Dictionary<string, object> ToDic()
    {
        // A fresh dictionary is used, so each Add gets a new key and cannot throw on duplicates.
        Dictionary<string, object> returndic = new Dictionary<string, object>();
        returndic.Add("dbID", dbID);
        returndic.Add("characterID", characterID);
        returndic.Add("roleID", roleID);
        returndic.Add("clothID", clothID);
        returndic.Add("faceAccessoryID", faceAccessoryID);
        returndic.Add("headAccessoryID", headAccessoryID);
        returndic.Add("mountID", mountID);
        returndic.Add("playerLevel", playerLevel);
        returndic.Add("playerName", StringToUniCode.ToUnicodeString(playerName));
        returndic.Add("roleLevel", roleLevel);
        returndic.Add("mountLevel", mountLevel);
        returndic.Add("mountRank", mountRank);
        returndic.Add("effectID", exhaustAccessoryID);
        returndic.Add("roomID", roomID);
        return returndic;
    }

    /// <summary>
    /// 重写输出
    /// </summary>
    /// <returns></returns>
    public new void ToString()
    {
        // Logs only the first six fields and returns nothing. Because this method hides
        // object.ToString with a void signature, string concatenation and calls through an object
        // reference still use object.ToString.
        Debuger.Log("dbID : " + dbID + "characterid : " + characterID + ", roleID : " + roleID + ", clothID : " + clothID + ", faceAccessoryID : " + faceAccessoryID + ", headAccessoryID : " + headAccessoryID);
    }
}
