/*
 * Registers three server callbacks by method name. The activity list and per-activity refresh data
 * go to PrmDataSystem, and failed update replies are only logged.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 活动消息：活动列表和服务器刷新的活动数据交给 PrmDataSystem。
/// </summary>
public class KBEActivity : KBEBase
{
    public override void InstallEvents()
    {
        // The events are bound by string, so each name passed to registerOut must match a public
        // method name below.
        KBEngine.Event.registerOut("onActivityInfoReq", this, "onActivityInfoReq");
        KBEngine.Event.registerOut("onActivitysInfo", this, "onActivitysInfo");
        KBEngine.Event.registerOut("onUpdateActivityData", this, "onUpdateActivityData");
    }

    public void onActivityInfoReq(List<object> activitys)
    {
        PrmDataSystem.onActivityInfoReq(activitys);
    }

    public void onActivitysInfo(Int64 activityID, int state, string userdata)
    {
        PrmDataSystem.ReceiveSvrFreshData(activityID, state, userdata);
    }

    public void onUpdateActivityData(Int64 activityID, int errorcode)
    {
        if (errorcode != 0)
        {
            Debuger.LogError("reqUpdateActivityData failed, activityID : " + activityID + ", errorcode : " + errorcode);
        }
    }
}
