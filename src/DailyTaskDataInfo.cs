/*
 * Defines a Unity asset holding a list of battle records, each with a name and several integer
 * point fields edited in the inspector.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 战役数据模型
/// </summary>
[System.Serializable]
public class BattleDataInfo : ScriptableObject
{
    [SerializeField]
    public List<BattleData> dailyTaskData;
}
/// <summary>
/// 战役数据
/// </summary>
[System.Serializable]
public class BattleData
{
    [SerializeField]
    public string name;

    [SerializeField]
    public int minPoint;

    [SerializeField]
    public int maxPoint;

    [SerializeField]
    public int fristPoint;

    [SerializeField]
    public int secondPoint;

    [SerializeField]
    public int thirdPoint;

    [SerializeField]
    public int forthPoint;

    #region []构造方法
    public BattleData() { }

    #endregion
}
