using System.Collections.Generic;

/// <summary>
/// 一种坐骑的全部等级数据：mountLevel[level - 1] 是该等级的配表行，用 new MountBean(row) 解析。
/// </summary>
public class MountSaveData
{
	public MOUNTID mountID;

	public List<string> mountLevel = new List<string>();

	public MountSaveData(MOUNTID mountID)
	{
		this.mountID = mountID;
	}
}
