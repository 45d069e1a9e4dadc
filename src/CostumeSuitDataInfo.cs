/*
 * Holds suit bonus definitions as a ScriptableObject list; each CostumeSuitData pairs a suit
 * number with parallel lists of bonus types and values.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CostumeSuitDataInfo : ScriptableObject
{
    public List<CostumeSuitData> costumeHeadData;
}

[System.Serializable]
public class CostumeSuitData
{
    [Header("套装编号")]
    [SerializeField]
    public int number;                          //套装编号(0,1)
    [Header("加成属性种类")]
    [SerializeField]
    public List<AttributeBounsType> attributeType;     //加成属性种类
    [SerializeField]
    [Header("加成属性")]
    public List<float> attribute;                      //加成属性
}
