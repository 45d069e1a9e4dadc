/*
 * Unity asset holding the list of checkpoint data records.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 关卡数据模型
/// </summary>
[System.Serializable]
public class CheckPointDataInfo : ScriptableObject
{
    public List<CheckPointData> checkPointData;
}
