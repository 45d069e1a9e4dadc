/*
 * Stores the clothing catalogue as a ScriptableObject list. Each CostumeBodyData describes one
 * outfit: its id, name, source, price, stat bonuses, description and sex. An entry can be built
 * from one comma-separated text row, with bonus types and bonus values kept in two parallel
 * semicolon-separated columns.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CostumeBodyDataInfo : ScriptableObject
{
    public List<CostumeBodyData> costumeBodyData;
}

[System.Serializable]
public class CostumeBodyData
{
    [Header("衣服编号")]
    [SerializeField]
    public ClothID bodyAccessoryID;       //衣服编号
    [SerializeField]
    [Header("名称")]
    public string name;                     //名称

    [Header("获取来源")]
    [SerializeField]
    public string GetType;

    [SerializeField]
    [Header("购买货币种类")]
    public CurrencyType currencyType;       //购买货币种类
    [SerializeField]    
    [Header("购买货币数目")]
    public int currencyNumber;              //购买货币数目

    [SerializeField]
    [Header("加成属性种类")]
    public List<AttributeBounsType> attributeType;     //加成属性种类
    [SerializeField]
    [Header("加成属性")]
    public List<float> attribute;                      //加成属性

    [Header("介绍")]
    [SerializeField]
    public string introduce;     //描述

    [SerializeField]
    [Header("属性介绍")]
    public string attributeTypeStr;
    [SerializeField]
    [Header("性别")]
    public int sex;

    /// <summary>
    /// Column 0 is never read, and columns 1 to 10 must exist. ClothID and CurrencyType go through
    /// Enum.Parse, so their text must match an enum member; sex must parse as an integer.
    /// </summary>
    public CostumeBodyData(string str)
    {
        string[] costumSuitData = str.Split(',');
        bodyAccessoryID = (ClothID)System.Enum.Parse(typeof(ClothID), costumSuitData[1]);
        name = costumSuitData[2];
        GetType = costumSuitData[3];
        currencyType = (CurrencyType)System.Enum.Parse(typeof(CurrencyType), costumSuitData[4]);
        currencyNumber = int.Parse(costumSuitData[5]);
        string[] attriMC = costumSuitData[6].Split(';');
        string[] attriMCNumber = costumSuitData[7].Split(';');
        attributeType = new List<AttributeBounsType>();
        attribute = new List<float>();
        // Types and values are filled by separate loops, so each count follows its own column and
        // the two are not checked against each other. "A;B" with "5;10" pairs A with 5 and B with
        // 10 by index.
        for (int i = 0; i < attriMC.Length; i++)
        {
            attributeType.Add((AttributeBounsType)System.Enum.Parse(typeof(AttributeBounsType), attriMC[i]));
        }
        for (int j = 0; j < attriMCNumber.Length; j++)
        {
            attribute.Add(float.Parse(attriMCNumber[j]));
        }
        introduce = costumSuitData[8];
        attributeTypeStr = costumSuitData[9];
        sex = int.Parse(costumSuitData[10]);
    }

}
