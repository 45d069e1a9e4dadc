/*
 * Groups one character's per-level data rows, indexed from level 1, under its character ID.
 */
using System.Collections.Generic;

/// <summary>
/// 一个角色的全部等级数据：roleData[level - 1] 是该等级的数据，等级上限即 roleData.Count。
/// </summary>
public class RoleSaveData
{
	public BaseCharacterID baseCharacterID;

	public List<RoleDataManager> roleData = new List<RoleDataManager>();

	public RoleSaveData(BaseCharacterID baseCharacterID)
	{
		this.baseCharacterID = baseCharacterID;
	}
}
