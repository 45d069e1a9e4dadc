using KBEngine;
using System.Collections.Generic;

/// <summary>
/// 装扮消息：登录时服务器发回的装扮列表交给 LoadingSaveData。
/// </summary>
public class KBECostume : KBEBase
{
	public KBECostume()
	{
	}

	public override void InstallEvents()
	{
		KBEngine.Event.registerOut("onCostumeList", this, "onCostumeList");
	}

	/// <summary>
	/// Entries are {"type", "id", "info"} in upload order. An empty list leaves the owned costumes
	/// unchanged.
	/// </summary>
	public void onCostumeList(List<object> costumes)
	{
		if (costumes.Count != 0)
		{
			LoadingSaveData.GetInstance().SetCostume(costumes);
		}
	}
}
