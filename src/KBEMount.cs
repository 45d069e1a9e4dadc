/*
 * Receives the mount list and the mount-egg string from the KBEngine server and stores them
 * through LoadingSaveData. Empty input is skipped, so an empty reply leaves the saved mount or
 * nest data as it was.
 */
using KBEngine;
using MiniJSON;
using System.Collections.Generic;
using UnityEngine;

public class KBEMount : KBEBase 
{
	public KBEMount() 
	{
	}
	
	public override void InstallEvents()
	{
		KBEngine.Event.registerOut("onMountList", this, "onMountList");
		KBEngine.Event.registerOut("onMountEggsList", this, "onMountEggsList");
	}
	
	public void onMountList(List<object> mounts)
	{
		if(mounts.Count != 0)
		{
			LoadingSaveData.GetInstance().SetMount(mounts);
		}
	}
	
	public void onMountEggsList(string eggs)
	{
		if(eggs != string.Empty)
		{
			LoadingSaveData.GetInstance().SetNest(eggs);
		}
	}
}
