/*
 * Forwards KBEngine rank events to RankSystem. Full rank data is always passed on, but rank
 * callbacks only when userType and timeType are both 0.
 */
using System.Collections.Generic;
using UnityEngine;
using KBEngine;

public class KBERank : KBEBase
{
	public KBERank()
	{
	}
	
	public override void InstallEvents()
	{
		//服务器通知客户端
		KBEngine.Event.registerOut("onGetRankData", this, "onGetRankData");
		KBEngine.Event.registerOut("onRankCallBack", this, "onRankCallBack");
	}

	public void onGetRankData(int rankType, int userType, int timeType, List<object> datas)
	{
		RankSystem.SetRankData(rankType, userType, timeType, datas);
	}

	public void onRankCallBack(int rankType, int userType, int timeType, string param)
	{
		// Callbacks with any other userType or timeType are dropped without effect.
		if (timeType == 0 && userType == 0)
		{
			RankSystem.SetRankCallBack(rankType, param);
		}
	}
}
