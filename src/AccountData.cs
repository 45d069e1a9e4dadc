/*
 * Unity asset holding the list of per-level account records, edited in the inspector.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 账号等级数据
/// </summary>
[System.Serializable]
public class AccountData : ScriptableObject
{
    [SerializeField]
    public List<AccountLevelData> accountLevelData;
}
