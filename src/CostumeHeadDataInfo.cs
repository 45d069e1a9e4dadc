/*
 * Stores the hat catalogue as a ScriptableObject list of CostumeHeadData. Each entry is built from
 * a comma-separated row with the same column layout as the face accessories.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CostumeHeadDataInfo : ScriptableObject
{
    public List<CostumeHeadData> costumeHeadData;

}

[System.Serializable]
public class CostumeHeadData
{
    [Header("帽子编号")]
    [SerializeField]
    public HeadAccessoryID headAccessoryID;
    [Header("名称")]
    [SerializeField]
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
    [SerializeField]
    [Header("加成属性")]
    public List<float> attribute;                      //加成属性
    [SerializeField]
    [Header("介绍")]
    public string introduce;     //描述
    [Header("属性介绍")]
    [SerializeField]
    public string attributeTypeStr;
    /// <summary>
    /// Reads columns 1 to 9 and ignores column 0. A short row throws IndexOutOfRangeException, and
    /// an unknown enum name throws ArgumentException.
    /// </summary>
    public CostumeHeadData(string str)
    {
        string[] costumSuitData = str.Split(',');
        headAccessoryID = (HeadAccessoryID)System.Enum.Parse(typeof(HeadAccessoryID), costumSuitData[1]);
        name = costumSuitData[2];
        GetType = costumSuitData[3];
        currencyType = (CurrencyType)System.Enum.Parse(typeof(CurrencyType), costumSuitData[4]);
        currencyNumber = int.Parse(costumSuitData[5]);
        string[] attriMC = costumSuitData[6].Split(';');
        string[] attriMCNumber = costumSuitData[7].Split(';');
        attributeType = new List<AttributeBounsType>();
        attribute = new List<float>();
        // Column 6 holds bonus type names and column 7 their numbers, both semicolon-separated;
        // entry i of attributeType goes with entry i of attribute.
        for (int i = 0; i < attriMC.Length; i++)
        {
            attributeType.Add((AttributeBounsType)System.Enum.Parse(typeof(AttributeBounsType), attriMC[i]));
        }
        for (int j = 0; j < attriMCNumber.Length; j++)
        {
            attribute.Add(float.Parse(attriMCNumber[j]));
        }
        introduce = costumSuitData[8];
        // The last column read is 9, so any further columns are ignored.
        attributeTypeStr = costumSuitData[9];
    }
}
