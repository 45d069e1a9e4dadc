/*
 * Describes one account level: level number, experience, the glodBouns value, energy cap, and
 * paired per-character currency types and amounts. It is filled either in the Unity inspector or
 * by parsing a comma-separated string.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 账号等级信息
/// </summary>
[System.Serializable()]
public class AccountLevelData
{
    //用于前段配置
    [HeaderAttribute("账号等级")]
    [SerializeField]
    public int level; //账号等级

    [SerializeField]
    [HeaderAttribute("升级经验")]
    public float exp;//升级经验
    
    [SerializeField]
    [HeaderAttribute("金币加成")]
    public float glodBouns; //金币加成 
    
    [HeaderAttribute("体力上限")]
    [SerializeField]
    public int physicalLimit;  //体力上限
    
    [SerializeField]
    [HeaderAttribute("每个人物货币种类")]
    public List<CurrencyType> currencyTypes; //每个人物货币种类 
    
    [SerializeField]
    [HeaderAttribute("每个人物货币数目")]
    public List<int> currencyNumber; //每个人物货币数目

    #region [] 构造方法
    /// <summary>
    /// 初始化
    /// </summary>
    public AccountLevelData() { }
    /// <summary>
    /// json初始化
    /// </summary>
    /// <param name="str"></param>
    public AccountLevelData(string str)
    {
        // Expected format: level,exp,glodBouns,physicalLimit followed by type,amount pairs. For
        // example, "3,120,1.5,60,Coin,500,Diamonds,10" gives types [Coin, Diamonds] and amounts
        // [500, 10].
        string[] strs = str.Split(',');
        level = int.Parse(strs[0]);
        exp = float.Parse(strs[1]);
        glodBouns = float.Parse(strs[2]);
        physicalLimit = int.Parse(strs[3]);
        int length = strs.Length;
        // With only four fields, both lists stay null rather than empty.
        if (length > 4)
        {
            currencyTypes = new List<CurrencyType>();
            currencyNumber = new List<int>();
            for (int i = 4; i < length; i++)
            {
                // Even positions hold CurrencyType names for Enum.Parse, and odd positions hold
                // amounts. A trailing type without an amount leaves the lists with different
                // lengths.
                if (i % 2 == 0)
                {
                    currencyTypes.Add((CurrencyType)System.Enum.Parse(typeof(CurrencyType), strs[i]));
                }
                else
                {
                    currencyNumber.Add(int.Parse(strs[i]));
                }
            }
        }
    }
    #endregion
}
