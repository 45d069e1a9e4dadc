/*
 * Routes lottery replies from the KBEngine server to LuckyDrawManager. The info handler forwards
 * the state and six award lists in the order received. The interval handler stores two times and
 * then fires a refresh.
 */
using KBEngine;
using System.Collections.Generic;

public class KBELottery : KBEBase {
	public KBELottery() {

	}

	public override void InstallEvents(){
		// 抽奖信息返回
		Event.registerOut("onLotteryInfo", this, "onLotteryInfo");
		// 抽奖间隔时间返回
		Event.registerOut("onLotteryIntervalTime", this, "onLotteryIntervalTime");
	}

	public void onLotteryInfo(int state, List<object> alowawards, List<object> amidawards, List<object> ahighawards, List<object> blowawards, List<object> bmidawards, List<object> bhighawards) {
		LuckyDrawManager.TriggerOnGetLotteryInfo (state, alowawards, amidawards, ahighawards, blowawards, bmidawards, bhighawards);
	}

	/// <summary>
	/// Slot 0 gets the low time and slot 1 the high time; both are written before
	/// TriggerOnFreshTargetTime, so listeners see the new pair together.
	/// </summary>
	public void onLotteryIntervalTime(int lowTime, int highTime) {
		UnityEngine.Debug.Log ("onLotteryIntervalTime lowTime : " + lowTime + ", highTime : " + highTime);
		LuckyDrawManager.TargetTime[0] = lowTime;
		LuckyDrawManager.TargetTime[1] = highTime;
		LuckyDrawManager.TriggerOnFreshTargetTime ();
	}
}
