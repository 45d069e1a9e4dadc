/*
 * Receives account-level server callbacks for the local player through KBEngine events: login
 * completion, property updates, tasks and items, chat and system messages, PVP parameters, pay
 * state and update requests. Each is forwarded into client singletons such as AccountInformation,
 * LoadingSaveData, GlobalData, ChatSystem and PVPSystem. InstallEvents must run first, and every
 * registered name maps to the public method of the same name. Property setters receive their
 * current and old values boxed as object.
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using KBEngine;

/// <summary>
/// 玩家主角
/// </summary>
public class KBEPlayer : KBEBase
{
	/// <summary>
	/// Mirrors the server pay state; onUpdatePayState sets it to true for any nonzero state.
	/// </summary>
	public bool PayFlag = false;

	public KBEPlayer()
	{
	}

	public override void InstallEvents()
	{
		Event.registerOut("onFirstLogin", this, "onFirstLogin");

		//注册属性
		Event.registerOut("setGold", this, "setGold");
		Event.registerOut("setDiamond", this, "setDiamond");
		Event.registerOut("setEnergy", this, "setEnergy");
		Event.registerOut("setEnergyCd", this, "setEnergyCd");
		Event.registerOut("setLevel", this, "setLevel");
		Event.registerOut("setExp", this, "setExp");
		Event.registerOut("setPvpCredit", this, "setPvpCredit");
		Event.registerOut("setCupNum", this, "setCupNum");
		Event.registerOut("onUseItem", this, "onUseItem");
		Event.registerOut("onTaskInfo", this, "onTaskInfo");
		Event.registerOut("onHasPropInfo", this, "onHasPropInfo");
		Event.registerOut("onSpecialData", this, "onSpecialData");
		Event.registerOut("onSelectItem", this, "onSelectItem");
		Event.registerOut("onCurrentTime", this, "onCurrentTime");

		//服务器通知客户端
		Event.registerOut("onShowText", this, "onShowText");
		Event.registerOut("onPvpAllGameParam", this, "onPvpAllGameParam");
		Event.registerOut("onPvpStartFailure", this, "onPvpStartFailure");
		Event.registerOut("onUpdatePayState", this, "onUpdatePayState");
		Event.registerOut("onAccountMoreInfo", this, "onAccountMoreInfo");
		
		//在游戏内立即执行
		Event.registerOut("onUseEvent", this, "onUseEvent");
		Event.registerOut("onUpdateVersion", this, "onUpdateVersion");
	}
	
	//第一次登录
	public void onFirstLogin(int flag)
	{
		// The login UI, if one exists, is marked successful before any data loads.
		if (UILogin.instance != null)
			UILogin.instance.SetLoggedState(UILogin.UILoginState.LoginSuccess);
		// Flag 0 builds a fresh local data set and flag 1 runs mInit. Any flag still stores
		// nothing more and moves on to the next scene.
		if (flag == 0)
		{
			LoadingSaveData.GetInstance().LoadingFristCheckPointDynamicData();
			LoadingSaveData.GetInstance().LoadingroleDynamicData(0);
			AccountInformation.Instance.Init();
            AccountInformation.Instance.SomeDataInit();
			LoadingSaveData.GetInstance().LoadingDailyTask();
			LoadingSaveData.GetInstance().LoadingGrowthTask();
			GlobalData.mainPlayerName = MonoSingleton<KBEMgr>.Instance.GetName();
		}
		if (flag == 1)
		{
			AccountInformation.Instance.mInit();
			GlobalData.mainPlayerName = MonoSingleton<KBEMgr>.Instance.GetName();
		}

		MonoSingleton<KBEMgr>.Instance.StartLoadNextSence();
	}

	#region 属性
	public void setGold(object current, object old)
	{
		// Convert.ToInt32 converts the boxed server number; the old value is only logged.
		AccountInformation.Instance.svrCoin = Convert.ToInt32(current);
		Debuger.Log("setGold current : " + current.ToString() + ", old : " + old.ToString());
	}
	
	public void setDiamond(object current, object old)
	{
		AccountInformation.Instance.svrDiamond = Convert.ToInt32(current);
		Debuger.Log("setDiamond current : " + current.ToString() + ", old : " + old.ToString());
	}
	
	public void setEnergy(object current, object old)
	{
		AccountInformation.Instance.Energy = Convert.ToInt32(current);
		Debuger.Log("setEnergy current : " + current.ToString() + ", old : " + old.ToString());
	}
	
	public void setEnergyCd(object current, object old)
	{
		AccountInformation.Instance.EnergyCd = Convert.ToInt32(current);
	}
	
	public void setLevel(object current, object old)
	{
	}
	
	public void setExp(object current, object old)
	{
	}

	public void setPvpCredit(object current, object old)
	{
		
	}

	public void setCupNum(object current, object old)
	{
		
	}
	
	public void onUseItem(int flag, int id)
	{
	}

	public void onTaskInfo(string dailyTask, string growTask)
	{
		// An empty string loads the default tasks; otherwise the tasks are set from the server
		// string.
		if (dailyTask == string.Empty)
		{
			LoadingSaveData.GetInstance().LoadingDailyTask();
		}
		else 
		{
			LoadingSaveData.GetInstance().SetDailyTask(dailyTask);
		}
		if (growTask == string.Empty)
		{
			LoadingSaveData.GetInstance().LoadingGrowthTask();
		}
		else 
		{
			LoadingSaveData.GetInstance().SetGrowthTask(growTask);
		}
	}

	public void onHasPropInfo(List<object> propList)
	{
		// An empty list falls back to the default item initialisation.
		if (propList.Count != 0)
		{
			AccountInformation.Instance.Init(propList);
		}
		else 
		{
			AccountInformation.Instance.Init();
		}
	}

    public void onSpecialData(string info)
    {
        if (info == string.Empty)
        {
            AccountInformation.Instance.SomeDataInit();
        }
        else
        {
            AccountInformation.Instance.SetSomeData(info);
        }
    }

	public void onSelectItem(int characterIndex, int mountIndex)
	{
		GlobalData.CharacterTypeNum = characterIndex;
		GlobalData.PetNum = mountIndex;
	}

	public void onCurrentTime(int time)
	{
		Debuger.Log("Account onCurrentTime : " + time);
		// The same server time is stored both in GlobalData and on KBEMgr.
		GlobalData.curTimeTicks = time;
		MonoSingleton<KBEMgr>.Instance.NetTime = time;
	}
	#endregion 属性

	/// <summary>
	/// 服务器通知客户端
	/// </summary>
	public void onShowText(int channel, string sender, string message)
	{
		// The channels are checked one after another, not with else. World senders arrive as
		// "name,dbid", and the dbid is parsed as Int64.
		if (channel == (int)ChatType.SYSCHAT_WORLD)
		{
			string[] sendList = sender.Split(',');
			ChatSystem.onReceiveMessageFromWorld(Int64.Parse(sendList[1]), sendList[0], message);
		}
		if (channel == (int)ChatType.SYSCHAT_ROOM)
		{
			string[] sendList = sender.Split(',');
			// Room messages use only the sender's dbid, field 1.
			ChatSystem.onReceiveMessageFromRoom(Int64.Parse(sendList[1]), message);
		}
		if (channel == (int)ChatType.SYSCHAT_SYSTEM)
		{
			// The message is appended to the rolling list before listeners are notified.
			RollingMgr.msgList.Add(message);	// 正在滚动的消息列表
			RollingMgr.TriggerOnRollingMsg(message);
		}
	}

    public void onPvpAllGameParam(List<object> pvpGameList)
    {
        PVPSystem.SetPVPAllGameParam(pvpGameList);
    }

	public void onPvpStartFailure(int nError)
	{
		PVPSystem.TriggerOnPVPEnterLadder(nError);
	}

	public void onUpdatePayState(int state)
	{
		if (state == 0)
		{
			PayFlag = false;
		}
		else
		{
			PayFlag = true;
		}
	}

	// 获取相关信息
	public void onAccountMoreInfo(Dictionary<string, object> accountInfo)
	{
		ShowPlayerInfoMgr.TriggerOnGetPalyerInfo(accountInfo);
	}

	/// <summary>
	/// 目标事件回调
	/// </summary>
	/// <param name="eventID">Event I.</param>
	public void onUseEvent(string eventID, int flag, int orderID, string param)
	{
		// The event data is forwarded unchanged to SvrEventReceiver.
		UnityEngine.Debug.Log("eventID : " + eventID + ", flag : " + flag + ", orderID : " + orderID + ", param : " + param);
		SvrEventReceiver.GetEvent(eventID, flag, orderID, param);
	}

	public void onUpdateVersion()
	{
		// Calls QueryUpdate on the LORVOTEC singleton.
		MonoSingleton<LORVOTEC>.Instance.QueryUpdate();
	}
	
}
