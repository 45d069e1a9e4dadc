/*
 * Stores the exhaust-trail catalogue as a ScriptableObject list of CostumeExhaustData entries,
 * each parsed from one comma-separated row. The layout matches the other costume rows, with two
 * differences. An extra jump-display flag sits in column 2 and shifts every later column by one. A
 * start position is read from column 11.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CostumeExhaustDataInfo : ScriptableObject
{
    public  List<CostumeExhaustData> costumeExhaustData;
}

[System.Serializable]
public class CostumeExhaustData
{
    [Header("尾气编号")]
    [SerializeField]
    public ExhaustAccessoryID exhaustAccessoryID;       //尾气编号
    [SerializeField]
    [Header("是否跳跃显示")]
    public bool appear;
    [SerializeField]
    [Header("名称")]
    public string name;                     //名称

    [Header("获取来源")]
    [SerializeField]
    public string GetType;

    [Header("购买货币种类")]
    [SerializeField]
    public CurrencyType currencyType;       //购买货币种类
    [SerializeField]
    [Header("购买货币数目")]
    public int currencyNumber;              //购买货币数目

    [SerializeField]
    [Header("加成属性种类")]
    public List<AttributeBounsType> attributeType;     //加成属性种类
    [Header("加成属性")]
    [SerializeField]
    public List<float> attribute;                      //加成属性

    [Header("介绍")]
    [SerializeField]
    public string introduce;     //描述
    [Header("属性介绍")]
    [SerializeField]
    public string attributeTypeStr; 

    /// <summary>
    /// Filled from column 11 by the tomato helper on the KBEMgr singleton, so parsing a row needs
    /// that singleton to be available.
    /// </summary>
    public Vector3 inital_pos;

    public CostumeExhaustData(string str)
    {
        string[] costumSuitData = str.Split(',');
        exhaustAccessoryID = (ExhaustAccessoryID)System.Enum.Parse(typeof(ExhaustAccessoryID), costumSuitData[1]);
        // bool.Parse accepts only true or false, in any case, and throws on anything else.
        appear = bool.Parse(costumSuitData[2]);
        name = costumSuitData[3];
        GetType = costumSuitData[4];
        currencyType = (CurrencyType)System.Enum.Parse(typeof(CurrencyType), costumSuitData[5]);
        currencyNumber = int.Parse(costumSuitData[6]);
        string[] attriMC = costumSuitData[7].Split(';');
        string[] attriMCNumber = costumSuitData[8].Split(';');
        attributeType = new List<AttributeBounsType>();
        attribute = new List<float>();
        // The bonus type list comes from column 7 and the value list from column 8. They are
        // matched by index and not checked for equal length.
        for (int i = 0; i < attriMC.Length; i++)
        {
            attributeType.Add((AttributeBounsType)System.Enum.Parse(typeof(AttributeBounsType), attriMC[i]));
        }
        for (int j = 0; j < attriMCNumber.Length; j++)
        {
            attribute.Add(float.Parse(attriMCNumber[j]));
        }
        introduce = costumSuitData[9];
        attributeTypeStr = costumSuitData[10];
        inital_pos = MonoSingleton<KBEMgr>.Instance.tomato.StringToPos(costumSuitData[11]);
    }

}
