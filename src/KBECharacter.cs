using KBEngine;
using System.Collections.Generic;

/// <summary>
/// 角色消息：登录时服务器发回的角色列表交给 LoadingSaveData。
/// </summary>
public class KBECharacter : KBEBase
{
	public KBECharacter()
	{
	}

	public override void InstallEvents()
	{
		KBEngine.Event.registerOut("onCharacterList", this, "onCharacterList");
	}

	/// <summary>
	/// Entries are {"id": character index, "info": save string}. An empty list means the server
	/// holds no characters yet: unless onFirstLogin has already made them, the starting
	/// characters are made (the selected one owned) and uploaded.
	/// </summary>
	public void onCharacterList(List<object> characters)
	{
		if (characters.Count != 0)
		{
			LoadingSaveData.GetInstance().SetCharacter(characters);
		}
		else if (LoadingSaveData.GetInstance().roleDynamicData.Count == 0)
		{
			LoadingSaveData.GetInstance().LoadingroleDynamicData(GlobalData.CharacterTypeNum - 1);
		}
	}
}
