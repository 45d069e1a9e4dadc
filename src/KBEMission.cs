/*
 * Passes the player's finished missions to LoadingSaveData: an empty list loads the first
 * checkpoint's data, and otherwise the list sets the check level. InstallEvents registers no
 * events.
 */
using KBEngine;
using MiniJSON;
using System.Collections.Generic;
using UnityEngine;

public class KBEMission : KBEBase 
{
	public KBEMission() {
	}
	
	public override void InstallEvents()
	{
	}

	public void onFinishedMissions(List<object> missions)
	{
		if (missions.Count == 0) { 
			LoadingSaveData.GetInstance().LoadingFristCheckPointDynamicData();
		}
        else 
            LoadingSaveData.GetInstance().SetCheckLevel(missions);
	}
}
