/*
 * Keeps a shared name-to-prefab dictionary that LoadingSkill fills once from Resources; Spear
 * reads its "WhiteStar" entry, so LoadingSkill must run before a spear hits the ground.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrefabNeeds : MonoBehaviour
{
	public static Dictionary<string, GameObject> prefab = new Dictionary<string, GameObject>();
	public static void LoadingSkill(){
		// Only "WhiteStar" is checked, so a later call skips all five adds instead of throwing on
		// a duplicate key.
		if(!prefab.ContainsKey("WhiteStar")){
			prefab.Add("WhiteStar" , Resources.Load("Effect/WhiteStar") as GameObject);
			prefab.Add("Sign" , Resources.Load("Effect/Sign") as GameObject);
			prefab.Add("FireRaindrops" , Resources.Load("Prefab/FireRaindrops") as GameObject);
			prefab.Add("Wool" , Resources.Load("Prefab/Wool") as GameObject);
			prefab.Add("CaterpillarShit" , Resources.Load("Prefab/CaterpillarShit") as GameObject);
		}
    }
}
