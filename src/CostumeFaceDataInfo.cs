/*
 * Stores the face-accessory catalogue as a ScriptableObject list. Each CostumeFaceData is one
 * accessory with its id, name, source, price, stat bonuses and descriptions, parsed from a
 * comma-separated row.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CostumeFaceDataInfo : ScriptableObject
{
    public List<CostumeFaceData> costumeFaceData;
}

[System.Serializable]
public class CostumeFaceData
{
    [Header("面部编号")]
    [SerializeField]
    public FaceAccessoryID faceAccessoryID;     //配饰编号
    [Header("名称")]
    [SerializeField]
    public string name;                         //名称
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
    /// Column 0 is skipped, and columns 1 to 9 are required. The id and currency go through
    /// Enum.Parse, and the price must parse as an integer.
    /// </summary>
    public CostumeFaceData(string str)
    {
        string[] costumSuitData = str.Split(',');
        faceAccessoryID = (FaceAccessoryID)System.Enum.Parse(typeof(FaceAccessoryID), costumSuitData[1]);
        name = costumSuitData[2];
        GetType = costumSuitData[3];
        currencyType = (CurrencyType)System.Enum.Parse(typeof(CurrencyType), costumSuitData[4]);
        currencyNumber = int.Parse(costumSuitData[5]);
        string[] attriMC = costumSuitData[6].Split(';');
        string[] attriMCNumber = costumSuitData[7].Split(';');
        attributeType = new List<AttributeBounsType>();
        attribute = new List<float>();
        // Bonus types (column 6) and values (column 7) are split on semicolons and paired by
        // position. Nothing checks that both lists have the same count, so "A;B" with "3" leaves
        // one type without a value.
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
    }

}
