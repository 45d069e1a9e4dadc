/*
 * Throws the caster's bats one at a time. Start loads the parameter row for the caster's level,
 * reads the bat count and starts SpawnSkill, which spawns, initialises and fires one MasterBall
 * per second. When the count runs out, or when the caster raises DestoryEvent, the spawner
 * destroys itself, and that also ends the coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using monster;
using System;

/// <summary>
/// 生产球棒飞行道具
/// </summary>
public class MasterBalls : SkillManager {

	private int level;
	private GameObject target;
	private int skillCount;			//球棒数
	private float skillDistance;	//技能距离
	private float skillTime;

	void Start (){
		// The level is capped at 30 and selects row level - 1 of the bat table.
		level = Math.Min(30,conjure.gameObject.GetComponent<CharacterAttribute> ().skillLevels[0]);
		Debug.Log ("MasterBalls level : " + level);
		skillParam=LoadingResources.Instance.skillData [SkillName.MasterBall].skilldata [level - 1].skillAttribute;
		skillCount = int.Parse (skillParam [0]);
		skillDistance = float.Parse (skillParam [1]);
		skillTime = float.Parse (skillParam [2]);
		StartCoroutine (SpawnSkill (skillCount));
		CacheCharacter.DestoryEvent += new Character.DeathAfter (DestroyEvent);
	}

	private void DestroyEvent() {
		Destroy (CacheGameObject);
	}

	private void OnDisable() {
		if (conjure != null) {
			CacheCharacter.DestoryEvent -= new Character.DeathAfter (DestroyEvent);
		}
	}
	 
	IEnumerator SpawnSkill(int num)
	{
		while(num > 0)
		{
            Transform skill = AssembleModel.Instance.Spawner("MasterBall", conjure.position, Quaternion.identity, string.Empty, "prefabs");
			CacheCharacter.AnimOfReleseSkill (SkillName.MasterBall);
			SkillManager SM = skill.GetComponent<SkillManager>();
			SM.Init(conjure,null,skillParam);
			SM.Fire();
			num--;	
			// With a count of 3, bats leave at 0, 1 and 2 seconds and the spawner is destroyed at
			// 3.
			yield return new WaitForSeconds(1);
		}
		DestroyEvent ();
	}
}
